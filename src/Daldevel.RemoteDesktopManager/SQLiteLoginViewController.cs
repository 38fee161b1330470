using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SQLiteLoginViewController")]
	public class SQLiteLoginViewController : BaseViewController
	{
		private bool _isOfflinePrompt;
		private string _password;

		#region Constructors

		public SQLiteLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SQLiteLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public SQLiteLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SQLiteLoginViewController() : base(nameof(SQLiteLoginViewController), NSBundle.MainBundle)
		{
		}

		public SQLiteLoginViewController(bool isOfflinePrompt) : base(nameof(SQLiteLoginViewController), NSBundle.MainBundle)
		{
			IsOfflinePrompt = isOfflinePrompt;
		}

		#endregion

		/// <summary>The secure field of the password.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var password = new NSSecureTextField { PlaceholderString = UIResources.lblPassword };
			password.Bind("value", this, "password", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(password);
		}

		[Export("isOfflinePrompt")]
		public bool IsOfflinePrompt
		{
			get { return _isOfflinePrompt; }
			set
			{
				WillChangeValue("isOfflinePrompt");
				_isOfflinePrompt = value;
				DidChangeValue("isOfflinePrompt");
			}
		}

		[Export("password")]
		public string Password
		{
			get { return _password; }
			set
			{
				WillChangeValue("password");
				_password = value;
				DidChangeValue("password");
			}
		}
	}
}
