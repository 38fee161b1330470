/*
 * Edits the SonicWall-specific VPN settings of a connection, with a tab view whose first tab holds
 * these settings and whose second hosts a shared advanced VPN settings controller. AwakeFromNib
 * binds the password view to the model, starts observing a credential source mode and builds the
 * advanced controller. LoginEnabled is true only while that mode's value is 0 and drives the
 * password view's CredentialSourceMode binding. Saving copies the six SonicWall fields from the
 * model to the connection and then delegates to the advanced controller.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	[EditorForTypeDescriptor(typeof(SonicWallVPNTypeDescriptor))]
	[Register("SonicWallVPNSettingsViewController")]
	public partial class SonicWallVPNSettingsViewController : VPNSettingsViewController
	{
		public SonicWallVPNSettingsViewController(IntPtr handle) : base(handle) {}
		[Export("initWithCoder:")]
		public SonicWallVPNSettingsViewController(NSCoder coder) : base(coder) {}
        public SonicWallVPNSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, $"{nameof(SonicWallVPNSettingsViewController)}", NSBundle.MainBundle) {}

		/// <summary>
		/// Holds the credential-source-mode observation; it is disposed in Dispose so no callback
		/// arrives after teardown.
		/// </summary>
		private readonly ObservingHandler _observingHandler = new ObservingHandler();

        private bool _loginEnabled = true;

        /// <summary>
        /// Assigned only in AdvancedViewSetup, called from AwakeFromNib, so
        /// SaveConnectionFromControls needs the view to have loaded first.
        /// </summary>
        private AdvancedVPNSettingsViewController _advancedViewController;

		#region UI Outlets

		[Outlet]
		private Client.Controls.RDMPasswordView pvPassword;

		[Outlet]
		private NSTabView tvVPN;

		#endregion

		private void CleanOutlets()
		{
			if (this.tvVPN != null)
			{
				this.tvVPN.Dispose();
				this.tvVPN = null;
			}

			if (this.pvPassword != null)
			{
				this.pvPassword.Dispose();
				this.pvPassword = null;
			}
		}

		/// <summary>
		/// After AdvancedViewSetup this tab's view is the advanced controller's view.
		/// </summary>
		public override NSView AdvancedView => this.tvVPN.Items[1].View;

        [Export("loginEnabled")]
        public bool LoginEnabled
        {
            get { return this._loginEnabled; }
            set
            {
                this.WillChangeValue("loginEnabled");
                this._loginEnabled = value;
                this.DidChangeValue("loginEnabled");
            }
        }

		public override NSView SettingsView => this.tvVPN.Items[0].View;

		#region Properties

		public new SonicWallVPNSettingsView View => (SonicWallVPNSettingsView)base.View;

        #endregion

        #region NSViewController methods

        public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.pvPassword.ShowOptionButton = true;
			this.pvPassword.ShowToggleButton = true;

            this.pvPassword.TextField.Bind(new NSString(nameof(ConnectionModel.VPN.SonicPassword)), this, "model.VPN.SonicPassword", ObjectHelper.NSDictionaryEmpty);
			// Both the text field and the view itself follow the same model key; the
			// continuous-update option pushes each keystroke to the model rather than only on
			// commit.
			this.pvPassword.Bind(new NSString(nameof(this.pvPassword.StringValue)), this, "model.VPN.SonicPassword", NSDictionary.FromObjectAndKey(new NSNumber(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));

            this.pvPassword.Bind(new NSString(nameof(this.pvPassword.CredentialSourceMode)), this, "loginEnabled", NSDictionary.FromObjectAndKey(new NSNumber(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));

            // A SonicWall connection keeps its credential source mode on the connection model
            // itself; any other connection type keeps it on the VPN sub-model, so the observed
            // object and the initial value follow the same choice.
            if (this.ConnectionModel.Connection.ConnectionType == ConnectionType.SonicWall)
            {
                this._observingHandler.StartObserving(this.ConnectionModel, nameof(ConnectionModel.CredentialSourceMode), NSKeyValueObservingOptions.New, this.OnCredentialSourceModeValueChanged);
                // Sets the initial state, since the observation reports only later changes.
                this.LoginEnabled = this.ConnectionModel.CredentialSourceModeValue.Value == 0;
            }
            else
            {
                this._observingHandler.StartObserving(this.ConnectionModel.VPN, nameof(ConnectionModel.VPN.CredentialSourceMode), NSKeyValueObservingOptions.New, this.OnCredentialSourceModeValueChanged);
                this.LoginEnabled = this.ConnectionModel.VPN.CredentialSourceModeValue.Value == 0;
            }

            this.AdvancedViewSetup();
        }

        public override void SaveConnectionFromControls(Connection connection)
        {
            connection.VPN.SonicProfile = this.ConnectionModel.VPN.SonicProfile;
            connection.VPN.SonicServer = this.ConnectionModel.VPN.SonicServer;
            connection.VPN.SonicUserName = this.ConnectionModel.VPN.SonicUserName;
            connection.VPN.SonicPassword = this.ConnectionModel.VPN.SonicPassword;
			connection.VPN.SonicRealm = this.ConnectionModel.VPN.SonicRealm;
            connection.VPN.SonicDomain = this.ConnectionModel.VPN.SonicDomain;

            // The advanced tab's fields are saved by its own controller after the SonicWall
            // fields.
            this._advancedViewController.SaveConnectionFromControls(connection);
        }

		/// <summary>
		/// Clears only the six SonicWall fields; advanced settings are left as they are.
		/// </summary>
		public override void SetToDefault()
		{
			this.ConnectionModel.VPN.SonicProfile = string.Empty;
			this.ConnectionModel.VPN.SonicServer = string.Empty;
			this.ConnectionModel.VPN.SonicUserName = string.Empty;
			this.ConnectionModel.VPN.SonicPassword = string.Empty;
			this.ConnectionModel.VPN.SonicRealm = string.Empty;
            this.ConnectionModel.VPN.SonicDomain = string.Empty;
        }

		protected override void Dispose(bool disposing)
		{
			_observingHandler.Dispose();
			base.Dispose(disposing);
		}

        void AdvancedViewSetup()
        {
            this._advancedViewController = new AdvancedVPNSettingsViewController(this.ConnectionTypeDescriptor);
            // Binding model and interfaceModel to this controller makes the advanced controller
            // edit the same model objects instead of copies.
            this._advancedViewController.Bind(new NSString("model"), this, "model", ObjectHelper.NSDictionaryEmpty);
            this._advancedViewController.Bind(new NSString("interfaceModel"), this, "interfaceModel", ObjectHelper.NSDictionaryEmpty);
            this.tvVPN.Item(1).View = this._advancedViewController.View;
        }

        private void OnCredentialSourceModeValueChanged(string keyPath, NSObject obj, NSDictionary change)
        {
            // A missing new value or one that is not an EnumValueModel leaves LoginEnabled false.
            var value = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
            this.LoginEnabled = value != null && value.Value == 0;
        }
		#endregion
    }
}
