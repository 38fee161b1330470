/*
 * Edits a connection's proxy-tunnel settings through Cocoa bindings. AwakeFromNib binds the three
 * port selectors and the password view to key paths under connectionModel and to this controller's
 * KVO-compliant flags. It then registers observers that keep those flags and the proxy-port
 * default label in step with the model. VpnConfiguration and VpnProxyType choose either the
 * unified or the Mac-specific VPN and proxy-tunnel objects according to UseUnifiedVPN, and are
 * reassigned when that flag changes. On OK, CanSaveFromControls validates the fields and reports
 * the first missing one.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using Client;
using Client.Controls;
using Client.Scaffolds;
using System.ComponentModel.Design;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
    [EditorForTypeDescriptor(typeof(ProxyTunnelConnectionTypeDescriptor))]
	[Register("ProxyTunnelConnectionSettingsViewController")]
    public partial class ProxyTunnelConnectionSettingsViewController : BaseSettingsViewController
	{
        /// <summary>
        /// Holds every KVO registration made in AwakeFromNib so that Dispose can end them together.
        /// </summary>
        private readonly ObservingHandler observingHandler = new ObservingHandler();
        /// <summary>
        /// Backs IsVpn; while false, CanSaveFromControls requires a local port in every case.
        /// </summary>
        private bool _isVpn = false;
        /// <summary>
        /// Backs the "loginEnabled" key; recomputed from the credential source mode in AwakeFromNib
        /// and on each later change of that mode.
        /// </summary>
        private bool isVpnLoginEnabled = true;
        /// <summary>
        /// Backs "vpnEnabled", which every port selector and the password view bind their enabled
        /// state to.
        /// </summary>
        private bool vpnEnabled = true;
        /// <summary>
        /// Backs "vpnLoginEnabled", which drives whether the password view shows its toggle button.
        /// </summary>
        private bool vpnLoginEnabled = true;

        /// <summary>
        /// Cached result of the VpnConfiguration getter; null means no choice has been made yet.
        /// </summary>
        private NSObject _vpnconfiguration;
        private NSObject _vpnproxytype;


        #region Constructors

        // Called when created from unmanaged code
        public ProxyTunnelConnectionSettingsViewController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ProxyTunnelConnectionSettingsViewController (NSCoder coder) : base (coder)
		{
		}

        /// <summary>
        /// Loads the view from the nib named after this class in the main bundle and hands the
        /// descriptor to the base settings controller.
        /// </summary>
        public ProxyTunnelConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "ProxyTunnelConnectionSettingsViewController", NSBundle.MainBundle)
		{
		}

        #endregion

        [Outlet]
        private PortSelectorView psLocalPort { get; set; }

        [Outlet]
        private PortSelectorView psPort { get; set; }

        [Outlet]
        private PortSelectorView psRemotePort { get; set; }

        [Outlet]
        private RDMPasswordView pvPassword { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and clears its reference, so a second call finds
        /// only nulls and does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.pvPassword != null)
            {
                this.pvPassword.Dispose();
                this.pvPassword = null;
            }

            if (this.psLocalPort != null)
            {
                this.psLocalPort.Dispose();
                this.psLocalPort = null;
            }

            if (this.psRemotePort != null)
            {
                this.psRemotePort.Dispose();
                this.psRemotePort = null;
            }

            if (this.psPort != null)
            {
                this.psPort.Dispose();
                this.psPort = null;
            }
        }
        /// <summary>
        /// Set to true by the VPN settings controller that embeds this one; it relaxes the
        /// local-port check in CanSaveFromControls when a dynamic port is used.
        /// </summary>
        [Export("isVpn")]
        public bool IsVpn
        {
            get { return _isVpn; }
            set
            {
                // The Will/Did pair around the assignment is what lets bindings and observers see
                // the new value; writing the field alone would not notify them.
                WillChangeValue("isVpn");
                _isVpn = value;
                DidChangeValue("isVpn");
            }
        }

        public new ProxyTunnelConnectionSettingsView View => (ProxyTunnelConnectionSettingsView)base.View;

        
        /// <summary>
        /// Chosen lazily on first read: ConnectionModel.VPN when the connection uses the unified
        /// VPN, otherwise ConnectionModel.VPNMac. The choice stays cached until the setter replaces
        /// it, which the UseUnifiedVPN observer in AwakeFromNib does.
        /// </summary>
        [Export("vpnConfiguration")]
        public NSObject VpnConfiguration
        {
            get
            {
                if (_vpnconfiguration == null)
                {
                    if (ConnectionModel.Connection.VPN.UseUnifiedVPN)
                        _vpnconfiguration = ConnectionModel.VPN;
                    else
                        _vpnconfiguration = ConnectionModel.VPNMac;
                }
                return _vpnconfiguration;

            }
            set
            {
                WillChangeValue("vpnConfiguration");
                _vpnconfiguration = value;
                DidChangeValue("vpnConfiguration");

            }
        }

        [Export("vpnEnabled")]
        public bool VPNEnabled
        {
            get
            {
                return vpnEnabled;
            }
            set
            {
                WillChangeValue("vpnEnabled");
                vpnEnabled = value;
                DidChangeValue("vpnEnabled");
            }
        }

        [Export("vpnLoginEnabled")]
        public bool VPNLoginEnabled
        {
            get
            {
                return vpnLoginEnabled;
            }
            set
            {
                WillChangeValue("vpnLoginEnabled");
                vpnLoginEnabled = value;
                DidChangeValue("vpnLoginEnabled");
            }
        }

        /// <summary>
        /// Same lazy, cached selection as VpnConfiguration, here between ProxyTunnel and
        /// ProxyTunnelMac.
        /// </summary>
        [Export("vpnProxyType")]
        public NSObject VpnProxyType
        {
            get
            {
                if (_vpnproxytype == null)
                {
                    if (ConnectionModel.Connection.VPN.UseUnifiedVPN)
                        _vpnproxytype = ConnectionModel.ProxyTunnel;
                    else
                        _vpnproxytype = ConnectionModel.ProxyTunnelMac;
                }
                return _vpnproxytype;

            }
            set
            {
                WillChangeValue("vpnProxyType");
                _vpnproxytype = value;
                DidChangeValue("vpnProxyType");
            }
        }

        /// <summary>
        /// Private, but exported so the password view's "enabled" binding can reach it by its key.
        /// </summary>
        [Export("loginEnabled")]
        private bool IsLoginEnabled
        {
            get => this.isVpnLoginEnabled;
            set
            {
                this.WillChangeValue("loginEnabled");
                this.isVpnLoginEnabled = value;
                this.DidChangeValue("loginEnabled");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Port values are bound through the connectionModel.ProxyTunnel key path, so edits go
            // straight into the ProxyTunnel object and not into ProxyTunnelMac.
            this.psPort.Bind(new NSString("value"), this, "connectionModel.ProxyTunnel.ProxyPort", ObjectHelper.NSDictionaryEmpty);
            this.psPort.Bind(new NSString("enabled"), this, "vpnEnabled", ObjectHelper.NSDictionaryEmpty);
            // Sets the proxy port's default label once for the current proxy type; the
            // ProxyTunnelTypeValue observer below repeats this on later changes.
            this.UpdatePsPortDefaultLabel();

            this.pvPassword.ShowToggleButton = true;
            this.pvPassword.ShowOptionButton = true;
            this.pvPassword.TextField.Bind(new NSString("value"), this, "connectionModel.CredentialSourceMode.PasswordToString", ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(new NSString("enabled"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(new NSString("enabled"), this, "vpnEnabled", ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(new NSString("showToggleButton"), this, "vpnLoginEnabled", ObjectHelper.NSDictionaryEmpty);
            // The option button's visibility follows the model's own showOptionButton key rather
            // than a flag on this controller.
            this.pvPassword.Bind(new NSString("showOptionButton"), ConnectionModel, "showOptionButton", ObjectHelper.NSDictionaryEmpty);

            this.psLocalPort.Bind(new NSString("value"), this, "connectionModel.ProxyTunnel.LocalPort", ObjectHelper.NSDictionaryEmpty);
            this.psLocalPort.Bind(new NSString("enabled"), this, "vpnEnabled", ObjectHelper.NSDictionaryEmpty);

            this.psRemotePort.Bind(new NSString("value"), this, "connectionModel.ProxyTunnel.Port", ObjectHelper.NSDictionaryEmpty);
            this.psRemotePort.Bind(new NSString("enabled"), this, "vpnEnabled", ObjectHelper.NSDictionaryEmpty);
            #region Observers
            // Login is enabled only when the credential source is UseTheFollowing; a change value
            // that is not an EnumValueModel counts as disabled.
            this.observingHandler.StartObserving(
                this.ConnectionModel,
                "credentialSourceMode",
                NSKeyValueObservingOptions.New,
                (path, o, change) =>
                {
                    var newValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                    this.IsLoginEnabled = newValue != null && newValue.Value == (int)CredentialSourceType.UseTheFollowing;
                });

            // The observer reports only later changes, so the current mode is applied here once; a
            // null mode disables login.
            this.IsLoginEnabled = this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceType.UseTheFollowing;
            
            this.observingHandler.StartObserving(
                this.ConnectionModel.ProxyTunnel,
                "ProxyTunnelTypeValue",
                NSKeyValueObservingOptions.New,
                (path, o, change) => UpdatePsPortDefaultLabel());
            // When UseUnifiedVPN changes, both objects are reassigned through their setters so
            // bindings to vpnConfiguration and vpnProxyType refresh; the lazy getters alone would
            // keep the old cached choice.
            this.observingHandler.StartObserving(
                this.ConnectionModel.VPN,
                "UseUnifiedVPN",
                NSKeyValueObservingOptions.New,
                (path, o, change) =>
                {
                    if (ConnectionModel.Connection.VPN.UseUnifiedVPN)
                    {
                        VpnConfiguration = ConnectionModel.VPN;
                        VpnProxyType = ConnectionModel.ProxyTunnel;
                    }
                    else
                    {
                        VpnConfiguration = ConnectionModel.VPNMac;
                        VpnProxyType = ConnectionModel.ProxyTunnelMac;
                    }
                });
            #endregion
        }

        /// <summary>
        /// Checks run in a fixed order (proxy host, local host, local port, remote host, remote
        /// port) and stop at the first failure, which shows one error message and returns false.
        /// ConnectionModel.VPN.UseUnifiedVPN decides whether ProxyTunnel or ProxyTunnelMac is
        /// checked.
        /// </summary>
        public bool CanSaveFromControls()
        {
            if (ConnectionModel.VPN.UseUnifiedVPN)
            {
                if (string.IsNullOrEmpty(ConnectionModel.ProxyTunnel.ProxyHost))
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheHostIsRequired, false);
                    return false;
                }
                if (string.IsNullOrEmpty(ConnectionModel.ProxyTunnel.LocalHost))
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheLocalHostIsRequired, false);
                    return false;
                }
                // The local port may be zero only when this controller is embedded for a VPN and
                // that VPN uses a dynamic port. For example, IsVpn true, UseDynamicPort true and
                // LocalPort 0 passes, while IsVpn false with the same values fails.
                if (!IsVpn || !ConnectionModel.VPN.UseDynamicPort)
                {
                    if (ConnectionModel.ProxyTunnel.LocalPort <= 0)
                    {
                        Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheLocalPortIsRequired, false);
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(ConnectionModel.ProxyTunnel.Host))
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheRemoteHostIsRequired, false);
                    return false;
                }
                // "<= 0" treats both an unset port (0) and a negative value as missing.
                if (ConnectionModel.ProxyTunnel.Port <= 0)
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheRemotePortIsRequired, false);
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ConnectionModel.ProxyTunnelMac.ProxyHost))
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheHostIsRequired, false);
                    return false;
                }
                if (string.IsNullOrEmpty(ConnectionModel.ProxyTunnelMac.LocalHost))
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheLocalHostIsRequired, false);
                    return false;
                }
                // Same dynamic-port exemption as in the unified branch, read from VPNMac instead.
                if (!IsVpn || !ConnectionModel.VPNMac.UseDynamicPort)
                {
                    if (ConnectionModel.ProxyTunnelMac.LocalPort <= 0)
                    {
                        Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheLocalPortIsRequired, false);
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(ConnectionModel.ProxyTunnelMac.Host))
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheRemoteHostIsRequired, false);
                    return false;
                }
                if (ConnectionModel.ProxyTunnelMac.Port <= 0)
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheRemotePortIsRequired, false);
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// The base validation runs first, and the field checks run only if it passes.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            if (!this.CanSaveFromControls())
                return false;

            return true;
        }

        /// <summary>
        /// Empties every ProxyTunnel string, zeroes its ports, selects HTTP as the proxy type,
        /// turns off the dynamic port and sets the force-localhost option to Default.
        /// </summary>
        public void SetToDefault()
        {
            ConnectionModel.ProxyTunnel.Host = string.Empty;
            ConnectionModel.ProxyTunnel.Port = 0;
            ConnectionModel.ProxyTunnel.Username = string.Empty;
            ConnectionModel.ProxyTunnel.Password = string.Empty;
            ConnectionModel.ProxyTunnel.ProxyHost = string.Empty;
            ConnectionModel.ProxyTunnel.ProxyPort = 0;
            ConnectionModel.ProxyTunnel.LocalHost = string.Empty;
            ConnectionModel.ProxyTunnel.LocalPort = 0;
            ConnectionModel.ProxyTunnel.SetProxyType(ProxyTunnelType.HTTP);
            ConnectionModel.VPN.UseDynamicPort = false;
            ConnectionModel.VPN.SetForceLocalhostWithDynamicPort(DefaultBoolean.Default);
        }
        /// <summary>
        /// Ends all observations registered in AwakeFromNib before the base controller is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.observingHandler.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the usual port of the proxy protocol as the selector's default: 80 for HTTP and
        /// 1080 for any SOCKS variant; any other proxy type leaves the previous label in place.
        /// </summary>
        private void UpdatePsPortDefaultLabel()
        {
            switch (this.ConnectionModel.ProxyTunnel.ProxyTunnelConnection.ProxyType)
            {
                case ProxyTunnelType.HTTP:
                    this.psPort.DefaultPortLabel = 80;
                    break;
                case ProxyTunnelType.SOCKS4:
                case ProxyTunnelType.SOCKS4A:
                case ProxyTunnelType.SOCKS5:
                    this.psPort.DefaultPortLabel = 1080;
                    break;
            }
        }
	}
}
