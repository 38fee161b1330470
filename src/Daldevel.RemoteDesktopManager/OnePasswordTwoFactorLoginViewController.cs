/*
 * Drives a two-factor login view made of a header, an authenticator code and a remember-me
 * checkbox. The code is exposed for bindings as Authentificator. The checkbox is built in code and
 * placed among the dialog's extra controls. AwakeFromNib styles the header, configures the
 * checkbox, wires its clicks to the RememberMe flag and starts that flag at false.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register(nameof(OnePasswordTwoFactorLoginView))]
    public class OnePasswordTwoFactorLoginView : BaseView
    {
        public OnePasswordTwoFactorLoginView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public OnePasswordTwoFactorLoginView(NSCoder coder) : base(coder)
        {
        }
    }

    [Register(nameof(OnePasswordTwoFactorLoginViewController))]
    public class OnePasswordTwoFactorLoginViewController : BaseViewController
    {
        /// <summary>
        /// Created with the controller and handed to the dialog through AdditionalDialogControls
        /// rather than loaded from the nib.
        /// </summary>
        readonly NSButton ChkRememberMe = new NSButton();

        /// <summary>
        /// Starts empty, not null, so readers of Authentificator get a string before anything is
        /// entered.
        /// </summary>
        string authentificator = string.Empty;

        bool rememberMe;

        public override IEnumerable<NSControl> AdditionalDialogControls
        {
            get
            {
                return new NSControl[] { ChkRememberMe };
            }
        }

        [Export("authentificator")]
        public string Authentificator
        {
            get { return this.authentificator; }
            set
            {
                WillChangeValue("authentificator");
                this.authentificator = value;
                DidChangeValue("authentificator");
            }
        }

        /// <summary>
        /// Plain property that raises no change notifications; in this class it is set only by the
        /// checkbox handler and AwakeFromNib, never from the button's state.
        /// </summary>
        public bool RememberMe
        {
            get
            {
                return this.rememberMe;
            }
            set
            {
                this.rememberMe = value;
            }
        }

        [Outlet]
        HeaderView hvTwoHeader { get; set; }

        public OnePasswordTwoFactorLoginViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public OnePasswordTwoFactorLoginViewController(NSCoder coder) : base(coder)
        {
        }

        public OnePasswordTwoFactorLoginViewController() : base(nameof(OnePasswordTwoFactorLoginViewController), NSBundle.MainBundle)
        {

        }

        public OnePasswordTwoFactorLoginView View
        {
            get
            {
                return (OnePasswordTwoFactorLoginView)base.View;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            hvTwoHeader.Image = ImageResources.CredentialOnePasswordLarge;
            hvTwoHeader.Title = UIResources.gbOnePasswordTwoFactor;
            ChkRememberMe.Title = UIResources.lblRememberMe;

            ChkRememberMe.BezelStyle = NSBezelStyle.Rounded;
            ChkRememberMe.Bordered = true;
            ChkRememberMe.Font = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
            // The Switch type makes the button a checkbox.
            ChkRememberMe.SetButtonType(NSButtonType.Switch);
            // Each click flips the flag instead of reading the checkbox state, so the two agree
            // only while both start off, as a new button and the reset below provide.
            ChkRememberMe.Activated += (sender, args) =>
            {
                this.RememberMe = !this.RememberMe;
            };

            RememberMe = false;
        }

        void ReleaseDesignerOutlets()
        {
            if (hvTwoHeader != null)
            {
                hvTwoHeader.Dispose();
                hvTwoHeader = null;
            }
        }
    }
}
