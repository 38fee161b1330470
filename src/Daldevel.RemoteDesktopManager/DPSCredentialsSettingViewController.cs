/*
 * A macOS settings view controller that edits the password-server credential fields of a
 * connection model. The password view is tied to the credential flags through bindings, so it
 * enables and hides itself as the options change. The Azure AD property routes its writes through
 * KVO notifications and then checks the server. Both browse actions validate the form, build a
 * data source with GetDPSDataSource (which may prompt the user), then open a picker and write the
 * chosen name and id back to the model. OnBeforeOKClick rejects missing required fields and clears
 * values that disabled controls or other chosen options make irrelevant.
 */
using System;
using AppKit;
using ndp = Daldevel.RemoteDesktopManager.Properties.BusinessResources;
using nmm = Daldevel.RemoteDesktopManager.Managers;
using n2 = Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
    [Client.EditorForTypeDescriptorAttribute(typeof(Business.DPSCredentialResolverConnectionTypeDescriptor))]
    [Foundation.RegisterAttribute("DPSCredentialsSettingViewController")]
    public partial class DPSCredentialsSettingViewController : BaseSettingsViewController
    {
        #region Constructors

        /// <summary>
        /// Constructor the runtime uses to wrap an existing native object; it only forwards the
        /// handle to the base.
        /// </summary>
        public DPSCredentialsSettingViewController(System.IntPtr handle)
            : base(handle)
        {
        }

        /// <summary>
        /// The initWithCoder: export lets the controller be created from an archived interface
        /// file.
        /// </summary>
        [Foundation.ExportAttribute("initWithCoder:")]
        public DPSCredentialsSettingViewController(Foundation.NSCoder coder)
            : base(coder)
        {
        }

        /// <summary>
        /// Constructor for code-created instances; it passes the descriptor, a resource string and
        /// the main bundle to the base.
        /// </summary>
        public DPSCredentialsSettingViewController(Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor)
            : base(descriptor, ndp.CredentialProfile_DPS, Foundation.NSBundle.MainBundle)
        {
        }

        #endregion

        #region Bindings

        /// <summary>
        /// Hides the base View with a typed accessor; the cast throws InvalidCastException if the
        /// loaded view is any other type.
        /// </summary>
        public new DPSCredentialsSettingView View
        {
            get
            {
                return (DPSCredentialsSettingView)base.View;
            }
        }

        /// <summary>
        /// Exported under this key so interface bindings can read and set it; it stores nothing
        /// itself and reads and writes the credentials model directly.
        /// </summary>
        [Foundation.ExportAttribute("azureADAuthentification")]
        bool azureADAuthentification
        {
            get
            {
                return this.ConnectionModel.Credentials.DPSUseAzureADAuthentication;
            }
            set
            {
                // The will/did pair must wrap the model write, because the value lives on another
                // object; without it, observers bound to this key on the controller would not see
                // the change.
                this.WillChangeValue("azureADAuthentification");
                this.ConnectionModel.Credentials.DPSUseAzureADAuthentication = value;
                this.DidChangeValue("azureADAuthentification");

                // Runs after the change notification, so the check sees the new value; setting it
                // to false triggers no check.
                this.CheckAuthentication();
            }
        }

        #endregion

        #region Base Class Overrides

        public override void AwakeFromNib()
        {
            // Outlets are connected by now, so the bindings below can be set on pvPassword.
            base.AwakeFromNib();

            // ContinuouslyUpdatesValue pushes each keystroke into DPSPassword instead of waiting
            // for editing to end.
            this.pvPassword.TextField.Bind("value", this.ConnectionModel.Credentials, "DPSPassword", new AppKit.NSObjectExtensions.BindingOptions { ContinuouslyUpdatesValue = true });
            // The negate transformer inverts the flag: with DPSAlwaysAskPassword true,
            // enableSender receives false.
            this.pvPassword.Bind("enableSender", this.ConnectionModel.Credentials, "DPSAlwaysAskPassword", new AppKit.NSObjectExtensions.BindingOptions { ValueTransformerName = Client.AppkitConstants.NSNegateBooleanTransformerName });
            this.pvPassword.Bind("enabled", this.ConnectionModel.Credentials, "DPSAlwaysPromptWithList", new AppKit.NSObjectExtensions.BindingOptions { ValueTransformerName = Client.AppkitConstants.NSNegateBooleanTransformerName });
            // The Windows-authentication and my-account flags each drive their own hidden binding
            // on the password view.
            this.pvPassword.Bind("hidden", this.ConnectionModel.Credentials, "DPSUseWindowsAuthentication", new AppKit.NSObjectExtensions.BindingOptions());
            this.pvPassword.Bind("hidden2", this.ConnectionModel.Credentials, "DPSUseMyAccountSettings", new AppKit.NSObjectExtensions.BindingOptions());
            this.pvPassword.ShowToggleButton = false;
            this.pvPassword.ShowOptionButton = false;
        }

        public override bool OnBeforeOKClick()
        {
            // Base validation runs first; if it fails, none of the checks or clean-up below
            // happen.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            // Checks run in order and return at the first failure, so one click shows at most one
            // message; a server that is only whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(this.ConnectionModel.Credentials.DPSServer))
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.TheServerUrlIsRequired);
                return false;
            }

            // The repository needs both its display name and its id; either one empty fails.
            if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.DPSRepositoryName) || string.IsNullOrEmpty(this.ConnectionModel.Credentials.DPSRepositoryID))
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.TheRepositoryIsRequired);
                return false;
            }

            // A fixed credential id is required only when the user is not prompted with a list.
            if (!this.ConnectionModel.Credentials.DPSAlwaysPromptWithList)
            {
                if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.DPSCredentialId))
                {
                    MsgBoxHelper.MessageBox(Properties.MsgResources.CredentialIsRequired);
                    return false;
                }
            }

            // A flag whose checkbox is disabled is forced to false, so a stale true value is not
            // saved behind a control the user cannot change.
            if (!this.chkMyAccountSetting.Enabled)
            {
                this.ConnectionModel.Credentials.DPSUseMyAccountSettings = false;
            }

            if (!this.chk365Authentification.Enabled)
            {
                this.ConnectionModel.Credentials.DPSUseAzureADAuthentication = false;
            }

            if (!this.chkWindowsAuthentification.Enabled)
            {
                this.ConnectionModel.Credentials.DPSUseWindowsAuthentication = false;
            }

            if (!this.chkAlwaysAskPassword.Enabled)
            {
                this.ConnectionModel.Credentials.DPSAlwaysAskPassword = false;
            }

            // When the password field cannot be edited, the stored password is emptied.
            if (!this.pvPassword.TextField.Enabled)
            {
                this.ConnectionModel.Credentials.DPSPassword = string.Empty;
            }

            // With either of these options, the identity comes from elsewhere, so any typed
            // username is cleared.
            if (this.ConnectionModel.Credentials.DPSUseMyAccountSettings || this.ConnectionModel.Credentials.DPSUseWindowsAuthentication)
            {
                this.ConnectionModel.Credentials.DPSUsername = string.Empty;
            }

            // Prompting with a list replaces a fixed entry, so the saved credential name and id
            // are cleared.
            if (this.ConnectionModel.Credentials.DPSAlwaysPromptWithList)
            {
                this.ConnectionModel.Credentials.DPSCredentialId = string.Empty;
                this.ConnectionModel.Credentials.DPSCredentialName = string.Empty;
            }

            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a data source from the server alone and reads AuthenticationWithAzureAD; if that
        /// is false it only warns and leaves the option set.
        /// </summary>
        private void CheckAuthentication()
        {
            if (this.ConnectionModel.Credentials.DPSUseAzureADAuthentication)
            {
                var source = new n2.RDMSConnectionDataSource { Server = this.ConnectionModel.Credentials.DPSServer };
                if (!source.AuthenticationWithAzureAD)
                {
                    MsgBoxHelper.MessageBox(Properties.MsgResources.UnableToConnectToTheServerOrAzureADAuthetnicationIsDisabledOnTheServerTheOptionMayNotWork);
                }
            }
        }

        /// <summary>
        /// Builds a data source from the current form state. It returns null when the user cancels
        /// the account-settings dialog or a required username or password is missing, so callers
        /// must check for null.
        /// </summary>
        private n2.RDMSConnectionDataSource GetDPSDataSource()
        {
            var repo = new n2.RDMSConnectionDataSource();
            repo.Server = this.ConnectionModel.Credentials.DPSServer;
            // A flag counts only while its checkbox is enabled, matching what OnBeforeOKClick
            // keeps when it saves.
            repo.UseAzureADAuthentication = this.ConnectionModel.Credentials.DPSUseAzureADAuthentication && this.chk365Authentification.Enabled;
            repo.UseWindowsAuthentication = this.ConnectionModel.Credentials.DPSUseWindowsAuthentication && this.chkWindowsAuthentification.Enabled;
            repo.CanShowOffline = false;

            string username;
            string password;
            if (this.ConnectionModel.Credentials.DPSUseMyAccountSettings)
            {
                // If the stored account settings are incomplete, the settings dialog is shown.
                // After it returns true, the values are read again below and may still be empty.
                if (string.IsNullOrEmpty(nmm.DataSourceManager.UserSettings.DPSUsername) || string.IsNullOrEmpty(nmm.DataSourceManager.UserSettings.DPSPassword))
                {
                    if (!Kernel.UIService.ShowDPSMyAccountSettings())
                    {
                        return null;
                    }
                }

                username = nmm.DataSourceManager.UserSettings.DPSUsername;
                password = nmm.DataSourceManager.UserSettings.DPSPassword;
            }
            else
            {
                username = this.ConnectionModel.Credentials.DPSUsername;
                if (this.ConnectionModel.Credentials.DPSAlwaysAskPassword)
                {
                    // The password is asked for now, at browse time, instead of being read from
                    // the model.
                    password = Kernel.UIService.ShowLoginPassword(Properties.BusinessResources.CredentialResolverConnectionType_DPS);
                }
                else
                {
                    password = this.ConnectionModel.Credentials.DPSPassword;
                }
            }

            // Turning on Azure AD authentication also waives the username requirement.
            if (string.IsNullOrEmpty(username) && (this.chkMyAccountSetting.Enabled == false))
            {
                // show the error message only if the username is empty AND "My account setting" checkbox is not enabled
                if (!this.ConnectionModel.Credentials.DPSUseAzureADAuthentication)
                {
                    MsgBoxHelper.MessageBox(Properties.MsgResources.UserNameIsRequired);
                    return null;
                }
            }

            // Example: with always-ask on and an empty reply from the prompt, no message is shown
            // and the data source gets an empty password.
            if (string.IsNullOrEmpty(password))
            {
                if (this.ConnectionModel.Credentials.DPSAlwaysAskPassword == false)
                {
                    // show message only if Always Ask Password is unchecked AND "My account setting" checkbox is not enabled and Azure AD authentication is unchecked
                    if (this.chkMyAccountSetting.Enabled == false)
                    {
                        if (!this.ConnectionModel.Credentials.DPSUseAzureADAuthentication)
                        {
                            MsgBoxHelper.MessageBox(Properties.MsgResources.PasswordIsRequired);
                            return null;
                        }
                    }
                }
            }

            // Credentials are assigned only after every check passes; the null paths above return
            // before this point.
            repo.UserName = username;
            repo.Password = password;

            return repo;
        }

        #endregion

        #region Visual Events

        [Foundation.ActionAttribute("butBrowseCredentials_Click:")]
        void butBrowseCredentials_Click(Foundation.NSObject sender)
        {
            // Applies the same server and repository checks as OK before any prompt or connection
            // is attempted.
            if (string.IsNullOrWhiteSpace(this.ConnectionModel.Credentials.DPSServer))
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.TheServerUrlIsRequired);
                return;
            }

            if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.DPSRepositoryName) || string.IsNullOrEmpty(this.ConnectionModel.Credentials.DPSRepositoryID))
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.TheRepositoryIsRequired);
                return;
            }

            var repo = GetDPSDataSource();
            if (repo == null)
            {
                return;
            }

            try
            {
                Guid repoID;
                // If the repository id does not parse as a GUID, no sheet opens and no message is
                // shown.
                if (Guid.TryParse(this.ConnectionModel.Credentials.DPSRepositoryID, out repoID))
                {
                    // The sheet runs as a modal; only an OK result copies the entry. The using
                    // block disposes the controller afterwards.
                    using (var vc = new SelectDPSEntryViewController(repo, repoID))
                    {
                        var res = DialogHelper.RunSheetForController(vc);
                        if (res == System.Windows.Forms.DialogResult.OK)
                        {
                            this.ConnectionModel.Credentials.DPSCredentialName = vc.SelectedEntry.Name;
                            this.ConnectionModel.Credentials.DPSCredentialId = vc.SelectedEntry.Id.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // User-cancel exceptions, as recognized by ErrorManager, end silently; any other
                // exception is logged and shown with its message on a new line.
                if (nmm.ErrorManager.IsException<Business.UserCancelConnectionException>(ex))
                {
                    return;
                }

                nmm.LogManager.LogDebug(ex);
                MsgBoxHelper.MessageBox(
                    Properties.MsgResources.UnableToConnectToDaldevelPasswordServer + "\n" + ex.Message);
            }
        }

        [Foundation.ActionAttribute("butBrowseVault_Click:")]
        void butBrowseVault_Click(Foundation.NSObject sender)
        {
            // Only the server is required here, because this action is what chooses the
            // repository.
            if (string.IsNullOrWhiteSpace(this.ConnectionModel.Credentials.DPSServer))
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.TheServerUrlIsRequired);
                return;
            }

            var repo = GetDPSDataSource();
            if (repo == null)
            {
                return;
            }

            try
            {
                // A null result means nothing was chosen, and the model is left unchanged.
                var entity = repo.SelectRepository(true);
                if (entity == null)
                {
                    return;
                }

                // Writing the id and name together satisfies the OK check, which needs both.
                this.ConnectionModel.Credentials.DPSRepositoryID = entity.IDString;
                this.ConnectionModel.Credentials.DPSRepositoryName = entity.Name;
            }
            catch (Exception ex)
            {
                if (nmm.ErrorManager.IsException<Business.UserCancelConnectionException>(ex))
                {
                    return;
                }

                nmm.LogManager.LogDebug(ex);
                MsgBoxHelper.MessageBox(
                    Properties.MsgResources.UnableToConnectToDaldevelPasswordServer + "\n" + ex.Message);
            }
        }
        #endregion

        #region Outlets

        /// <summary>
        /// Outlets are connected from the interface file when the view loads.
        /// </summary>
        [Foundation.OutletAttribute]
        AppKit.NSButton chk365Authentification { get; set; }

        [Foundation.OutletAttribute]
        AppKit.NSButton chkAlwaysAskPassword { get; set; }

        [Foundation.OutletAttribute]
        AppKit.NSButton chkMyAccountSetting { get; set; }

        [Foundation.OutletAttribute]
        AppKit.NSButton chkWindowsAuthentification { get; set; }

        [Foundation.OutletAttribute]
        Client.Controls.RDMPasswordView pvPassword { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null to release its native reference; the
        /// null checks let repeated calls and unconnected outlets pass.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }

            if (chkMyAccountSetting != null)
            {
                chkMyAccountSetting.Dispose();
                chkMyAccountSetting = null;
            }

            if (chk365Authentification != null)
            {
                chk365Authentification.Dispose();
                chk365Authentification = null;
            }

            if (chkWindowsAuthentification != null)
            {
                chkWindowsAuthentification.Dispose();
                chkWindowsAuthentification = null;
            }

            if (chkAlwaysAskPassword != null)
            {
                chkAlwaysAskPassword.Dispose();
                chkAlwaysAskPassword = null;
            }
        }

        #endregion
    }
}
