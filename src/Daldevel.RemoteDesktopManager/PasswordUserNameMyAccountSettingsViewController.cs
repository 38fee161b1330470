/*
 * Backs a macOS dialog that collects a user name and password under a header showing an image and
 * a title. The constructor stores the inputs, and AwakeFromNib fills the header and sets up a
 * Clear button once the nib outlets exist. The password text field is bound to the exported
 * "password" key, so typing and code both keep the text field and the Password property in step.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Core.Graphics;
using Foundation;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MyAccountSettingsViewController")]
    public class PasswordUserNameMyAccountSettingsViewController : BasePasswordViewController
    {
        private readonly Image _image;
        private string _password;
        private readonly string _dialogTitle;
        private string _username;

        private readonly NSButton _buttonClear = new NSButton();

        public PasswordUserNameMyAccountSettingsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public PasswordUserNameMyAccountSettingsViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Null arguments become empty strings, so the properties never start out null.
        /// </summary>
        public PasswordUserNameMyAccountSettingsViewController(Image image, string title, string password, string username) : base("PasswordUserNameMyAccountSettingsViewController")
        {
            _image = image;
            _dialogTitle = title ?? string.Empty;
            _password = password ?? string.Empty;
            _username = username ?? string.Empty;
        }

        /// <summary>
        /// Builds a new array holding the single Clear button on each read.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new[] { _buttonClear };

        [Export("password")]
        public string Password
        {
            get => _password;
            // WillChangeValue and DidChangeValue raise key-value observing notices for "password",
            // so the bound text field shows values set from code.
            set
            {
                this.WillChangeValue("password");
                _password = value;
                this.DidChangeValue("password");
            }
        }

        [Export("username")]
        public string Username
        {
            get => _username;
            // Raises the same notices for the "username" key, for any observer of it.
            set
            {
                this.WillChangeValue("username");
                _username = value;
                this.DidChangeValue("username");
            }
        }

        public new PasswordUserNameMyAccountSettingsView View => (PasswordUserNameMyAccountSettingsView)base.View;

        [Outlet]
        Client.HeaderView hvHeader { get; set; }

        [Outlet]
        Client.Controls.RDMPasswordView pvPassword { get; set; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // A whitespace-only title falls back to the default wizard title, as a null image
            // falls back to the stock image.
            hvHeader.Image = _image ?? ImageResources.RibbonCredentialsLarge;
            hvHeader.Title = string.IsNullOrWhiteSpace(_dialogTitle) ? UIResources.FrmLoginPassword_WizardTitle : _dialogTitle;

            _buttonClear.Title = UIResources.butClear;
            _buttonClear.BezelStyle = NSBezelStyle.Rounded;
            _buttonClear.Bordered = true;
            _buttonClear.Font = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
            _buttonClear.SetButtonType(NSButtonType.MomentaryPushIn);
            // Going through the properties rather than the fields fires the notices that clear the
            // bound password field.
            _buttonClear.Activated += (sender, e) =>
            {
                Username = string.Empty;
                Password = string.Empty;
            };

            // ContinuouslyUpdatesValue pushes each keystroke into Password, not only when editing
            // ends.
            pvPassword.TextField.Bind("value2", this, "password", new NSObjectExtensions.BindingOptions { ContinuouslyUpdatesValue = true });
        }

        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and set to null only when present, so a second call does
            // nothing.
            if (hvHeader != null)
            {
                hvHeader.Dispose();
                hvHeader = null;
            }

            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }
        }
    }
}
