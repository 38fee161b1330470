/*
 * Shows a QR code for setting up a time-based one-time-password authenticator and checks a code
 * typed back from it before the dialog may close. Initialize generates a fresh secret, keeps its
 * raw form and exposes its Base32 form as Key, and AwakeFromNib encodes the application name,
 * account name and Key into an otpauth URI rendered as the QR image. The OK button's enabled state
 * is bound to CanSave, which the ValidationCode and CanConfigureLater setters recompute.
 * OnBeforeOKClick accepts either a checked, visible configure-later box or a code that verifies
 * against the raw secret.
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
using CoreImage;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    [Register("GoogleAuthenticatorConfigurationView")]
    public class GoogleAuthenticatorConfigurationView : BaseView
    {
        public GoogleAuthenticatorConfigurationView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public GoogleAuthenticatorConfigurationView(NSCoder coder) : base(coder) { }


        private void CleanOutlets()
        {
        }
    }


    [Register("GoogleAuthenticatorConfigurationViewController")]
    public partial class GoogleAuthenticatorConfigurationViewController : BaseViewController
    {
        public GoogleAuthenticatorConfigurationViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public GoogleAuthenticatorConfigurationViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// The checkbox is created by its field initializer, so it already exists here; it stays
        /// hidden unless configuring later is allowed.
        /// </summary>
        public GoogleAuthenticatorConfigurationViewController(bool canConfigureLater = false) : base($"{nameof(GoogleAuthenticatorConfigurationViewController)}", NSBundle.MainBundle)
        {
            this.ConfigureLaterButton.Hidden = !canConfigureLater;
        }

        #region UI Outlets

        [Outlet]
        private NSImageView ivSecretCode;

        #endregion

        /// <summary>
        /// Disposes the QR image outlet and nulls it, so a repeated call does nothing.
        /// </summary>
        private void CleanOutlets()
        {
            if (this.ivSecretCode != null)
            {
                this.ivSecretCode.Dispose();
                this.ivSecretCode = null;
            }
        }

        /// <summary>
        /// Supplies the configure-later checkbox as the one extra control for the hosting dialog.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new NSControl[] { this.ConfigureLaterButton };

        #region Proerties

        public new GoogleAuthenticatorConfigurationView View => (GoogleAuthenticatorConfigurationView)base.View;

        [Export("account")]
        public string AccountName
        {
            get { return this._accountName; }
            set
            {
                this.WillChangeValue(nameof(this.AccountName));
                this._accountName = value;
                this.DidChangeValue(nameof(this.AccountName));
            }
        }


        /// <summary>
        /// Written through the exported key by the checkbox binding set up in AwakeFromNib, so the
        /// private setter still receives user changes.
        /// </summary>
        [Export("canConfigureLater")]
        public bool CanConfigureLater
        {
            get { return this._canConfigureLater; }
            private set
            {
                this.WillChangeValue(nameof(this.CanConfigureLater));
                this._canConfigureLater = value;
                // OK is enabled when configuring later is chosen or a code has been entered; an
                // empty or null code alone keeps it disabled.
                this.CanSave = this._canConfigureLater || !string.IsNullOrEmpty(this.ValidationCode);
                this.DidChangeValue(nameof(this.CanConfigureLater));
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

        [Export("key")]
        private string Key
        {
            get { return this._key; }
            set
            {
                this.WillChangeValue("key");
                this._key = value;
                this.DidChangeValue("key");
            }
        }

        /// <summary>
        /// The secret in its unencoded form, used for verification; Key holds the Base32 form that
        /// goes into the QR code.
        /// </summary>
        public string RawKey => this._rawKey;
        [Export("secretCodeImage")]
        private NSImage SecretCodeImage
        {
            get { return this._image; }
            set
            {
                this.WillChangeValue("secretCodeImage");
                this._image = value;
                this.DidChangeValue("secretCodeImage");
            }
        }

        [Export("validationCode")]
        public string ValidationCode
        {
            get { return this._validationCode; }
            private set
            {
                this.WillChangeValue(nameof(this.ValidationCode));
                this._validationCode = value;
                // Same rule as in CanConfigureLater, so whichever value changes last, CanSave
                // stays consistent with both.
                this.CanSave = this.CanConfigureLater || !string.IsNullOrEmpty(this.ValidationCode);
                this.DidChangeValue(nameof(this.ValidationCode));
            }
        }

        #endregion

        #region NSViewController methods

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.DialogHost.OKButton.Title = UIResources.butValidate;
            // Enables OK through the exported CanSave key, so it follows every CanSave change
            // without explicit calls.
            this.DialogHost.OKButton.Bind(new NSString(nameof(this.DialogHost.OKButton.Enabled)), this, nameof(CanSave), ObjectHelper.NSDictionaryEmpty);

            this.ConfigureLaterButton.SetButtonType(NSButtonType.Switch);
            this.ConfigureLaterButton.Title = UIResources.lblConfigureLaterByUser;
            this.ConfigureLaterButton.Bind(new NSString("value"), this, "canConfigureLater", ObjectHelper.NSDictionaryEmpty);

            // Reads Key and AccountName, which Initialize fills, so the image reflects the secret
            // generated for this controller.
            var image = GetNSImageFromQrCode(Kernel.ApplicationService.ApplicationName, this.AccountName, this.Key);
            this.SecretCodeImage = image;
        }

        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            // Configuring later is honoured only when the checkbox is visible, so a controller
            // built without that option always needs a valid code.
            if (!this.ConfigureLaterButton.Hidden && this.CanConfigureLater)
                return true;

            // Verifies against the raw secret, not the Base32 Key shown to the user.
            if (GoogleAuthenticatorManager.IsValid(this._rawKey, this.ValidationCode, 1))
                return true;

            Kernel.UIService.ShowMessage(MsgResources.UnableToValidateYourGoogleAuthenticator);

            return false;
        }
        #endregion

        #region Fields


        private bool _canConfigureLater = false;
        private bool _canSave;
        private string _accountName;
        private string _key;
        private string _rawKey;
        private string _validationCode;
        private NSImage _image;
        private readonly NSButton ConfigureLaterButton = new NSButton();
        #endregion

        protected override void Initialize()
        {
            base.Initialize();

            // A new secret is generated each time the controller initializes, so a code from an
            // earlier scan of another instance will not verify.
            this._rawKey = GoogleAuthenticatorManager.GenerateSecret();
            this.Key = GoogleAuthenticatorManager.GetBase32Secret(this._rawKey);
            this.AccountName = GoogleAuthenticatorTwoFactorDescriptor.AccountName;
        }

        /// <summary>
        /// The issuer appears both as the label prefix and as the issuer query parameter, with
        /// every part URL-encoded; the account is scrubbed before encoding.
        /// </summary>
        private static NSImage GetNSImageFromQrCode(string issuer, string account, string secretKey)
        {
            account = GoogleAuthenticatorManager.ScrubAccountName(account);
            string toEncode = string.Format("otpauth://totp/{0}:{1}?secret={2}&issuer={0}", issuer.EncodeURL(), account.EncodeURL(), secretKey.EncodeURL());
            var filter = new CIQRCodeGenerator
            {
                Message = NSData.FromString(toEncode),
                CorrectionLevel = "M"
            };

            var outputImage = filter.OutputImage;
            // Integer division picks a whole-number scale toward 200 points: a 33-pixel code gives
            // 200 / 33 = 6, so the image is 198 points wide.
            var scaleX = 200 / (int)outputImage.Extent.Width;
            var scaleY = 200 / (int)outputImage.Extent.Height;

            var transform = CGAffineTransform.MakeScale(scaleX, scaleY);
            var sized = outputImage.ImageByApplyingTransform(transform);
            var rep = NSCIImageRep.FromCIImage(sized);
            // The NSImage takes the representation's size, so its dimensions are those of the
            // scaled CIImage.
            var nsImage = new NSImage(rep.Size);
            nsImage.AddRepresentation(rep);

            return nsImage;
        }
    }

}
