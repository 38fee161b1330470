/*
 * Collects a share password and its confirmation for the security provider dialog. The passphrase
 * field and the quality view are bound to the key-value observable password property. Each change
 * to either string re-evaluates the OK button, and OK is allowed only when the two are equal.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Client.Controls;
using Core.Graphics;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityProviderSharePasswordViewController")]
	public class SecurityProviderSharePasswordViewController : BaseViewController
	{
		[Outlet] HeaderView hvHeaderView { get; set; }
		[Outlet] PasswordQualityView pqPasswordQuality { get; set; }
		[Outlet] RDMPasswordView pvPassphrase { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (hvHeaderView != null) { hvHeaderView.Dispose(); hvHeaderView = null; }
			if (pvPassphrase != null) { pvPassphrase.Dispose(); pvPassphrase = null; }
			if (pqPasswordQuality != null) { pqPasswordQuality.Dispose(); pqPasswordQuality = null; }
		}

		private string _Password = null;
		[Export("password")]
		public string Password
		{
			// Null reads as an empty string, but the confirmation getter does not coalesce; so
			// before a confirmation is set, even an empty password ("" against null) leaves OK
			// disabled.
			get => this._Password ?? String.Empty;
			set
			{
				WillChangeValue("password");

				this._Password = value;
				SetOKEnabledState();
				DidChangeValue("password");
			}
		}

		public new SecurityProviderSharePasswordView View { get => (SecurityProviderSharePasswordView)base.View; }

		private string _PasswordConfirmation = null;
		[Export("passwordConfirmation")]
		private string PasswordConfirmation
		{
			get => this._PasswordConfirmation;
			set
			{
				WillChangeValue("passwordConfirmation");
				this._PasswordConfirmation = value;
				SetOKEnabledState();
				DidChangeValue("passwordConfirmation");
			}
		}

		public SecurityProviderSharePasswordViewController(IntPtr handle) : base(handle)
		{ }

		[Export("initWithCoder:")]
		public SecurityProviderSharePasswordViewController(NSCoder coder) : base(coder)
		{ }

		public SecurityProviderSharePasswordViewController() : base("SecurityProviderSharePasswordView", NSBundle.MainBundle)
		{ }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Image = ImageResources.RibbonSecurityProviderLarge;
			this.hvHeaderView.Title = UIResources.FrmSecurityProviderSharePassword_WizardTitle;

			// Continuous updates make each keystroke call the Password setter, so the OK state
			// follows typing rather than waiting for editing to end.
			this.pvPassphrase.TextField.Bind("value".ToNSString(), this, "password", new NSDictionary(Client.AppkitConstants.NSContinuouslyUpdatesValueBindingOption, NSNumber.FromBoolean(true)));
			this.pqPasswordQuality.Bind("password".ToNSString(), this, "password", ObjectHelper.NSDictionaryEmpty);

			this.SetOKEnabledState();
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			// A mismatch blocks closing without any message; for example, "abc" against "abd"
			// returns false.
			return this.Password == this.PasswordConfirmation;
		}

		private void SetOKEnabledState()
		{
			if (this.DialogHost != null)
				this.DialogHost.OKButton.Enabled = Password == this.PasswordConfirmation;
		}
	}
}
