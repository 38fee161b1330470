/*
 * Prompts for a share passphrase using a header and a password field, and exposes the typed text
 * through the key-value-observable Passphrase property. AwakeFromNib hides the field's option
 * button and shows its toggle button. It then binds the text field's "value" to the controller's
 * "passphrase" key. After that, what the user types flows into Passphrase, and values assigned
 * through the setter flow back to the field. Passphrase starts as an empty string until either
 * side changes it.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("PromptSharePasswordViewController")]
    public partial class PromptSharePasswordViewController : BaseViewController
    {
        private HeaderView hvHeader;
        private RDMPasswordView pvPassphrase;

        [Outlet("hvHeader")]
        private HeaderView HeaderView
        {
            get { return this.hvHeader; }
            set { this.hvHeader = value; }
        }

        [Outlet("pvPassphrase")]
        private RDMPasswordView PassphraseView
        {
            get { return this.pvPassphrase; }
            set { this.pvPassphrase = value; }
        }

        /// <summary>
        /// Releases the passphrase view before the header and nulls each field, so repeated calls
        /// are harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (this.pvPassphrase != null)
            {
                this.pvPassphrase.Dispose();
                this.pvPassphrase = null;
            }

            if (this.hvHeader != null)
            {
                this.hvHeader.Dispose();
                this.hvHeader = null;
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so reading it before any input gives "".
        /// </summary>
        private string _passphrase = string.Empty;

        [Export("passphrase")]
        public string Passphrase
        {
            get { return _passphrase; }
            // WillChangeValue and DidChangeValue bracket the assignment so observers, including
            // the text-field binding, see the new value. Writing _passphrase directly would skip
            // these notifications and leave the field stale.
            set
            {
                WillChangeValue("passphrase");
                _passphrase = value;
                DidChangeValue("passphrase");
            }
        }

        public new PromptSharePasswordView View => (PromptSharePasswordView) base.View;

        public PromptSharePasswordViewController(IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public PromptSharePasswordViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the PromptSharePasswordView layout from the main bundle.
        /// </summary>
        public PromptSharePasswordViewController () : base ("PromptSharePasswordView", NSBundle.MainBundle)
        {
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            this.PassphraseView.ShowOptionButton = false;
            this.PassphraseView.ShowToggleButton = true;

            // The key "passphrase" must match the Export name on Passphrase, or the binding will
            // not reach the property.
            this.PassphraseView.TextField.Bind("value", this, "passphrase", ObjectHelper.NSDictionaryEmpty);

            this.HeaderView.Image = ImageResources.RibbonSecurityProviderLarge;
            this.HeaderView.Title = UIResources.FrmPromptForSharePassword_WizardTitle;
        }
    }
}
