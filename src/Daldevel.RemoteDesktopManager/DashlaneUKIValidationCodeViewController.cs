/*
 * Controller for a dialog step that holds a validation code as a key-value observable property and
 * ties the host dialog's OK button to it. Once the nib is loaded, AwakeFromNib binds the button's
 * enabled state to the validationCode key through a value transformer, then fills the header image
 * and title from resources. The setter's change notifications are what keep that binding up to
 * date.
 */
using System;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashlaneUKIValidationCodeViewController")]
    public class DashlaneUKIValidationCodeViewController : BaseViewController
    {
        #region Constructors

        public DashlaneUKIValidationCodeViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DashlaneUKIValidationCodeViewController(NSCoder coder) : base(coder)
        {
        }

        #endregion

        #region Constructors

        public DashlaneUKIValidationCodeViewController() : base("DashlaneUKIValidationCodeView", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Hides the base View; the cast throws if the loaded view is of another type.
        /// </summary>
        public DashlaneUKIValidationCodeView View => (DashlaneUKIValidationCodeView) base.View;

        #endregion

        #region Controls

        #region Outlets

        [Outlet]
        private HeaderView hvHeaderView { get; set; }

        #endregion

        #endregion

        #region Fields

        private string validationCode;

        #endregion

        #region Properties

        [Export("validationCode")]
        public string ValidationCode
        {
            get { return validationCode; }
            private set
            {
                // Without this pair, observers of validationCode, such as the OK button binding,
                // would not see the new value.
                WillChangeValue("validationCode");
                validationCode = value;
                DidChangeValue("validationCode");
            }
        }

        #endregion

        #region Methods

        #region Public

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // With no dialog host there is no OK button to bind, so the binding is skipped and
            // only the header is set.
            if (this.DialogHost != null)
            {
                this.DialogHost.OKButton.Bind("isEnabled", this, "validationCode", NSDictionary.FromObjectAndKey(new IsNotNullNorEmptyTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            }
            
            this.hvHeaderView.Image = ImageResources.CredentialDashlaneLarge;
            this.hvHeaderView.Title = UIResources.FrmDashlaneUKIValidationCode_WizardTitle;
        }

        #endregion

        #endregion
    }
}
