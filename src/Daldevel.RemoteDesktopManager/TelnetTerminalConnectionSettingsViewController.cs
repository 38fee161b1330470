/*
 * Edits the telnet terminal settings of a connection by binding port and password controls to
 * ConnectionModel.Terminal. Two key-value observable flags drive the password views. loginEnabled
 * follows the credential source mode, and useProxy follows the proxy type. Each flag is computed
 * once in AwakeFromNib and recomputed in ObserveValue when the model changes. The observers added
 * in AwakeFromNib are removed in Dispose. Before saving, CanSaveFromControls requires a host, and
 * OnBeforeOKClick clears the stored password when the password is always asked for.
 */
using System;
using Foundation;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("TelnetTerminalConnectionSettingsViewController")]
    [EditorForTypeDescriptor(typeof (TelnetTerminalConnectionTypeDescriptor))]
    public partial class TelnetTerminalConnectionSettingsViewController : BaseSettingsViewController
    {
        /// <summary>
        /// Backing fields for the outlet properties, which the nib sets and ReleaseDesignerOutlets
        /// clears.
        /// </summary>
        PortSelectorView _telnetPort;
        PortSelectorView _telnetProxyPort;
        RDMPasswordView _telnetPassword;
        RDMPasswordView _telnetProxyPassword;

        bool _useProxy;
        /// <summary>
        /// Starts true and is recomputed from the credential source mode in AwakeFromNib.
        /// </summary>
        bool _loginEnabled = true;

        public TelnetTerminalConnectionSettingsViewController(IntPtr handle) : base (handle)
		{
		}

        [Export("initWithCoder:")]
        public TelnetTerminalConnectionSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        public TelnetTerminalConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "TelnetTerminalConnectionSettingsViewController", NSBundle.MainBundle)
        {
        }

        #region Outlets

        [Outlet]
        PortSelectorView psPort
        {
            get => _telnetPort;
            set => _telnetPort = value;
        }

        [Outlet]
        PortSelectorView psProxyPort
        {
            get => _telnetProxyPort;
            set => _telnetProxyPort = value;
        }

        [Outlet]
        RDMPasswordView pvPassword
        {
            get => _telnetPassword;
            set => _telnetPassword = value;
        }

        [Outlet]
        RDMPasswordView pvProxyPassword
        {
            get => _telnetProxyPassword;
            set => _telnetProxyPassword = value;
        }

        /// <summary>
        /// Disposes each connected outlet and nulls it through its property, which clears the
        /// backing field.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (psPort != null)
            {
                psPort.Dispose();
                psPort = null;
            }

            if (psProxyPort != null)
            {
                psProxyPort.Dispose();
                psProxyPort = null;
            }

            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }

            if (pvProxyPassword != null)
            {
                pvProxyPassword.Dispose();
                pvProxyPassword = null;
            }
        }

        #endregion Outlets

        public TelnetTerminalConnectionSettingsView View => (TelnetTerminalConnectionSettingsView)base.View;

        [Export("loginEnabled")]
        bool LoginEnabled
        {
            get => _loginEnabled;
            set
            {
                // The change notifications let the password view bound to "loginEnabled" pick up
                // the new value.
                WillChangeValue("loginEnabled");
                _loginEnabled = value;
                DidChangeValue("loginEnabled");
            }
        }

        [Export("sharedPasswordEnabled")]
        bool SharedPasswordEnabled => !Kernel.ConnectionService.DataSourceSettings.DisableSharedPassword;

        [Export("useProxy")]
        bool UseProxy
        {
            get => _useProxy;
            set
            {
                WillChangeValue("useProxy");
                _useProxy = value;
                DidChangeValue("useProxy");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            psPort.Bind("value", ConnectionModel.Terminal, nameof(TerminalConnection.Port));
            // Port 23 is shown as the default when no port is set.
            psPort.DefaultPortLabel = 23;

            psProxyPort.Bind("value", ConnectionModel.Terminal, nameof(TerminalConnection.ProxyPort));

            pvPassword.ShowOptionButton = true;
            pvPassword.ShowToggleButton = true;
            // Continuous updates push each keystroke to the model, while the proxy password
            // binding, with no options, updates when editing ends.
            pvPassword.TextField.Bind(new NSString("value"), ConnectionModel.Terminal, nameof(TerminalConnection.Password), NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvPassword.Bind(new NSString("hiddenEnabled"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);
            pvPassword.Bind(new NSString("sharedPasswordEnabled"), this, "sharedPasswordEnabled", ObjectHelper.NSDictionaryEmpty);
            // The negating transformer inverts the flag: UseSharedPassword true shows
            // sharedPasswordSelected false, and the reverse.
            pvPassword.Bind(new NSString("sharedPasswordSelected"), ConnectionModel.Terminal, nameof(TerminalConnection.UseSharedPassword), NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
            pvPassword.Bind(new NSString("optionButtonEnabled"), ConnectionModel, nameof(ConnectionModel.IsShared), ObjectHelper.NSDictionaryEmpty);

            pvProxyPassword.ShowOptionButton = true;
            pvProxyPassword.ShowToggleButton = true;
            pvProxyPassword.TextField.Bind(new NSString("value"), ConnectionModel.Terminal, nameof(TerminalConnection.ProxyPassword), ObjectHelper.NSDictionaryEmpty);
            pvProxyPassword.Bind(new NSString("hiddenEnabled"), this, "useProxy", ObjectHelper.NSDictionaryEmpty);
            pvProxyPassword.Bind(new NSString("optionButtonEnabled"), ConnectionModel, nameof(ConnectionModel.IsShared), ObjectHelper.NSDictionaryEmpty);

            // With only the New option no notification fires at registration, so the flag is
            // computed directly on the next line.
            ConnectionModel.AddObserver(this, nameof(ConnectionModel.CredentialSourceModeValue), NSKeyValueObservingOptions.New, IntPtr.Zero);
            // True only for MergeWithSelectedCredentialEntry; a null mode gives false.
            LoginEnabled = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.MergeWithSelectedCredentialEntry;

            ConnectionModel.Terminal.AddObserver(this, nameof(TerminalConnection.ProxyType), NSKeyValueObservingOptions.New, IntPtr.Zero);
            // A null proxy type or NONE gives false; any other type shows the proxy password.
            UseProxy = ConnectionModel.Terminal.ProxyType != null && ConnectionModel.Terminal.ProxyType.Value != (int)ProxyType.NONE;
        }
        
        protected override void Dispose(bool disposing)
        {
            // Mirrors both AddObserver calls in AwakeFromNib so the models stop notifying this
            // controller.
            ConnectionModel.RemoveObserver(this, nameof(ConnectionModel.CredentialSourceModeValue), IntPtr.Zero);
            ConnectionModel.Terminal.RemoveObserver(this, nameof(TerminalConnection.ProxyType), IntPtr.Zero);

            base.Dispose(disposing);
        }

        public bool CanSaveFromControls()
        {
            // A null or empty host shows an error and blocks saving.
            if (string.IsNullOrEmpty(ConnectionModel.Terminal.Host))
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.TheHostIsRequired);
                return false;
            }

            return true;
        }

        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
        {
            if (observed == ConnectionModel && keyPath == "CredentialSourceModeValue")
            {
                // If the new value is not an EnumValueModel, the cast yields null and the flag
                // becomes false.
                EnumValueModel newValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                LoginEnabled = newValue != null && newValue.Value == (int)CredentialSourceMode.MergeWithSelectedCredentialEntry;
            }
            else if (observed == ConnectionModel.Terminal && keyPath == nameof(TerminalConnection.ProxyType))
            {
                EnumValueModel newValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                // Same rule as in AwakeFromNib: any proxy type other than NONE turns on the proxy
                // password view.
                UseProxy = newValue != null && newValue.Value != (int)ProxyType.NONE;

            }
            else
                base.ObserveValue(keyPath, observed, change, context);
        }
        
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            // Runs only after the base checks pass; clearing the password means it is not kept
            // with the connection when it must be asked for each time.
            if (ConnectionModel.Terminal.AlwaysAskForPassword)
            {
                ConnectionModel.Terminal.Password = string.Empty;
            }

            return true;
        }
    }
}
