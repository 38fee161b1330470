/*
 * Settings dialog controller for a stored username and password pair. When the nib wakes, it sets
 * the header and copies both values from the user settings into observable properties bound to the
 * view. When the base check accepts OK, it writes both back and saves the settings in one call. If
 * the base check fails, neither value is changed or persisted.
 */
using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{

	[Register("CyberArkMyAccountSettingsViewController")]
	public class CyberArkMyAccountSettingsViewController : BaseViewController
	{
		private String _password;
		[Export("password")]
		public String Password
		{
			get
			{
				return this._password;
			}

			set
			{
				this.WillChangeValue("password");
				this._password = value;
				this.DidChangeValue("password");
			}
		}

		private String _username;
		[Export("username")]
		public String Username
		{
			get
			{
				return this._username;
			}

			set
			{
				this.WillChangeValue("username");
				this._username = value;
				this.DidChangeValue("username");
			}
		}

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		public CyberArkMyAccountSettingsViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CyberArkMyAccountSettingsViewController (NSCoder coder) : base(coder)
		{
		}

		public CyberArkMyAccountSettingsViewController () : base("CyberArkMyAccountSettingsView", NSBundle.MainBundle)
		{
		}

		public new CyberArkMyAccountSettingsView View
		{
			get
			{
				return (CyberArkMyAccountSettingsView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Image = ImageResources.CredentialCyberArkLarge;
			this.hvHeaderView.Title = BusinessResources.CredentialResolverConnectionType_CyberArk;

			this.Username = Kernel.DataSourceService.UserSettings.CyberArkUsername;
			// Set through the property so the bound password field receives a change notification
			// and displays the stored value.
			this.Password = Kernel.DataSourceService.UserSettings.CyberArkPassword;
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			Kernel.DataSourceService.UserSettings.CyberArkUsername = this.Username;
			Kernel.DataSourceService.UserSettings.CyberArkPassword = this.Password;
			// A single save after both assignments persists the two values together.
			Kernel.DataSourceService.SaveUserSettings();

			return true;
		}

		void ReleaseDesignerOutlets()
		{
			if (this.hvHeaderView != null)
			{
				this.hvHeaderView.Dispose();
				this.hvHeaderView = null;
			}
		}
	}
}
