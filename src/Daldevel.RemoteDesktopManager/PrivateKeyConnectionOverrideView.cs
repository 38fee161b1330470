/*
 * Supplies the private key settings panel used when overriding connection settings for the SSH
 * terminal, SSH tunnel, FTP, PuTTY and port-forward type descriptors. The controller exposes the
 * model's ShouldOverrideSettings flag as the observable key "privateKeyEnabled". It binds the
 * panel's visibility to that key once the nib is loaded, and hands the pre-OK check to the panel.
 * The companion view class exists so the nib can create its root view under the registered name.
 */
using System;

using AppKit;
using Client;
using Client.Controls;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Each of the following attributes links this controller to one connection type descriptor, so
    /// five connection types share it.
    /// </summary>
    [Register("PrivateKeyConnectionOverrideViewController")]
    [OverrideSettingsViewForTypeDescriptor(typeof(SshTerminalTunnelConnectionTypeDescriptor))]
    [OverrideSettingsViewForTypeDescriptor(typeof(SshTerminalConnectionTypeDescriptor))]
    [OverrideSettingsViewForTypeDescriptor(typeof(FtpConnectionTypeDescriptor))]
    [OverrideSettingsViewForTypeDescriptor(typeof(PuttyConnectionTypeDescriptor))]
    [OverrideSettingsViewForTypeDescriptor(typeof(PortForwardConnectionTypeDescriptor))]

    public class PrivateKeyConnectionOverrideViewController : BaseOverrideController
    {
        #region Variables

        #endregion

        #region Constructors

        public PrivateKeyConnectionOverrideViewController(IntPtr handle) : base(handle)
        {
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public PrivateKeyConnectionOverrideViewController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public PrivateKeyConnectionOverrideViewController() : base(Strings.PrivateKeyConnectionOverrideView)
        {
        }
        #endregion

        #region NSObject

        #endregion

        #region Events

        #endregion

        #region Methods

        /// <summary>
        /// Disposes the single outlet and nulls it, so later checks see null rather than a disposed
        /// panel.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (pkSettings != null)
            {
                pkSettings.Dispose();
                pkSettings = null;
            }
        }

        #endregion

        #region Properties

        [Outlet]
        PrivateKeyView pkSettings
        {
            get;
            set;
        }

        new public PrivateKeyConnectionOverrideView View
        {
            get { return (PrivateKeyConnectionOverrideView)base.View; }
        }

        #endregion

        #region Methods overrides

        #region Bindings

        /// <summary>
        /// Proxy for ConnectionOverrideModel.ShouldOverrideSettings; the will/did change calls let
        /// the Visible binding follow changes made through this key.
        /// </summary>
        [Export("privateKeyEnabled")]
        bool PrivateKeyEnabled
        {
            get { return ConnectionOverrideModel.ShouldOverrideSettings; }
            set
            {
                WillChangeValue("privateKeyEnabled");
                ConnectionOverrideModel.ShouldOverrideSettings = value;
                DidChangeValue("privateKeyEnabled");
            }

        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Outlets are connected by the time AwakeFromNib runs, so the panel can be bound here.
            // Binding Visible to privateKeyEnabled shows the private key panel only while
            // overriding is enabled, with the multiple-values editing option set to 1.
            this.pkSettings.Bind(new NSString("Visible"), this, "privateKeyEnabled", NSDictionary.FromObjectAndKey(ObjectHelper.ToNSNumber(1), AppkitConstants.NSAllowsEditingMultipleValuesSelectionBindingOption));
            // Passes this controller, the same name the parameterless constructor loads its nib
            // from, and the SSH agent label.
            this.pkSettings.Initialize(this, Strings.PrivateKeyConnectionOverrideView, UIResources.PrivateKeyUseSshAgent);

        }

        /// <summary>
        /// The result comes entirely from the panel's own check; this controller adds none of its
        /// own.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            return pkSettings.OnBeforeOKClick();
        }

        #endregion
    }

    /// <summary>
    /// Registered so the nib can instantiate the root view; it declares no outlets, which is why
    /// its release method is empty.
    /// </summary>
    [Register("PrivateKeyConnectionOverrideView")]
    public class PrivateKeyConnectionOverrideView : BaseView
    {
        #region Constructors

        public PrivateKeyConnectionOverrideView(IntPtr handle) : base(handle)
        {

        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public PrivateKeyConnectionOverrideView(NSCoder coder) : base(coder)
        {

        }
        #endregion

        #region Methods

        private void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
