using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;
using System.Security;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	[Register("MySqlLoginViewController")]
	public class MySqlLoginViewController : BaseViewController
	{
		private string _userName;
		private string _database;
		private bool _canChangeUserName = true;
		private bool _isOfflinePrompt;
		private string _passwordText;

		#region Constructors

		public MySqlLoginViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MySqlLoginViewController(NSCoder coder) : base(coder)
		{
		}

		public MySqlLoginViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public MySqlLoginViewController() : base(nameof(MySqlLoginViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		/// <summary>The fields of the user name and of the password (secure).</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var userName = new NSTextField { PlaceholderString = UIResources.lblUserName };
			userName.Bind("value", this, "userName", ObjectHelper.NSDictionaryEmpty);
			var password = new NSSecureTextField { PlaceholderString = UIResources.lblPassword };
			password.Bind("value", this, "passwordText", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(userName);
			View.AddSubview(password);
		}

		[Export("userName")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				WillChangeValue("userName");
				_userName = value;
				DidChangeValue("userName");
			}
		}

		[Export("database")]
		public string Database
		{
			get { return _database; }
			set
			{
				WillChangeValue("database");
				_database = value;
				DidChangeValue("database");
			}
		}

		[Export("canChangeUserName")]
		public bool CanChangeUserName
		{
			get { return _canChangeUserName; }
			set
			{
				WillChangeValue("canChangeUserName");
				_canChangeUserName = value;
				DidChangeValue("canChangeUserName");
			}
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

		[Export("passwordText")]
		public string PasswordText
		{
			get { return _passwordText; }
			set
			{
				WillChangeValue("passwordText");
				_passwordText = value;
				DidChangeValue("passwordText");
			}
		}

		public SecureString Password
		{
			get { return StringUtils.ToSecureString(PasswordText); }
		}
	}
}
