/*
 * Controller for a nib-loaded password prompt. It fills its header once outlets connect and holds
 * the entered password in a key-value observable property for interface bindings.
 */
using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CyberArkAimEnterPasswordViewController")]
	public partial class CyberArkAimEnterPasswordViewController : BaseViewController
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
				// Bracketing the assignment with will/did change notifications lets Cocoa bindings
				// observing the "password" key see the new value. Writing the field directly would
				// leave bound controls stale.
				this.WillChangeValue("password");
				this._password = value;
				this.DidChangeValue("password");
			}
		}

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		public CyberArkAimEnterPasswordViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CyberArkAimEnterPasswordViewController (NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Loads the named nib from the main bundle; the other two constructors serve instances the
		/// runtime creates.
		/// </summary>
		public CyberArkAimEnterPasswordViewController () : base("CyberArkAimEnterPasswordView", NSBundle.MainBundle)
		{
		}

		public new CyberArkAimEnterPasswordView View
		{
			get
			{
				return (CyberArkAimEnterPasswordView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			this.hvHeaderView.Image = ImageResources.CredentialCyberArkAimLarge;
			this.hvHeaderView.Title = BusinessResources.CredentialResolverConnectionType_CyberArkAim;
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
