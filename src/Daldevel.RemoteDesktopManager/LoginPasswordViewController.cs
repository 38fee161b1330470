using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("LoginPasswordViewController")]
	public class LoginPasswordViewController : BaseViewController
	{
		private string _password;

		private readonly string _title;

		#region Constructors

		public LoginPasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LoginPasswordViewController(NSCoder coder) : base(coder)
		{
		}

		public LoginPasswordViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public LoginPasswordViewController(string title = null, Core.Graphics.IImage icon = null) : base(nameof(LoginPasswordViewController), NSBundle.MainBundle)
		{
			_title = title;
			Icon = icon;
		}

		#endregion

		public Core.Graphics.IImage Icon { get; set; }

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

		/// <summary>The secure field of the password.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var password = new NSSecureTextField { PlaceholderString = UIResources.lblPassword };
			password.Bind("value", this, "password", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(password);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (!string.IsNullOrEmpty(_title))
			{
				Title = _title;
			}
		}
	}
}
