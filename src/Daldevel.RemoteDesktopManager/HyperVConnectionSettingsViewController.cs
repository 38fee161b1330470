/*
 * Edits the Hyper-V part of a connection: a password field tied to HyperV.Password that is enabled
 * only for the inline credential source mode, a host browser, and a choice of whether the virtual
 * machine is identified by name, by ID or neither (console). AwakeFromNib creates the bindings,
 * registers a key-value observer on HyperV.CredentialSourceMode and picks the starting mode from
 * whichever identifier is already filled in. ObserveValue keeps the login flag current afterwards,
 * and Dispose removes the observer. On OK the chosen mode is validated and the identifiers that
 * mode does not use are cleared, so at most one of name or ID is kept.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;

using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Exception = System.Exception;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("HyperVConnectionSettingsViewController"), EditorForTypeDescriptor(typeof(HyperVConsoleConnectionTypeDescriptor))]
    public partial class HyperVConnectionSettingsViewController : BaseSettingsViewController
    {
        #region Variables

        /// <summary>
        /// Selects which field identifies the virtual machine: neither (Console), MachineName
        /// (ByName) or MachineID (ByID); bindings see it through the key "mode".
        /// </summary>
        enum HyperVMode
        {
            Console,
            ByName,
            ByID
        }

        HyperVMode mode;

        /// <summary>
        /// Stays true until AwakeFromNib computes it from the credential source mode; the password
        /// view's secret binding follows it.
        /// </summary>
        bool loginSectionEnabled = true;

        #endregion

        #region Constructors

        public HyperVConnectionSettingsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public HyperVConnectionSettingsViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Loads the interface named HyperVConnectionSettingsView from the main bundle and hands
        /// the descriptor to the base settings controller.
        /// </summary>
        public HyperVConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "HyperVConnectionSettingsView", NSBundle.MainBundle) { }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base View with a typed one; the cast throws InvalidCastException if the loaded
        /// view is of another class.
        /// </summary>
        public new HyperVConnectionSettingsView View
        {
            get
            {
                return (HyperVConnectionSettingsView)base.View;
            }
        }

        [Export("loginEnabled")]
        bool LoginSectionEnabled
        {
            get
            {
                return this.loginSectionEnabled;
            }

            set
            {
                // The WillChangeValue/DidChangeValue pair is what lets the password view, bound to
                // loginEnabled, see the new value.
                this.WillChangeValue("loginEnabled");
                this.loginSectionEnabled = value;
                this.DidChangeValue("loginEnabled");
            }
        }

        [Export("mode")]
        private HyperVMode Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.WillChangeValue("mode");
                this.mode = value;
                // Switching mode empties the other identifier inside the change notification, so
                // picking ByID drops a stale MachineName; Console clears nothing here and relies
                // on OnBeforeOKClick.
                if (this.mode == HyperVMode.ByID)
                {
                    this.ConnectionModel.HyperV.MachineName = string.Empty;
                }
                if (this.mode == HyperVMode.ByName)
                {
                    this.ConnectionModel.HyperV.MachineID = string.Empty;
                }
                this.DidChangeValue("mode");
            }
        }

        #endregion

        #region IBOutlets

        [Outlet]
        RDMPasswordView pvPassword { get; set; }
        
        #endregion

        #region Private Methods

        [Action("butBrowseClick:")]
        void butBrowseClick(NSObject sender)
        {
            string host = Kernel.UIService.SelectHost(null);

            // A null result leaves the current host as it is.
            if (host != null)
            {
                this.ConnectionModel.HyperV.Host = host;
            }
        }

        [Action("butCreateNewRDPHyperVSesssionClick:")]
        void butCreateNewRDPHyperVSesssionClick(NSObject sender)
        {
            // Builds an embedded RDP admin-console connection to the same host, passing the
            // current MachineID as the Hyper-V instance ID, and adds it through the action
            // service.
            var connection =  Kernel.ConnectionService.CreateConnectionInstance(ConnectionType.RDP, true);
            connection.OpenEmbedded = true;
            connection.RDP.RDPType = RDPType.AdminConsole;
            connection.Host = this.ConnectionModel.HyperV.Host;
            connection.RDP.HyperVInstanceID = this.ConnectionModel.HyperV.MachineID;
            bool ok = Kernel.ActionService.AddConnection(connection, true, true);
        }

        void ReleaseDesignerOutlets()
        {
            if (this.pvPassword != null)
            {
                this.pvPassword.Dispose();
                this.pvPassword = null;
            }
        }
        #endregion

        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // pvPassword is connected by the time AwakeFromNib runs, so its options and bindings
            // are set here: text to HyperV.Password, secret to loginEnabled, secureText to the
            // model's secureText key.
            this.pvPassword.ShowOptionButton = true;
            this.pvPassword.ShowToggleButton = true;

            this.pvPassword.TextField.Bind(new NSString("value"), this.ConnectionModel.HyperV, "Password", ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(new NSString("secret"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(new NSString("secureText"), this.ConnectionModel, "secureText", ObjectHelper.NSDictionaryEmpty);

            // Observe credential source mode
            this.ConnectionModel.AddObserver(this, "HyperV.CredentialSourceMode", NSKeyValueObservingOptions.New, IntPtr.Zero);

            // The observer is registered with New only, not Initial, so the starting state must be
            // computed here; login is on only when a mode value exists and equals Inline.
            this.LoginSectionEnabled = this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (long)PSCredentialSourceMode.Inline;

            // Name takes precedence: if both MachineName and MachineID are non-empty, ByName is
            // chosen and the Mode setter then empties MachineID.
            if (!String.IsNullOrEmpty(this.ConnectionModel.HyperV.MachineName)) this.Mode = HyperVMode.ByName;
            else if (!String.IsNullOrEmpty(this.ConnectionModel.HyperV.MachineID)) this.Mode = HyperVMode.ByID;
            else this.Mode = HyperVMode.Console;
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the observer added in AwakeFromNib so the model stops calling back into this
            // controller.
            this.ConnectionModel.RemoveObserver(this, "HyperV.CredentialSourceMode", IntPtr.Zero);

            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
        {
            // Only the credential-mode key path on this controller's own model is handled here;
            // every other notification goes to the base implementation.
            if (observed == this.ConnectionModel)
            {
                if (keyPath == "HyperV.CredentialSourceMode")
                {
                    // A missing new value, or one that is not an EnumValueModel, disables the
                    // login section.
                    var newEnumValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                    this.LoginSectionEnabled = newEnumValue != null && newEnumValue.Value == (long)PSCredentialSourceMode.Inline;
                    return;
                }
            }

            base.ObserveValue(keyPath, observed, change, context);
        }

        public override bool OnBeforeOKClick()
        {
            // Base validation runs first; a false result cancels before any Hyper-V check.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            // ByName and ByID each require their identifier; an empty one shows an error and
            // returns false, keeping the dialog open.
            if (this.mode == HyperVMode.ByName)
            {
                if (string.IsNullOrEmpty(this.ConnectionModel.HyperV.MachineName))
                {
                    bool ok = Kernel.UIService.ShowErrorMessage(MsgResources.TheVirtualMachineNameIsRequired);
                    return false;
                }
            }

            if (this.mode == HyperVMode.ByID)
            {
                if (string.IsNullOrEmpty(this.ConnectionModel.HyperV.MachineID))
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.TheVirtualMachineIDIsRequired);
                    return false;
                }
            }

            // Console mode never clears identifiers in the Mode setter, so both are emptied here;
            // the other modes empty whichever identifier they do not use.
            if (this.mode == HyperVMode.Console)
            {
                this.ConnectionModel.HyperV.MachineName = string.Empty;
                this.ConnectionModel.HyperV.MachineID = string.Empty;
            }
            else if (this.mode == HyperVMode.ByID)
            {
                this.ConnectionModel.HyperV.MachineName = string.Empty;
            }
            else
            {
                this.ConnectionModel.HyperV.MachineID = string.Empty;
            }

            return true;
        }

        #endregion
    }
}
