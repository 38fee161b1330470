/*
 * Settings dialog controller for a single stored username. When the nib loads, it copies the value
 * from the user settings into an observable property bound to the view. On OK, it writes the
 * property back and persists the settings. The base OK check runs first, so a rejected
 * confirmation saves nothing.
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
	[Register("CyberArkAimMyAccountSettingsViewController")]
	public class CyberArkAimMyAccountSettingsViewController : BaseViewController
	{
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

		public CyberArkAimMyAccountSettingsViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CyberArkAimMyAccountSettingsViewController (NSCoder coder) : base(coder)
		{
		}

		public CyberArkAimMyAccountSettingsViewController () : base("CyberArkAimMyAccountSettingsView", NSBundle.MainBundle)
		{
		}

		public new CyberArkAimMyAccountSettingsView View
		{
			get
			{
				return (CyberArkAimMyAccountSettingsView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Image = ImageResources.CredentialCyberArkAimLarge;
			this.hvHeaderView.Title = BusinessResources.CredentialResolverConnectionType_CyberArkAim;

			// Assigning through the property, not the field, raises change notifications so the
			// bound text field shows the stored value.
			this.Username = Kernel.DataSourceService.UserSettings.CyberArkAimUsername;
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			// Assigned before saving so the persisted settings include the edited name.
			Kernel.DataSourceService.UserSettings.CyberArkAimUsername = this.Username;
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
