/*
 * Edits the inventory report part of a connection: a host browser and a password field tied to
 * InventoryReport.Password that is enabled only for the inline credential source mode.
 * AwakeFromNib creates the bindings, registers a key-value observer on
 * InventoryReport.CredentialSourceMode and computes the starting login flag; ObserveValue updates
 * the flag on later changes, and Dispose removes the observer.
 */
using System;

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
    [Register("InventoryReportConnectionSettingsViewController"), EditorForTypeDescriptor(typeof(InventoryReportConnectionTypeDescriptor))]
    public class InventoryReportConnectionSettingsViewController : BaseSettingsViewController
    {
        #region Variables

        /// <summary>
        /// Stays true until AwakeFromNib computes it; the password view's secret binding follows
        /// it.
        /// </summary>
        bool loginSectionEnabled = true;

        #endregion

        #region Constructors

        public InventoryReportConnectionSettingsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public InventoryReportConnectionSettingsViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Loads the interface named InventoryReportSettingsView, a name that differs from the view
        /// class it is cast to.
        /// </summary>
        public InventoryReportConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "InventoryReportSettingsView", NSBundle.MainBundle) { }

        #endregion

        #region Properties

        public new InventoryReportConnectionSettingsView View
        {
            get
            {
                return (InventoryReportConnectionSettingsView)base.View;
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
                // The change notifications let the password view, bound to loginEnabled, see the
                // new value.
                this.WillChangeValue("loginEnabled");
                this.loginSectionEnabled = value;
                this.DidChangeValue("loginEnabled");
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
                this.ConnectionModel.InventoryReport.Host = host;
            }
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

            this.pvPassword.ShowOptionButton = true;
            this.pvPassword.ShowToggleButton = true;

            // The text value and secureText both bind to the same Password key, one on the
            // InventoryReport model directly and one through a key path from ConnectionModel;
            // secret follows loginEnabled.
            this.pvPassword.TextField.Bind("value", this.ConnectionModel.InventoryReport, "Password", ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind("secret", this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind("secureText", this.ConnectionModel, "InventoryReport.Password", ObjectHelper.NSDictionaryEmpty);

            // Observe credential source mode
            this.ConnectionModel.AddObserver(this, "InventoryReport.CredentialSourceMode", NSKeyValueObservingOptions.New, IntPtr.Zero);

            // The observer reports only new values, not an initial one, so the starting state is
            // computed here; login is on only for a present Inline mode value.
            this.LoginSectionEnabled = this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (long)PSCredentialSourceMode.Inline;
        }
        
        protected override void Dispose(bool disposing)
        {
            // Removes the observer registered in AwakeFromNib so the model stops calling back into
            // this controller.
            this.ConnectionModel.RemoveObserver(this, "InventoryReport.CredentialSourceMode", IntPtr.Zero);

            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            if (ofObject == this.ConnectionModel)
            {
                if (keyPath == "InventoryReport.CredentialSourceMode")
                {
                    // A missing or non-EnumValueModel new value disables the login section.
                    var newEnumValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                    this.LoginSectionEnabled = newEnumValue != null && newEnumValue.Value == (long)PSCredentialSourceMode.Inline;
                    return;
                }
            }

            // Notifications for other objects or key paths go to the base implementation.
            base.ObserveValue(keyPath, ofObject, change, context);
        }

        #endregion
    }
}
