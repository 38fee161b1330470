/*
 * Hosts a ProxyTunnelConnectionSettingsViewController in the first tab of tvVPN and an
 * AdvancedVPNSettingsViewController in the second. This controller's model, vpnEnabled and Title
 * reach both children through bindings. AwakeFromNib builds both children, and the later OK, save
 * and reset calls delegate to them, so it must run first. It also keeps the embedded controller's
 * VPNLoginEnabled in step with the credential source mode. That mode is observed on the connection
 * itself for a VPN connection and on its VPN settings otherwise.
 */
using System;
using AppKit;
using CoreGraphics;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [EditorForTypeDescriptor(typeof(ProxyTunnelVPNTypeDescriptor))]
    [Register("ProxyTunnelVPNSettingsViewController")]
    public partial class ProxyTunnelVPNSettingsViewController : VPNSettingsViewController
    {
        /// <summary>
        /// Created in CreateAndSetAdvancedViewController during AwakeFromNib;
        /// SaveConnectionFromControls relies on it being set.
        /// </summary>
        private AdvancedVPNSettingsViewController _advancedSettings;
        /// <summary>
        /// Embedded editor for the tunnel fields; it receives the OK validation, save and reset
        /// calls.
        /// </summary>
        private ProxyTunnelConnectionSettingsViewController SubSettingsViewController;
        private readonly ObservingHandler observingHandler = new ObservingHandler();

        public ProxyTunnelVPNSettingsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ProxyTunnelVPNSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        public ProxyTunnelVPNSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "ProxyTunnelVPNSettingsViewController", NSBundle.MainBundle)
        {
        }

        [Outlet]
        private NSTabView tvVPN { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (this.tvVPN != null)
            {
                this.tvVPN.Dispose();
                this.tvVPN = null;
            }
        }

        /// <summary>
        /// Index 1 is the advanced tab and index 0 the settings tab; after AwakeFromNib each holds
        /// one child controller's view.
        /// </summary>
        public override NSView AdvancedView => this.tvVPN.Items[1].View;

        public override NSView SettingsView => this.tvVPN.Items[0].View;

        public new ProxyTunnelVPNSettingsView View => (ProxyTunnelVPNSettingsView)base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.SubSettingsViewController = new ProxyTunnelConnectionSettingsViewController(new ProxyTunnelConnectionTypeDescriptor());
            // Marks the embedded controller as a VPN editor, which lets its validation accept a
            // zero local port when a dynamic port is used.
            this.SubSettingsViewController.IsVpn = true;
            this.SubSettingsViewController.Bind(new NSString("model"), this, "model", ObjectHelper.NSDictionaryEmpty);
            this.SubSettingsViewController.Bind(new NSString("vpnEnabled"), this, "vpnEnabled", ObjectHelper.NSDictionaryEmpty);
            this.SubSettingsViewController.Bind(new NSString("Title"), this, "Title", ObjectHelper.NSDictionaryEmpty);
            // Sized to the placeholder view in the first tab before that view is replaced, so the
            // embedded view takes the placeholder's size.
            this.SubSettingsViewController.View.Frame = new CGRect(0, 0, this.tvVPN.Items[0].View.Frame.Width, this.tvVPN.Items[0].View.Frame.Height);
            this.tvVPN.Items[0].View = this.SubSettingsViewController.View;
            // A VPN-type connection keeps its credential source on ConnectionModel itself, while
            // other connection types keep it on ConnectionModel.VPN, so the observed object
            // differs.
            if (ConnectionModel.Connection.ConnectionType == ConnectionType.VPN)
            {
                this.observingHandler.StartObserving(
                    this.ConnectionModel,
                    "credentialSourceMode",
                    NSKeyValueObservingOptions.New,
                    (path, o, change) =>
                    {
                        var newValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                        this.SubSettingsViewController.VPNLoginEnabled = newValue != null && newValue.Value == (int)CredentialSourceType.UseTheFollowing;
                    });
                // Applies the current mode once, since the observer reports only later changes.
                this.SubSettingsViewController.VPNLoginEnabled = this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceType.UseTheFollowing;
            }
            else
            {
                this.observingHandler.StartObserving(
                    this.ConnectionModel.VPN,
                    "credentialSourceMode",
                    NSKeyValueObservingOptions.New,
                    (path, o, change) =>
                    {
                        var newValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                        this.SubSettingsViewController.VPNLoginEnabled = newValue != null && newValue.Value == (int)CredentialSourceType.UseTheFollowing;
                    });
                // Same one-time initial application, read from the VPN settings object.
                this.SubSettingsViewController.VPNLoginEnabled = this.ConnectionModel.VPN.CredentialSourceModeValue.Value == (int)CredentialSourceType.UseTheFollowing;
            }
            this.CreateAndSetAdvancedViewController();
        }
        protected override void Dispose(bool disposing)
        {
            this.observingHandler.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Both the base checks and the embedded controller's field checks must pass for OK to
        /// proceed.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;
            return this.SubSettingsViewController.OnBeforeOKClick();
        }


        public override void SaveConnectionFromControls(Connection connection)
        {
            // Saves the tunnel fields as a ProxyTunnel connection type, then lets the advanced tab
            // write its own settings into the same connection.
            this.SubSettingsViewController.SaveConnectionFromControls(connection, ConnectionType.ProxyTunnel, string.Empty);
            _advancedSettings.SaveConnectionFromControls(connection);
        }

        public override void SetToDefault()
        {
            this.SubSettingsViewController.SetToDefault();
        }

        private void CreateAndSetAdvancedViewController()
        {
            this._advancedSettings = new AdvancedVPNSettingsViewController(this.ConnectionTypeDescriptor);

            // Forwards vpnEnabled and Title the same way they are forwarded to the embedded
            // settings controller.
            this._advancedSettings.Bind(new NSString("vpnEnabled"), this, "vpnEnabled", ObjectHelper.NSDictionaryEmpty);
            this._advancedSettings.Bind(new NSString("Title"), this, "Title", ObjectHelper.NSDictionaryEmpty);

            this.tvVPN.Items[1].View = this._advancedSettings.View;
        }
    }
}
