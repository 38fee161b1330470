/*
 * Edits the settings of a credential resolver entry: a password field is bound to the entry's
 * credentials, and a flag disables the username input while the entry uses the user's account
 * settings. AwakeFromNib sets up the password view and its binding, seeds the flag and registers
 * for changes. ObserveValue keeps the flag in step with the model. Dispose unregisters through the
 * saved observedCredentials reference.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CyberArkAimCredentialSettingsViewController")]
	[EditorForTypeDescriptor (typeof(global::Daldevel.RemoteDesktopManager.Business.CyberArkAimCredentialResolverConnectionTypeDescriptor))]
	public class CyberArkAimCredentialSettingsViewController : global::Daldevel.RemoteDesktopManager.BaseSettingsViewController {
		public CyberArkAimCredentialSettingsViewController (IntPtr handle) : base (handle) {}
		[Export ("initWithCoder:")]
		public CyberArkAimCredentialSettingsViewController (NSCoder coder) : base (coder) {}

		public CyberArkAimCredentialSettingsViewController(global::Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor) : base(descriptor, "CyberArkAimCredentialSettingsView", NSBundle.MainBundle) {}
		public new CyberArkAimCredentialSettingsView View { get { return (CyberArkAimCredentialSettingsView) base.View; } }

		bool usernameEnabledValue = true;

		/// <summary>
		/// Bindable flag that the view reads. The manual WillChangeValue/DidChangeValue calls let
		/// bound controls see each change. It starts true, and AwakeFromNib then overwrites it from
		/// the model.
		/// </summary>
		[Export("usernameEnabled")]
		bool usernameEnabled
		{
			get { return usernameEnabledValue; }
			set
			{
				WillChangeValue ("usernameEnabled");
				usernameEnabledValue = value;
				DidChangeValue ("usernameEnabled");
			}
		}

		/// <summary>
		/// The object this controller registered on. Dispose removes the observer from this same
		/// object even if ConnectionModel.Credentials later points elsewhere. Null means there is
		/// nothing to remove.
		/// </summary>
		NSObject observedCredentials;

		[Outlet]
		global::Client.Controls.RDMPasswordView pvPasswordView { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
			pvPasswordView.ShowToggleButton = true;
			pvPasswordView.ShowOptionButton = true;

			// An empty options dictionary gives a plain two-way binding of the text field to the
			// password key on the credentials object.
			pvPasswordView.TextField.Bind(new NSString("value"), ConnectionModel.Credentials, "CyberArkPassword", global::Daldevel.RemoteDesktopManager.ObjectHelper.NSDictionaryEmpty);

			// Set by hand because the registration below asks only for New values, so it reports
			// later changes and not the current one.
			usernameEnabled = !ConnectionModel.Credentials.CyberArkAimUseMyAccountSettings;

			ConnectionModel.Credentials.AddObserver(this, "CyberArkAimUseMyAccountSettings", NSKeyValueObservingOptions.New, IntPtr.Zero);
			observedCredentials = ConnectionModel.Credentials;
		}

		protected override void Dispose (bool disposing)
		{
			// Clearing the reference after removal means a second Dispose call skips
			// RemoveObserver.
			if (observedCredentials != null) {
				observedCredentials.RemoveObserver(this, "CyberArkAimUseMyAccountSettings");
				observedCredentials = null;
			}

			base.Dispose (disposing);
		}

		public override void ObserveValue (NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
		{
			// Only this key on this credentials object is handled here. Every other notification
			// is passed to the base class.
			if (observed == ConnectionModel.Credentials) {
				if (keyPath == "CyberArkAimUseMyAccountSettings") {
					usernameEnabled = !ConnectionModel.Credentials.CyberArkAimUseMyAccountSettings;
					return;
				}
			}

			base.ObserveValue(keyPath, observed, change, context);
		}

		private void ReleaseDesignerOutlets()
		{
			if (pvPasswordView != null) {
				pvPasswordView.Dispose ();
				pvPasswordView = null;
			}
		}
	}
}
