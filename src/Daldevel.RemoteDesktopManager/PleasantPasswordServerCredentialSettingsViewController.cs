/*
 * Edits, on macOS, the settings of a credential fetched from a password server. AwakeFromNib binds
 * the password view to the model and starts observing four keys on the connection's credentials,
 * and Dispose stops observing them. While a "use my account settings" flag is set, the controller
 * copies the user's own URL, port, user name or password into the connection. OnBeforeOKClick
 * clears those copied values again, so only the flags are saved. ValidateControl checks the fields
 * before the browse, refresh, validate and OK actions do any work.
 */
using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PleasantPasswordServerCredentialSettingsViewController")]
    [EditorForTypeDescriptor(typeof(PleasantPasswordServerCredentialResolverConnectionTypeDescriptor))]
    public partial class PleasantPasswordServerCredentialSettingsViewController : BaseSettingsViewController
    {
        /// <summary>
        /// Backing field for IsAccountValid; SetControlStates is the only code shown that sets it.
        /// </summary>
        private bool isAccountValid;

        private Client.Controls.RDMPasswordView passwordView;

        public PleasantPasswordServerCredentialSettingsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public PleasantPasswordServerCredentialSettingsViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Loads this controller's view from the nib of that name in the main bundle and hands the
        /// descriptor to the base controller.
        /// </summary>
        public PleasantPasswordServerCredentialSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "PleasantPasswordServerCredentialSettingsView", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Nib loading fills this outlet, which stores the view in passwordView.
        /// </summary>
        [Outlet]
        private Client.Controls.RDMPasswordView pvPassword
        {
            get { return this.passwordView; }
            set { this.passwordView = value; }
        }

        /// <summary>
        /// Validates with isShowSelection true, so a credential ID is not yet required; picking
        /// that ID is the purpose of this dialog. A cancelled dialog leaves the stored name and ID
        /// unchanged.
        /// </summary>
        [Action("butBrowseClick:")]
        void butBrowseClick(NSObject sender)
        {
            if (!this.ValidateControl(true))
                return;

            var dlg = Kernel.UIService.ShowSelectPleasantPasswordServerEntry(this.ConnectionModel.Connection.Credentials);

            if (!dlg.Canceled)
            {
                this.ConnectionModel.Credentials.PleasantPasswordServerCredentialName = dlg.Name;
                this.ConnectionModel.Credentials.PleasantPasswordServerCredentialID = dlg.ID;
            }
        }

        /// <summary>
        /// Checks only for a URL, unless the host settings come from the user's account. User name
        /// and password are not checked here. The reader's Uri decides the address, and a null or
        /// empty Uri returns without a message.
        /// </summary>
        [Action("butOpenWebsiteClick:")]
        void butOpenWebsiteClick(NSObject sender)
        {
            if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.PleasantPasswordServerWebUrl))
            {
                if (!this.ConnectionModel.Credentials.UseMyAccountSettingsForHost)
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.TheServerUrlIsRequired);
                    return;
                }
            }

            using (var reader = new PleasantPasswordServerReader(this.ConnectionModel.Connection.Credentials))
            {
                if (reader.Uri == null || string.IsNullOrEmpty(reader.Uri.ToString()))
                    return;

                ConnectionResult result = Kernel.WebBrowserService.OpenBrowser(reader.Uri.ToString());
            }
        }

        /// <summary>
        /// Runs the full validation, so a credential ID is required unless PromptForCredential is
        /// set. Only the displayed name is refreshed from the server; a null result keeps the old
        /// name.
        /// </summary>
        [Action("butRefreshClick:")]
        void ButRefreshClick(NSObject sender)
        {
            if (!this.ValidateControl(false))
                return;

            using (var reader = new PleasantPasswordServerReader(this.ConnectionModel.Connection.Credentials))
            {
                SCredential credential = reader.GetCredential(this.ConnectionModel.Credentials.PleasantPasswordServerCredentialID);
                if (credential == null) return;

                this.ConnectionModel.Credentials.PleasantPasswordServerCredentialName = credential.Name;
            }
        }

        /// <summary>
        /// The reader gets a clone of the credentials. If the server accepts them, LoadCredentials
        /// fills in the user-account values and ValidateControl runs again. The success message
        /// appears only when both pass. If that second check fails, it shows its own error, and the
        /// code then falls through to show reader.LastError as well when one is set.
        /// </summary>
        [Action("butValidateClick:")]
        void ButValidateClick(NSObject sender)
        {
            if (!this.ValidateControl(false))
                return;

            PleasantPasswordServerReader reader = new PleasantPasswordServerReader(this.ConnectionModel.Connection.Credentials.Clone());

            if (reader.Validate())
            {
                LoadCredentials();

                if (this.ValidateControl())
                {
                    Kernel.UIService.ShowMessage(MsgResources.ValidationSuccessful);
                    return;
                }
            }

            if (reader.LastError == null)
                return;

            Kernel.UIService.ShowErrorMessage(reader.LastError.Message);
        }

        /// <summary>
        /// The null check and reset make a second call do nothing.
        /// </summary>
        private void DisposeMac()
        {
            if(this.pvPassword != null)
            {
                this.pvPassword.Dispose();
                this.pvPassword = null;
            }
        }

        public new PleasantPasswordServerCredentialSettingsView View
        {
            // The cast throws if the base view is of another type.
            get { return (PleasantPasswordServerCredentialSettingsView)base.View; }
        }

        /// <summary>
        /// Exported under this key; the Will/Did pair makes the setter post key-value-observing
        /// notifications to anything bound to "isAccountValid".
        /// </summary>
        [Export("isAccountValid")]
        bool IsAccountValid
        {
            get { return this.isAccountValid; }
            set
            {
                this.WillChangeValue("isAccountValid");
                this.isAccountValid = value;
                this.DidChangeValue("isAccountValid");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.pvPassword.ShowToggleButton = true;
            // The option button appears only when the settings are editable.
            this.pvPassword.ShowOptionButton = this.IsEditable;

            // The text field is enabled only while UseMyAccountSettings is true and updates
            // continuously. Its value is bound in both directions to this controller's
            // Account.Password key path.
            this.pvPassword.TextField.Bind("enabled".ToNSString(), this.ConnectionModel.Credentials, "UseMyAccountSettings".ToNSString(), new NSDictionary(AppkitConstants.NSContinuouslyUpdatesValueBindingOption, NSNumber.FromInt32(1)));
            this.pvPassword.TextField.Bind("value".ToNSString(), this, "Account.Password".ToNSString(), ObjectHelper.NSDictionaryEmpty);

            // The negate transformer hides the whole password view while UseMyAccountSettings is
            // false.
            this.pvPassword.Bind("hidden".ToNSString(), this.ConnectionModel.Credentials, "UseMyAccountSettings".ToNSString(), new NSDictionary(AppkitConstants.NSValueTransformerNameBindingOption, AppkitConstants.NSNegateBooleanTransformerName));
            this.pvPassword.Bind("value".ToNSString(), this, "Account.Password".ToNSString(), ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind("message".ToNSString(), this.ConnectionModel, "Credentials.PleasantPasswordServerMessage".ToNSString(), ObjectHelper.NSDictionaryEmpty);

            // Each key registered here must be removed with the same key in Dispose, and
            // ObserveValue handles the notifications.
            this.ConnectionModel.Credentials.AddObserver(this, "UseMyAccountSettings".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.ConnectionModel.Credentials.AddObserver(this, "UseMyAccountSettingsForHost".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.ConnectionModel.Credentials.AddObserver(this, "PleasantPasswordServerUserName".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.ConnectionModel.Credentials.AddObserver(this, "PleasantPasswordServerPassword".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);



            // OnBeforeOKClick stores these values empty, so they are filled in again from the
            // current user settings each time the view loads.
            if (this.ConnectionModel.Credentials.UseMyAccountSettingsForHost)
            {
                this.ConnectionModel.Credentials.PleasantPasswordServerWebUrl = Kernel.DataSourceService.UserSettings.PleasantPasswordServerWebUrl;
                this.ConnectionModel.Credentials.PleasantPasswordServerPort = (int)Kernel.DataSourceService.UserSettings.PleasantPasswordServerPort;
            }

            if (this.ConnectionModel.Credentials.UseMyAccountSettings)
            {
                this.ConnectionModel.Credentials.PleasantPasswordServerUserName = Kernel.DataSourceService.UserSettings.PleasantPasswordServerUserName;
                this.ConnectionModel.Credentials.PleasantPasswordServerPassword = Kernel.DataSourceService.UserSettings.PleasantPasswordServerPassword;
            }

            // Runs after the values above are filled in, so IsAccountValid reflects them.
            SetControlStates();
        }

        protected override void Dispose(bool disposing)
        {
            // Removes exactly the four observations that AwakeFromNib added, before the base
            // object is disposed.
            this.ConnectionModel.Credentials.RemoveObserver(this, "UseMyAccountSettings".ToNSString(), IntPtr.Zero);
            this.ConnectionModel.Credentials.RemoveObserver(this, "UseMyAccountSettingsForHost".ToNSString(), IntPtr.Zero);
            this.ConnectionModel.Credentials.RemoveObserver(this, "PleasantPasswordServerUserName".ToNSString(), IntPtr.Zero);
            this.ConnectionModel.Credentials.RemoveObserver(this, "PleasantPasswordServerPassword".ToNSString(), IntPtr.Zero);

            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            // Turning UseMyAccountSettings on copies the user's name and password. Turning it off
            // empties both, so the user must type their own.
            if (keyPath == "UseMyAccountSettings".ToNSString() && ofObject == this.ConnectionModel.Credentials)
            {
                if (this.ConnectionModel.Credentials.UseMyAccountSettings)
                {
                    this.ConnectionModel.Credentials.PleasantPasswordServerUserName = Kernel.DataSourceService.UserSettings.PleasantPasswordServerUserName;
                    this.ConnectionModel.Credentials.PleasantPasswordServerPassword = Kernel.DataSourceService.UserSettings.PleasantPasswordServerPassword;
                }
                else
                {
                    this.ConnectionModel.Credentials.PleasantPasswordServerUserName = string.Empty;
                    this.ConnectionModel.Credentials.PleasantPasswordServerPassword = string.Empty;
                }
            }
            else if (keyPath == "UseMyAccountSettingsForHost".ToNSString() && ofObject == this.ConnectionModel.Credentials)
            {
                // Turning the host flag off resets the host: for example, the URL becomes "" and
                // the port becomes 10001.
                if (this.ConnectionModel.Credentials.UseMyAccountSettingsForHost)
                {
                    this.ConnectionModel.Credentials.PleasantPasswordServerWebUrl = Kernel.DataSourceService.UserSettings.PleasantPasswordServerWebUrl;
                    this.ConnectionModel.Credentials.PleasantPasswordServerPort = (int)Kernel.DataSourceService.UserSettings.PleasantPasswordServerPort;
                }
                else
                {
                    this.ConnectionModel.Credentials.PleasantPasswordServerWebUrl = string.Empty;
                    this.ConnectionModel.Credentials.PleasantPasswordServerPort = 10001;
                }
            }
            else if (keyPath == "PleasantPasswordServerUserName".ToNSString() && keyPath == "PleasantPasswordServerPassword".ToNSString() || ofObject == this.ConnectionModel.Credentials)
            {
                this.SetControlStates();
            }
            else
            {
                base.ObserveValue(keyPath, ofObject, change, context);
            }
        }

        /// <summary>
        /// The base checks must pass first. Other credential types return true without further
        /// checks. In Create mode ValidateControl is skipped.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            if (this.ConnectionModel.Credentials.CredentialType != CredentialResolverConnectionType.PleasantPasswordServer)
                return true;

            if (this.ConnectionEditMode != ConnectionEditMode.Create)
            {
                if (!this.ValidateControl())
                    return false;
            }

            // Values mirrored from the user settings are cleared, so the saved connection keeps
            // only the flags. These assignments also reach the observers registered in
            // AwakeFromNib.
            if (this.ConnectionModel.Credentials.UseMyAccountSettingsForHost)
            {
                this.ConnectionModel.Credentials.PleasantPasswordServerWebUrl = string.Empty;
                this.ConnectionModel.Credentials.PleasantPasswordServerPort = 10001;
            }

            if (this.ConnectionModel.Credentials.UseMyAccountSettings)
            {
                this.ConnectionModel.Credentials.PleasantPasswordServerUserName = string.Empty;
                this.ConnectionModel.Credentials.PleasantPasswordServerPassword = string.Empty;
            }

            return true;
        }

        /// <summary>
        /// With UseMyAccountSettings set, the account always counts as valid. Otherwise both fields
        /// must be non-empty: for example, user "admin" with an empty password gives false.
        /// </summary>
        public void SetControlStates()
        {
            if (this.ConnectionModel.Credentials.UseMyAccountSettings)
                this.IsAccountValid = true;
            else
                this.IsAccountValid = !string.IsNullOrEmpty(this.ConnectionModel.Credentials.PleasantPasswordServerUserName) && !string.IsNullOrEmpty(this.ConnectionModel.Credentials.PleasantPasswordServerPassword);
        }

        /// <summary>
        /// Applies the same copying as AwakeFromNib, so after a successful validation the model
        /// shows the user-account values that were tested.
        /// </summary>
        private void LoadCredentials()
        {
            if (this.ConnectionModel.Credentials.UseMyAccountSettings)
            {
                this.ConnectionModel.Credentials.PleasantPasswordServerUserName = Kernel.DataSourceService.UserSettings.PleasantPasswordServerUserName;
                this.ConnectionModel.Credentials.PleasantPasswordServerPassword = Kernel.DataSourceService.UserSettings.PleasantPasswordServerPassword;
            }

            if (this.ConnectionModel.Credentials.UseMyAccountSettingsForHost)
            {
                this.ConnectionModel.Credentials.PleasantPasswordServerWebUrl = Kernel.DataSourceService.UserSettings.PleasantPasswordServerWebUrl;
                this.ConnectionModel.Credentials.PleasantPasswordServerPort = (int)Kernel.DataSourceService.UserSettings.PleasantPasswordServerPort;
            }
        }

        /// <summary>
        /// Checks the URL, then the user name, then the password, then the credential ID, and stops
        /// at the first failure after showing one error. An empty URL passes when
        /// UseMyAccountSettingsForHost is set. The user name and password checks are skipped under
        /// UseMyAccountSettings.
        /// </summary>
        private bool ValidateControl(bool isShowSelection = false)
        {
            if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.PleasantPasswordServerWebUrl))
            {
                if (!this.ConnectionModel.Credentials.UseMyAccountSettingsForHost)
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.TheServerUrlIsRequired);
                    return false;
                }
            }

            if (!this.ConnectionModel.Credentials.UseMyAccountSettings)
            {
                if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.PleasantPasswordServerUserName))
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.UserNameIsRequired);
                    return false;
                }
            }

            if (!this.ConnectionModel.Credentials.UseMyAccountSettings)
            {
                if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.PleasantPasswordServerPassword))
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.PasswordIsRequired);
                    return false;
                }
            }

            // Browse passes true here, because it is about to choose the credential whose ID is
            // checked below.
            if (isShowSelection)
                return true;

            // With PromptForCredential set, an empty credential ID is accepted.
            if (!this.ConnectionModel.Credentials.PromptForCredential)
            {
                if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.PleasantPasswordServerCredentialID))
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.CredentialIsRequired);
                    return false;
                }
            }

            return true;
        }
    }
}
