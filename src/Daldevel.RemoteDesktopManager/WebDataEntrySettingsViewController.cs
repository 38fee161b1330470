/*
 * Edits the web-login settings of a data entry in a macOS view controller loaded from a XIB,
 * reading and writing values on the ConnectionModel it inherits. AwakeFromNib copies the
 * credential-repository flag into a key-value-observable property and binds the password controls
 * to that flag, to the "isUsingSSO" key and to the model. Button actions open modal sheets for
 * advanced autofill fields, equivalent URLs, OTP settings and template selection. Each sheet
 * copies model values in and writes them back only when it returns OK. OnBeforeOKClick then clears
 * whichever web fields do not apply before the dialog is accepted.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register("WebDataEntrySettingsViewController")]
    [EditorForTypeDescriptorAttribute(typeof(DataEntryWebConnectionTypeDescriptor))]
    public partial class WebDataEntrySettingsViewController : BaseDataEntrySettingsViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public WebDataEntrySettingsViewController(nint handle) : base(handle)
        {
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public WebDataEntrySettingsViewController(NSCoder coder) : base(coder)
        {
        }
        // Call to load from the XIB/NIB file
        public WebDataEntrySettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "WebDataEntrySettingsViewController", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Outlet connected from the XIB and released in ReleaseDesignerOutlets.
        /// </summary>
        [Outlet]
        PasswordQualityView passwordQualityView { get; set; }

        [Outlet]
        private RDMPasswordView passwordView { get; set; }

        /// <summary>
        /// Exported under the key "useCredentialRepository" so the Cocoa bindings in AwakeFromNib
        /// can observe it. The setter sends WillChangeValue/DidChangeValue around the assignment so
        /// that bound controls refresh; assigning the backing field directly would leave them
        /// stale.
        /// </summary>
        [Export("useCredentialRepository")]
        public bool UseCredentialRepository
        {
            get { return _useCredentialRepository; }
            set
            {
                WillChangeValue("useCredentialRepository");
                _useCredentialRepository = value;
                DidChangeValue("useCredentialRepository");
            }
        }
        /// <summary>
        /// Backing field; writes that skip the property setter send no change notification.
        /// </summary>
        bool _useCredentialRepository;
        
        /// <summary>
        /// Hides the base View with a typed cast, which throws InvalidCastException if the loaded
        /// view is not a WebDataEntrySettingsView.
        /// </summary>
        public new WebDataEntrySettingsView View => (WebDataEntrySettingsView) base.View;

        #endregion

        #region Override Methods

        public override void AwakeFromNib()
        {
            // Base setup runs first, and everything below depends on ConnectionModel and the
            // outlets.
            base.AwakeFromNib();

            // Seeds the observable flag from the stored entry before the bindings below are
            // created, so they read the saved value when they attach.
            UseCredentialRepository = ConnectionModel.DataEntry.UseCredentialRepository;

            passwordView.ShowOptionButton = true;
            passwordView.ShowToggleButton = true;

            // Hides the password text field while "isUsingSSO" is true, passing the
            // continuous-update option with the value 1.
            passwordView.TextField.Bind(new NSString("hidden"), this, "isUsingSSO", NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            // The text field is enabled only while UseCredentialRepository is true.
            passwordView.TextField.Bind(new NSString("enabled"), this, "useCredentialRepository", ObjectHelper.NSDictionaryEmpty);
            passwordQualityView.Bind(new NSString("hidden"), this, "isUsingSSO", ObjectHelper.NSDictionaryEmpty);

            // The negate-boolean transformer inverts the flag: with UseCredentialRepository true
            // the option button is hidden, and with it false the button is shown.
            passwordView.Bind(new NSString("showOptionButton"), this, "useCredentialRepository", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
            // The option count comes straight from ConnectionModel, not from this controller.
            passwordView.Bind(new NSString("passwordAvailableOptionsCount"), ConnectionModel, "passwordAvailableOptionsCount", ObjectHelper.NSDictionaryEmpty);
        }

        public override bool OnBeforeOKClick()
        {
            // When ConnectionTypeInfos has no item of type WebSSO, the web fields are reset to
            // empty strings, the browser extension is set to true, and the method returns true
            // without calling the base check.
            if (ConnectionModel.Connection.DataEntry.ConnectionTypeInfos.FirstOrDefault(c => c.DataEntryConnectionType == DataEntryConnectionType.WebSSO) == null)
            {
                ConnectionModel.DataEntry.WebUserName = string.Empty;
                ConnectionModel.DataEntry.WebDomain = string.Empty;
                ConnectionModel.DataEntry.WebPassword = string.Empty;
                ConnectionModel.DataEntry.WebEnableWebBrowserExtension = true;
                ConnectionModel.DataEntry.CredentialConnectionID = string.Empty;

                ConnectionModel.DataEntry.WebPasswordHtmlElementName = string.Empty;
                ConnectionModel.DataEntry.WebUsernameHtmlElementName = string.Empty;
                ConnectionModel.DataEntry.WebSubmitHtmlElementName = string.Empty;

                return true;
            }

            // Otherwise only one credential source is kept. Manual entry clears the credential ID,
            // and repository use clears user name, domain and password. These are set to null
            // here, unlike the empty strings above.
            if (!UseCredentialRepository)
            {
                ConnectionModel.DataEntry.CredentialConnectionID = null;
            }
            else
            {
                ConnectionModel.DataEntry.WebUserName = null;
                ConnectionModel.DataEntry.WebDomain = null;
                ConnectionModel.DataEntry.WebPassword = null;
            }

            // The base implementation gives the final accept or reject result.
            return base.OnBeforeOKClick();
        }

        #endregion

        #region action

        /// <summary>
        /// The current custom autofill items are passed to the sheet's constructor and replaced by
        /// its CustomControlItems only on OK. Cancelling leaves every field of the model untouched.
        /// </summary>
        [Action("butAdvancedSettingsClick:")]
        private void onButttonSettingsClick(NSObject sender)
        {
            AdvancedSettingsViewController advanced = new AdvancedSettingsViewController(ConnectionModel.DataEntry.DataEntryConnection.CustomAutoFillHtmlItems)
            {
                WebBrowser = ConnectionModel.DataEntry.DataEntryConnection.WebBrowserApplication,
                FormID = ConnectionModel.DataEntry.WebFormIdHtmlElementName,
                UserName = ConnectionModel.DataEntry.WebUsernameHtmlElementName,
                Domain = ConnectionModel.DataEntry.WebDomainHtmlElementName,
                Password = ConnectionModel.DataEntry.WebPasswordHtmlElementName,
                OneTimePassword = ConnectionModel.DataEntry.WebOTPHtmlElementName,
                Submit = ConnectionModel.DataEntry.WebSubmitHtmlElementName
            };

            if (DialogHelper.RunSheetForController(advanced) == System.Windows.Forms.DialogResult.OK)
            {
                ConnectionModel.DataEntry.DataEntryConnection.WebBrowserApplication = advanced.WebBrowser;
                ConnectionModel.DataEntry.WebFormIdHtmlElementName = advanced.FormID;
                ConnectionModel.DataEntry.WebUsernameHtmlElementName = advanced.UserName;
                ConnectionModel.DataEntry.WebDomainHtmlElementName = advanced.Domain;
                ConnectionModel.DataEntry.WebPasswordHtmlElementName = advanced.Password;
                ConnectionModel.DataEntry.WebOTPHtmlElementName = advanced.OneTimePassword;
                ConnectionModel.DataEntry.WebSubmitHtmlElementName = advanced.Submit;

                ConnectionModel.DataEntry.DataEntryConnection.CustomAutoFillHtmlItems = advanced.CustomControlItems;
            }
        }

        [Action("butEquivalentUrlsClick:")]
        private void buttonEquivalentUrlsClick(NSObject sender)
        {
            // The sheet receives the stored comma-separated URL text.
            EquivalentUrlsViewController equivalentUrls = new EquivalentUrlsViewController(ConnectionModel.DataEntry.Urls);

            if (DialogHelper.RunSheetForController(equivalentUrls) == System.Windows.Forms.DialogResult.OK)
            {
                // Turns line breaks into comma separators, so "a.com\nb.com" is stored as "a.com,
                // b.com". Environment.NewLine is replaced first, then any bare "\n" that remains.
                ConnectionModel.DataEntry.Urls = equivalentUrls.Urls.Replace(Environment.NewLine, ", ").Replace("\n", ", ");
            }
        }

        [Action("butNavigateClick:")]
        private void onNavigateClick(NSObject sender)
        {
            // Opens whatever Url is currently in the model, without checking it first.
            Kernel.WebBrowserService.OpenBrowser(ConnectionModel.DataEntry.Url);
        }

        [Action("butOTPSettings:")]
        private void onOTPSettingsClick(NSObject sender)
        {
            OTPSettingsViewController otpSettings = new OTPSettingsViewController();
            otpSettings.OTPKey = ConnectionModel.DataEntry.WebOTPKey;
            otpSettings.OTPTimeStep = ConnectionModel.DataEntry.WebOTPTimeStep;
            otpSettings.OTPCodeSize = ConnectionModel.DataEntry.DataEntryConnection.WebOTPCodeSize;
            otpSettings.OTPHashAlgorithm = ConnectionModel.DataEntry.DataEntryConnection.WebOTPHashAlgorithm;
            // Credential selection is turned off in this OTP sheet.
            otpSettings.AllowSelectCredential = false;

            // OTP key, time step, code size and hash algorithm are written back together, and only
            // on OK.
            if (DialogHelper.RunSheetForController(otpSettings) == System.Windows.Forms.DialogResult.OK)
            {
                ConnectionModel.DataEntry.WebOTPKey = otpSettings.OTPKey;
                ConnectionModel.DataEntry.WebOTPTimeStep = otpSettings.OTPTimeStep;
                ConnectionModel.DataEntry.DataEntryConnection.WebOTPCodeSize = otpSettings.OTPCodeSize;
                ConnectionModel.DataEntry.DataEntryConnection.WebOTPHashAlgorithm = otpSettings.OTPHashAlgorithm;
            }
        }

        [Action("butTemplateClick:")]
        private void onTemplateClick(NSObject sender)
        {
            // The picker's view model loads data-entry templates only.
            AddConnectionViewController addConnections = new AddConnectionViewController(GetAddConnectionViewModel());
            var result = DialogHelper.RunSheetForController(addConnections);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // If the user confirms without choosing a template, nothing changes.
                if (addConnections.CurrentDataEntryTemplates.Length == 0)
                {
                    return;
                }

                // Only the first selected template is applied.
                var template = addConnections.CurrentDataEntryTemplates[0];

                // Takes the template's first URL, but keeps the current Url when the template has
                // no URLs or a null list. Image and Name are always overwritten.
                ConnectionModel.DataEntry.Url = template.Urls?.FirstOrDefault() ?? ConnectionModel.DataEntry.Url;
                ConnectionModel.Image = template.Image.ToNSImage();
                ConnectionModel.Name = template.Name;
            }
        }

        #endregion

        /// <summary>
        /// Turns off every category except data-entry templates and hides the general section, so
        /// the picker lists templates only.
        /// </summary>
        ConnectionItemListViewModel GetAddConnectionViewModel()
        {
            return new ConnectionItemListViewModel()
            {
                CanLoadGroupTypes = false,
                CanLoadCredentialTypes = false,
                CanLoadImportTypes = false,
                CanLoadSessionScriptToolTypes = false,
                CanLoadSessionTypes = false,
                CanLoadSyncTypes = false,
                CanLoadTemplates = false,
                CanLoadDataEntryTypes = false,
                CanLoadDataEntryTemplates = true,
                CanLoadContactTypes = false,
                CanLoadDocumentTypes = false,
                CanLoadVPNTypes = false,
                CanShowGeneral = false
            };
        }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks make a second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (passwordQualityView != null)
            {
                passwordQualityView.Dispose();
                passwordQualityView = null;
            }

            if (passwordView != null)
            {
                passwordView.Dispose();
                passwordView = null;
            }
        }
    }
}
