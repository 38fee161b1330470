using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecretServerMyAccountSettingsViewController")]
	public class SecretServerMyAccountSettingsViewController : BaseViewController
	{
		private string _username;
		private string _password;
		private string _domain;

		public SecretServerMyAccountSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecretServerMyAccountSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public SecretServerMyAccountSettingsViewController() : base("SecretServerMyAccountSettingsView", NSBundle.MainBundle)
		{
			var settings = Kernel.DataSourceService.UserSettings;
			Username = settings.SecretServerUsername;
			Password = settings.SecretServerPassword;
			Domain = settings.SecretServerDomain;
		}

		[Export("username")]
		public string Username
		{
			get { return _username; }
			set
			{
				WillChangeValue("username");
				_username = value;
				DidChangeValue("username");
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

		[Export("domain")]
		public string Domain
		{
			get { return _domain; }
			set
			{
				WillChangeValue("domain");
				_domain = value;
				DidChangeValue("domain");
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			var settings = Kernel.DataSourceService.UserSettings;
			settings.SecretServerUsername = Username;
			settings.SecretServerPassword = Password;
			settings.SecretServerDomain = Domain;
			Kernel.DataSourceService.SaveUserSettings();

			return true;
		}
	}
}
