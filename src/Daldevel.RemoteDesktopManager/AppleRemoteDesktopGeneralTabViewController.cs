/*
 * Drives the general settings tab for a connection's VNC settings by binding nib controls to the
 * shared connection model through key-value coding. The port selector binds to the exported
 * VNCPort property, which converts between NSNumber and the model's integer port. The password
 * view binds directly to the model's VNC password and credentials mode. LoginEnabled tracks
 * whether the credential source mode value is 0 outside batch edit. It is set once in AwakeFromNib
 * and refreshed by observing the model, and that observer is removed again in Dispose.
 */
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using System;
using System.Linq;

#pragma warning disable CS0612 // type or member is obsolete

namespace Daldevel.RemoteDesktopManager
{
    public partial class AppleRemoteDesktopGeneralTabViewController : BaseSettingsViewController
    {
        /// <summary>
        /// Backing field for LoginEnabled, written only through the property so that bound
        /// observers are notified.
        /// </summary>
        private bool _loginEnabled;

        public AppleRemoteDesktopGeneralTabViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public AppleRemoteDesktopGeneralTabViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        public AppleRemoteDesktopGeneralTabViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "AppleRemoteDesktopGeneralTabViewController", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Exported for key-value binding; the password view's Username binding reads this value.
        /// </summary>
        [Export("LoginEnabled")]
        public bool LoginEnabled
        {
            get
            {
                return _loginEnabled;
            }
            set
            {
                //always notify before a change
                WillChangeValue("LoginEnabled");
                _loginEnabled = value;
                DidChangeValue("LoginEnabled");
            }
        }
        public new AppleRemoteDesktopGeneralTabView View
        {
            get
            {
                return (AppleRemoteDesktopGeneralTabView)base.View;
            }
        }

        [Export("VNCPort")]
        public NSNumber VNCPort
        {
            get
            {
                // Boxes the model's integer port into an NSNumber so the port selector's Value
                // binding can read it.
                return (NSNumber)ConnectionModel.VNC.Port;
            }
            set
            {
                //always notify before a change
                WillChangeValue("VNCPort");

                // A null value from the binding leaves the stored port unchanged, but observers
                // are still notified.
                if (value != null)
                    ConnectionModel.VNC.Port = value.Int32Value;

                DidChangeValue("VNCPort");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            pvMsPassword.ShowOptionButton = true;
            pvMsPassword.ShowToggleButton = true;

            // Login is enabled only when a credential source mode is set, its value is 0 and the
            // editor is not batch editing; a null mode gives false.
            LoginEnabled = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == 0 && !BatchEdit;

            // Must be balanced by the RemoveObserver in Dispose; the New option puts the new value
            // under the change dictionary's new key, which ObserveValue reads.
            ConnectionModel.AddObserver(this, "CredentialSourceModeValue", NSKeyValueObservingOptions.New, IntPtr.Zero);

            // Port edits go through VNCPort rather than straight to the model, so the
            // NSNumber-to-integer conversion happens there.
            psPort.Bind("Value".ToNSString(), this, "VNCPort", ObjectHelper.NSDictionaryEmpty);
            psPort.DefaultPortLabel = 5900;

            // Continuous updates push each keystroke into the model's VNC password instead of
            // waiting for editing to end.
            pvMsPassword.TextField.Bind("Value".ToNSString(), ConnectionModel.VNC, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvMsPassword.Bind("CredentialsMode".ToNSString(), ConnectionModel, "CredentialsMode", ObjectHelper.NSDictionaryEmpty);
            pvMsPassword.Bind("Username".ToNSString(), this, "LoginEnabled", ObjectHelper.NSDictionaryEmpty);
        }

        partial void butBrowseClick(NSObject sender)
        {
            // A null result leaves the current host unchanged.
            var host = Kernel.UIService.SelectHost();

            if (host != null)
            {
                ConnectionModel.VNC.Host = host;
            }
        }

        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
        {
            if (observed == ConnectionModel)
            {
                if (keyPath == "CredentialSourceModeValue")
                {
                    // Applies the same rule as AwakeFromNib to the new value; a missing value or
                    // one that is not an EnumValueModel disables login.
                    if (change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel != null && (change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel).Value == 0 && !BatchEdit)
                        LoginEnabled = true;
                    else
                        LoginEnabled = false;

                    // Handled here, so this notification is not passed on; any other key path or
                    // object falls through to the base class.
                    return;
                }
            }

            base.ObserveValue(keyPath, observed, change, context);
        }


        protected override void Dispose(bool disposing)
        {
            // The observer was registered on this model in AwakeFromNib, so it is removed only
            // when the model is present.
            if (ConnectionModel != null)
            {
                ConnectionModel.RemoveObserver(this, "CredentialSourceModeValue", IntPtr.Zero);
            }

            base.Dispose(disposing);
        }
    }
}
