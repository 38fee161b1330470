/*
 * Lets the user enter a YubiKey value and checks it before the dialog may close, unless
 * configuring later is allowed and chosen. The Yubikey and CanConfigureLater setters both
 * recompute CanSave, which AwakeFromNib binds to the OK button's enabled state, so OK is available
 * once a value is entered or the configure-later box is checked. OnBeforeOKClick then calls the
 * base check, accepts the visible and checked configure-later box, or validates the entered key
 * and shows an error message when it fails.
 */
using Daldevel.RemoteDesktopManager.Business;
using Client;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using System;
using System.Collections.Generic;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("YubikeyConfigurationView")]
    public class YubikeyConfigurationView : BaseView
    {
        public YubikeyConfigurationView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public YubikeyConfigurationView(NSCoder coder) : base(coder) { }
    }


    [Register("YubikeyConfigurationViewController")]
    public class YubikeyConfigurationViewController : BaseViewController
    {
        public YubikeyConfigurationViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public YubikeyConfigurationViewController(NSCoder coder) : base(coder) { }

        public YubikeyConfigurationViewController(bool canConfigureLater = false) : base($"{nameof(YubikeyConfigurationViewController)}", NSBundle.MainBundle)
        {
            // The checkbox exists already, being created by its field initializer, and stays
            // hidden unless configuring later is permitted.
            this.ConfigureLaterButton.Hidden = !canConfigureLater;
        }

        public override IEnumerable<NSControl> AdditionalDialogControls => new NSControl[] { this.ConfigureLaterButton };

        #region Proerties

        public new YubikeyConfigurationView View => (YubikeyConfigurationView)base.View;

        [Export("canConfigureLater")]
        public bool CanConfigureLater
        {
            get { return this._canConfigureLater; }
            private set
            {
                this.WillChangeValue(nameof(this.CanConfigureLater));
                this._canConfigureLater = value;
                // OK is enabled when configuring later is chosen or a non-empty key has been
                // entered.
                this.CanSave = this._canConfigureLater || !string.IsNullOrEmpty(this.Yubikey);
                this.DidChangeValue(nameof(this.CanConfigureLater));
            }
        }


        [Export("yubikey")]
        public string Yubikey
        {
            get { return this._yubikey; }
            set
            {
                this.WillChangeValue(nameof(this.Yubikey));
                this._yubikey = value;
                // Repeats the CanConfigureLater rule so CanSave stays correct whichever of the two
                // values changes last.
                this.CanSave = this.CanConfigureLater || !string.IsNullOrEmpty(this.Yubikey);
                this.DidChangeValue(nameof(this.Yubikey));
            }
        }

        [Export(nameof(CanSave))]
        private bool CanSave
        {
            get { return this._canSave; }
            set
            {
                this.WillChangeValue(nameof(this.CanSave));
                this._canSave = value;
                this.DidChangeValue(nameof(this.CanSave));
            }
        }

        #endregion

        #region NSViewController methods


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.DialogHost.OKButton.Title = UIResources.butSave;
            // The OK button's enabled state follows CanSave through the exported key, with no
            // further calls needed.
            this.DialogHost.OKButton.Bind(nameof(this.DialogHost.OKButton.Enabled).ToNSString(), this, nameof(CanSave), ObjectHelper.NSDictionaryEmpty);

            this.ConfigureLaterButton.SetButtonType(NSButtonType.Switch);
            this.ConfigureLaterButton.Title = UIResources.lblConfigureLaterByUser;
            // The checkbox writes its state back through the exported canConfigureLater key,
            // reaching the private setter.
            this.ConfigureLaterButton.Bind("value".ToNSString(), this, "canConfigureLater", ObjectHelper.NSDictionaryEmpty);
        }

        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            // A hidden checkbox is ignored even if CanConfigureLater is true, so without the
            // option a valid key is always required.
            if (!this.ConfigureLaterButton.Hidden && this.CanConfigureLater)
                return true;

            // An empty or null key is rejected before validation is attempted.
            if (!string.IsNullOrEmpty(this.Yubikey) && YubikeyManager.ValidateKey(this.Yubikey))
                return true;

            Kernel.UIService.ShowMessage(MsgResources.UnableToValidateYourYubikey);

            return false;
        }

        #endregion

        #region Fields

        private bool _canConfigureLater = false;
        private bool _canSave;
        private string _yubikey;
        private readonly NSButton ConfigureLaterButton = new NSButton();

        #endregion
    }
}
