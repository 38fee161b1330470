/*
 * Provides the nib view and the settings controller for an IDrac web connection. The controller
 * exposes a KVO-compliant LoginEnabled flag, which is true only when the credential source mode is
 * Connection. It recomputes that flag whenever the mode changes. It binds a password control to
 * the IDrac model and to that flag. It observes an IDrac key path and forces AutoSubmit off
 * whenever AutoFillLogin is off. Observers are added in AwakeFromNib and removed in Dispose with
 * the same key paths, and ObserveValue passes any other notification to the base.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Core;
using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Managers;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Registered under this name so the nib can instantiate it; it adds no behaviour to BaseView.
    /// </summary>
    [Register("IDracWebConnectionSettingsView")]
    public class IDracWebConnectionSettingsView : BaseView
    {
        public IDracWebConnectionSettingsView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public IDracWebConnectionSettingsView(NSCoder coder) : base(coder)
        {
        }

        #region Memory Management
        /// <summary>
        /// The view has no outlets, so there is nothing to release.
        /// </summary>
        void DisposeOutlet()
        {

        }
        #endregion

    }

    
    [Register("IDracWebConnectionSettingsViewController")]
    [EditorForTypeDescriptor(typeof(IDracConnectionTypeDescriptor))]
    public class IDracWebConnectionSettingsViewController : BaseSettingsViewController
    {
        #region IBOutlet
        #pragma warning disable 0649
        [Outlet]
        private RDMPasswordView pvPassword { get; set; }
        #pragma warning restore 0649
        #endregion

        #region Constructors

        public IDracWebConnectionSettingsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public IDracWebConnectionSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named by a string-table entry from the main bundle for the given
        /// connection type descriptor.
        /// </summary>
        public IDracWebConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, RecoveredStringTable.Get(65486), NSBundle.MainBundle)
        {
        }

        #endregion

        #region Memory Management
        void DisposeOutlet()
        {
            if (this.pvPassword != null)
            {
                this.pvPassword.Dispose();
                this.pvPassword = null;
            }
        }
        #endregion

        /// <summary>
        /// Starts true and is recomputed from the credential source mode in AwakeFromNib.
        /// </summary>
        private Boolean _loginEnabled = true;

        [Export("loginEnabled")]
        public bool LoginEnabled
        {
            get
            {
                return this._loginEnabled;
            }
            set
            {
                // Wraps the assignment in KVO notifications under the same key that pvPassword is
                // bound to below.
                this.WillChangeValue(RecoveredStringTable.Get(2873));
                this._loginEnabled = value;
                this.DidChangeValue(RecoveredStringTable.Get(2873));
            }
        }

        public new IDracWebConnectionSettingsView View
        {
            get
            {
                return (IDracWebConnectionSettingsView)base.View;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();


            // True only if a mode value exists and equals CredentialSourceMode.Connection; a null
            // mode or any other mode gives false.
            this.LoginEnabled = this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Connection;

            // The New option puts the new value in the change dictionary that ObserveValue reads;
            // both registrations must be matched by the removals in Dispose.
            this.ConnectionModel.AddObserver(this, RecoveredStringTable.Get(2898).ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.ConnectionModel.IDrac.AddObserver(this, RecoveredStringTable.Get(49275), NSKeyValueObservingOptions.New, IntPtr.Zero);

            this.pvPassword.Bind(new NSString(RecoveredStringTable.Get(2967)), this.ConnectionModel, RecoveredStringTable.Get(3146), ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(new NSString(RecoveredStringTable.Get(3171)), this, RecoveredStringTable.Get(2873), ObjectHelper.NSDictionaryEmpty);
            // IsEditable is read once here; it is assigned, not bound, so later changes do not
            // update the option button.
            this.pvPassword.ShowOptionButton = IsEditable;
            this.pvPassword.ShowToggleButton = true;

            // The text field edits an IDrac model property directly, while its second binding
            // follows a property on this controller.
            this.pvPassword.TextField.Bind(new NSString(RecoveredStringTable.Get(2939)), this.ConnectionModel.IDrac, RecoveredStringTable.Get(2950), ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.TextField.Bind(new NSString(RecoveredStringTable.Get(6016)), this, RecoveredStringTable.Get(3412), ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(new NSString(RecoveredStringTable.Get(2982)), this.ConnectionModel, RecoveredStringTable.Get(2982), ObjectHelper.NSDictionaryEmpty);
        }

        protected override void Dispose(bool disposing)
        {
            // Removes both observers before base disposal, whatever the value of disposing, using
            // the same objects and key paths as in AwakeFromNib.
            this.ConnectionModel.RemoveObserver(this, RecoveredStringTable.Get(2898), IntPtr.Zero);
            this.ConnectionModel.IDrac.RemoveObserver(this, RecoveredStringTable.Get(49275), IntPtr.Zero);


            base.Dispose(disposing);
        }

        public override void ObserveValue(Foundation.NSString keyPath, Foundation.NSObject control, Foundation.NSDictionary change, IntPtr context)
        {
            // Reference comparison identifies which observed object sent the notification.
            if (control == this.ConnectionModel)
            {
                if (keyPath == RecoveredStringTable.Get(2898))
                {
                    // A new value that is null or not an EnumValueModel makes LoginEnabled false.
                    var newValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                    this.LoginEnabled = newValue != null && newValue.Value == (int)CredentialSourceMode.Connection;
                    return;
                }
            }

            if (control == this.ConnectionModel.IDrac)
            {
                if (keyPath == RecoveredStringTable.Get(49275))
                {
                    // Switching AutoFillLogin off also clears AutoSubmit; switching it on leaves
                    // AutoSubmit unchanged.
                    if (!this.ConnectionModel.IDrac.AutoFillLogin)
                    {
                        this.ConnectionModel.IDrac.AutoSubmit = false;
                    }
                    return;
                }
            }

            // Notifications from any other object or key path go to the base implementation.
            base.ObserveValue(keyPath, control, change, context);
        }
    }
}
