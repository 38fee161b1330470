/*
 * Edits the OnePassword account credentials (user name, password and secret key) held in
 * DataSourceManager.UserSettings. AwakeFromNib loads the stored values into KVO-compliant
 * properties, binds the password and secret key fields to them and adds a Clear button that blanks
 * all three. OnBeforeOKClick requires every value to be non-empty. Only then does it write them
 * back to the user settings and save, so cancelling or failing validation leaves the stored
 * settings unchanged.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Client;
using Client.Controls;
using static System.String;

namespace Daldevel.RemoteDesktopManager
{
    [Register(nameof(OnePasswordMyAccountSettingViewController))]
    public class OnePasswordMyAccountSettingViewController : BaseViewController
    {
        /// <summary>
        /// Created once with the controller and offered to the dialog through
        /// AdditionalDialogControls; each get returns a new array holding this same button.
        /// </summary>
        readonly NSButton ClearMyPasswordHistory = new NSButton();

        string password;

        string secretKey;

        string userName;

        public override IEnumerable<NSControl> AdditionalDialogControls
        {
            get
            {
                return new NSControl[] { ClearMyPasswordHistory };
            }
        }

        public OnePasswordMyAccountSettingViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public OnePasswordMyAccountSettingViewController(NSCoder coder) : base(coder)
        {
        }

        public OnePasswordMyAccountSettingViewController() : base(nameof(OnePasswordMyAccountSettingViewController), NSBundle.MainBundle)
        {
        }

        public OnePasswordMyAccountSettingView View
        {
            get
            {
                return (OnePasswordMyAccountSettingView)base.View;
            }
        }

        /// <summary>
        /// The key passed to Will/DidChangeValue must match the Export name, because AwakeFromNib
        /// binds the password field to "password".
        /// </summary>
        [Export("password")]
        private string Password
        {
            get { return this.password; }
            set
            {
                WillChangeValue("password");
                this.password = value;
                DidChangeValue("password");
            }
        }

        [Export("secretKey")]
        private string SecretKey
        {
            get { return this.secretKey; }
            set
            {
                WillChangeValue("secretKey");
                this.secretKey = value;
                DidChangeValue("secretKey");
            }
        }

        [Export("userName")]
        private string UserName
        {
            get { return this.userName; }
            set
            {
                WillChangeValue("userName");
                this.userName = value;
                DidChangeValue("userName");
            }
        }

        [Outlet]
        HeaderView hvHeader { get; set; }

        [Outlet]
        RDMPasswordView pvPassword { get; set; }

        [Outlet]
        RDMPasswordView pvSecretKey { get; set; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Null settings become empty strings, so the properties, and the fields bound to them,
            // never start out null.
            this.UserName = DataSourceManager.UserSettings.OnePasswordUsername ?? string.Empty;

            this.Password = DataSourceManager.UserSettings.OnePasswordPassword ?? Empty;

            this.SecretKey = DataSourceManager.UserSettings.OnePasswordSecretKey ?? Empty;

            hvHeader.Image = ImageResources.DashboardOnePasswordLarge;
            hvHeader.Title = BusinessResources.CredentialResolverConnectionType_OnePassword;


            // Two-way bindings with continuous updates push each keystroke into Password and
            // SecretKey, so OnBeforeOKClick sees the current text.
            pvPassword.TextField.Bind(nameof(pvPassword.TextField.StringValue), this, "password", new NSObjectExtensions.BindingOptions { ContinuouslyUpdatesValue = true });
            pvSecretKey.TextField.Bind(nameof(pvSecretKey.TextField.StringValue), this, "secretKey", new NSObjectExtensions.BindingOptions { ContinuouslyUpdatesValue = true });

            ClearMyPasswordHistory.Title = UIResources.butClear;

            ClearMyPasswordHistory.BezelStyle = NSBezelStyle.Rounded;
            ClearMyPasswordHistory.Bordered = true;
            ClearMyPasswordHistory.Font = NSFont.SystemFontOfSize(13);
            ClearMyPasswordHistory.SetButtonType(NSButtonType.MomentaryPushIn);
            // Clearing goes through the properties rather than the fields, so change notifications
            // reach the bound text fields and blank them too; nothing is saved until OK succeeds.
            ClearMyPasswordHistory.Activated += (sender, args) =>
            {

                this.UserName = Empty;

                this.Password = Empty;

                this.SecretKey = Empty;

            };
        }

        /// <summary>
        /// Returning false keeps the dialog open. The checks run in the order user name, password,
        /// secret key, and only the first empty one is reported.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;


            if (IsNullOrEmpty(this.UserName))
            {
                DialogHelper.Warning(MsgResources.UserNameIsRequired);
                return false;
            }

            if (IsNullOrEmpty(this.Password))
            {
                DialogHelper.Warning(MsgResources.PasswordIsRequired);
                return false;
            }

            if (IsNullOrEmpty(this.SecretKey))
            {
                DialogHelper.Warning(MsgResources.SecretKeyIsRequired);
                return false;
            }
            // Reached only after all three checks pass; copying the backing fields stores the same
            // values the properties hold, then SaveUserSettings persists them.
            DataSourceManager.UserSettings.OnePasswordUsername = this.userName;
            DataSourceManager.UserSettings.OnePasswordPassword = this.password;
            DataSourceManager.UserSettings.OnePasswordSecretKey = this.secretKey;
            DataSourceManager.SaveUserSettings();

            return true;
        }

        /// <summary>
        /// Disposes each designer outlet once; the null checks and the nulling make a second call
        /// do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }

            if (pvSecretKey != null)
            {
                pvSecretKey.Dispose();
                pvSecretKey = null;
            }

            if (hvHeader != null)
            {
                hvHeader.Dispose();
                hvHeader = null;
            }
        }
    }
}
