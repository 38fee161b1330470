/*
 * Edits a connection's credentials that are fetched from a remote password service, with every
 * value kept in ConnectionModel.Credentials and shared by all methods. AwakeFromNib binds the two
 * password fields to that model and builds the entry summary. butBrowseClick checks the host
 * settings and gets an organization passphrase, either prompted or stored. It then opens an entry
 * picker, copies the chosen entry into the model and refreshes the summary. OnBeforeOKClick runs
 * the base check, then _Validate, and clears any stored entry when the connection is set to pick
 * from a list instead.
 */
namespace Daldevel.RemoteDesktopManager
{
    using Client;
    using Client.Controls;
    using Foundation;
    using System;
    using AppKit;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Core;
    
    [EditorForTypeDescriptor(typeof(PassPortalCredentialResolverConnectionTypeDescriptor))]
    [Register("PassPortalCredentialSettingsViewController")]
    public partial class PassPortalCredentialSettingsViewController : BaseSettingsViewController
    {
        /// <summary>
        /// Used by the native runtime to wrap an existing Objective-C instance from its handle.
        /// </summary>
        public PassPortalCredentialSettingsViewController(IntPtr handle) : base(handle)
        {
        }
        
        /// <summary>
        /// Called when the controller is unarchived, for example while a nib is loading.
        /// </summary>
        [Export("initWithCoder:")]
        public PassPortalCredentialSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Builds the controller for the given descriptor and loads its view from the named nib in
        /// the main bundle.
        /// </summary>
        public PassPortalCredentialSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, Constants.uiPassPortalCredentialSettingsViewController, NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Exported under the key "entryDescription" so bindings can observe it. The setter
        /// brackets the assignment with WillChangeValue and DidChangeValue. Without that pair,
        /// key-value observers would not learn of the new text and bound views would keep showing
        /// the old summary.
        /// </summary>
        [Export("entryDescription")]
        public string EntryDescription
        {
            get { return _entryDescription; }
            set
            {
                WillChangeValue("entryDescription");
                _entryDescription = value;
                DidChangeValue("entryDescription");
            }
        }
        private string _entryDescription;
        
        /// <summary>
        /// Hides the base View with a typed cast. A nib whose root view is of another type makes
        /// this throw InvalidCastException.
        /// </summary>
        public PassPortalCredentialSettingsView View
        {
            get
            {
                return (PassPortalCredentialSettingsView)base.View;
            }
        }

        private string _PassPortalUrl
        {
            get
            {
                switch (ConnectionModel.Credentials.CredentialsConnection.PassPortalHostMode)
                {
                    case PassPortalHostMode.Endpoint:
                        return $@"https://{ConnectionModel.Credentials.PassPortalEndPoint}";
                    case PassPortalHostMode.Url:
                        return ConnectionModel.Credentials.PassPortalUrl;
                    default:
                        return string.Empty;
                }
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Hides the option button and shows only the reveal toggle.
            pvPassword.ShowOptionButton = false;
            pvPassword.ShowToggleButton = true;
            // Key-value bindings tie the text to the stored password and tie the enabled state to
            // a model key path. Typing therefore writes straight into ConnectionModel with no copy
            // step on OK.
            pvPassword.TextField.Bind(new NSString(NSValueBinding), this, NSObjectEmptySelfConnectionModelCredentialsPassPortalPassword, ObjectHelper.NSDictionaryEmpty);
            pvPassword.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, NSObjectEmptySelfConnectionModelCredentialsPassPortalPromptWithNoPasswordList, ObjectHelper.NSDictionaryEmpty);
            
            this.pvOrganizationPassphrase.ShowOptionButton = false;
            this.pvOrganizationPassphrase.ShowToggleButton = true;
            // Binds the passphrase the same way as the password, plus a hidden binding, so the
            // field's visibility also follows the model.
            pvOrganizationPassphrase.TextField.Bind(new NSString(NSValueBinding), this, NSObjectSelfConnectionModelCredentialsPassPortalOrganizationPassphrase, ObjectHelper.NSDictionaryEmpty);
            pvOrganizationPassphrase.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, NSObjectEmptySelfConnectionModelCredentialsPassPortalPromptWithNoPasswordList, ObjectHelper.NSDictionaryEmpty);
            pvOrganizationPassphrase.Bind(new NSString(AppkitConstants.NSHiddenBinding), this, NSObjectEmptySelfConnectionModelCredentialsPassPortalPromptForOrganizationPassphrase, ObjectHelper.NSDictionaryEmpty);

            // Builds the first summary from whatever entry the model already holds.
            _UpdateEntryDescription();
        }
        
        public override bool OnBeforeOKClick()
        {
            // The base check runs first, and its failure stops the method before any validation
            // message appears.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            if (_Validate())
            {
                // Picking from a list at connection time makes any stored entry irrelevant.
                // Setting the IDs to -1 and the names to empty produces exactly the state that
                // _IsPassPortalPasswordNotSelected reports as nothing chosen.
                if (ConnectionModel.Credentials.PassPortalPromptWithPasswordList)
                {
                    ConnectionModel.Credentials.PassPortalPasswordClientID = -1;
                    ConnectionModel.Credentials.PassPortalPasswordClientName = string.Empty;
                    ConnectionModel.Credentials.PassPortalPasswordID = -1;
                    ConnectionModel.Credentials.PassPortalPasswordDescription = string.Empty;
                    ConnectionModel.Credentials.PassPortalPasswordUserName = string.Empty;
                    ConnectionModel.Credentials.PassPortalPasswordCredentialName = string.Empty;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when both IDs are negative and the client name, description and user
        /// name are all empty. The credential name is not checked.
        /// </summary>
        private bool _IsPassPortalPasswordNotSelected()
        {
            return ConnectionModel.Credentials.PassPortalPasswordID < 0 && ConnectionModel.Credentials.PassPortalPasswordClientID < 0
                && string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalPasswordClientName)
                && string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalPasswordDescription)
                && string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalPasswordUserName);
        }

        /// <summary>
        /// The format arguments go in this order: client name, credential name, user name,
        /// description. Only AwakeFromNib and a successful browse call this. The clearing in
        /// OnBeforeOKClick leaves the summary text as it was.
        /// </summary>
        private void _UpdateEntryDescription()
        {
            EntryDescription = string.Format(MsgResources.ClientNameWCredentialTypeXUsernameYDescriptionZ, ConnectionModel.Credentials.PassPortalPasswordClientName, ConnectionModel.Credentials.PassPortalPasswordCredentialName, ConnectionModel.Credentials.PassPortalPasswordUserName, ConnectionModel.Credentials.PassPortalPasswordDescription);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows one message. The
        /// order is user name, password, passphrase, selected entry, then the host settings for the
        /// current mode.
        /// </summary>
        private bool _Validate()
        {
            if (string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalUsername))
            {
                KernelAlert.Message(MsgResources.TheUserNameIsRequired);
                return false;
            }

            if (string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalPassword))
            {
                KernelAlert.Message(MsgResources.ThePasswordIsRequired);
                return false;
            }

            // An empty passphrase is accepted only when the passphrase is prompted for at
            // connection time.
            if (string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalOrganizationPassphrase))
            {
                if (!ConnectionModel.Credentials.PassPortalPromptForOrganizationPassphrase)
                {
                    KernelAlert.Message(MsgResources.TheOrganizationPassphraseIsRequired);
                    return false;
                }
            }

            // An entry must have been picked unless the password list is shown at connection time.
            if (_IsPassPortalPasswordNotSelected())
            {
                if (!ConnectionModel.Credentials.PassPortalPromptWithPasswordList)
                {
                    KernelAlert.Message(MsgResources.APasswordMustBeSelected);
                    return false;
                }
            }

            switch (ConnectionModel.Credentials.CredentialsConnection.PassPortalHostMode)
            {
                case PassPortalHostMode.Endpoint:
                    if (string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalEndPoint))
                    {
                        KernelAlert.Message(MsgResources.TheEndpointIsRequired);
                        return false;
                    }
                    break;
                case PassPortalHostMode.Url:
                    if (string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalUrl))
                    {
                        KernelAlert.Message(MsgResources.TheUrlIsRequired);
                        return false;
                    }
                    else if (!ConnectionModel.Credentials.PassPortalUrl.ToLowerInvariant().StartsWith("http://") && !ConnectionModel.Credentials.PassPortalUrl.ToLowerInvariant().StartsWith("https://"))
                    {
                        if (KernelAlert.MessageEx(MsgResources.TheUrlDoesntStartWithHttpOrHttpsDoYouWantToContinue, false) != System.Windows.Forms.DialogResult.Yes)
                        {
                            return false;
                        }
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Both outlets are connected when the nib loads and must not be used before AwakeFromNib.
        /// </summary>
        [Outlet]
        private RDMPasswordView pvOrganizationPassphrase { get; set; }

        [Outlet]
        private RDMPasswordView pvPassword { get; set; }
        
        [Action("butBrowseClick:")]
        void butBrowseClick(NSObject sender)
        {
            // Repeats the host checks from _Validate, because the picker needs a usable address.
            // The user name, password and passphrase fields are not checked here.
            switch (ConnectionModel.Credentials.CredentialsConnection.PassPortalHostMode)
            {
                case PassPortalHostMode.Endpoint:
                    if (string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalEndPoint))
                    {
                        KernelAlert.Message(MsgResources.TheEndpointIsRequired);
                        return;
                    }
                    break;
                case PassPortalHostMode.Url:
                    if (string.IsNullOrEmpty(ConnectionModel.Credentials.PassPortalUrl))
                    {
                        KernelAlert.Message(MsgResources.TheUrlIsRequired);
                        return;
                    }
                    else if (!ConnectionModel.Credentials.PassPortalUrl.ToLowerInvariant().StartsWith("http://") && !ConnectionModel.Credentials.PassPortalUrl.ToLowerInvariant().StartsWith("https://"))
                    {
                        if (KernelAlert.MessageEx(MsgResources.TheUrlDoesntStartWithHttpOrHttpsDoYouWantToContinue, false) != System.Windows.Forms.DialogResult.Yes)
                        {
                            return;
                        }
                    }
                    break;
                default:
                    break;
            }

            string passPortalOrganizationPassphrase;

            // A prompted passphrase is requested on every browse. An empty or cancelled reply ends
            // the browse before the picker opens.
            if (ConnectionModel.Credentials.PassPortalPromptForOrganizationPassphrase)
            {
                passPortalOrganizationPassphrase = Kernel.UIService.ShowPassPortalOrganizationPassphrase();

                if (string.IsNullOrEmpty(passPortalOrganizationPassphrase))
                {
                    return;
                }
            }
            else
            {
                passPortalOrganizationPassphrase = ConnectionModel.Credentials.PassPortalOrganizationPassphrase;
            }

            // The picker gets the derived base address and the stored login, so unsaved edits in
            // the bound fields are already in the model.
            ISelectPassPortalEntryResult selectPassPortalEntryResult = Kernel.UIService.ShowSelectPassPortalEntry(_PassPortalUrl, ConnectionModel.Credentials.PassPortalUsername, ConnectionModel.Credentials.PassPortalPassword, passPortalOrganizationPassphrase, null);

            // Cancelling leaves the model and the summary untouched.
            if (selectPassPortalEntryResult.Canceled)
            {
                return;
            }

            // Copies all six entry fields that _UpdateEntryDescription and
            // _IsPassPortalPasswordNotSelected read.
            ConnectionModel.Credentials.PassPortalPasswordClientID = selectPassPortalEntryResult.ClientID;
            ConnectionModel.Credentials.PassPortalPasswordClientName = selectPassPortalEntryResult.ClientName;
            ConnectionModel.Credentials.PassPortalPasswordID = selectPassPortalEntryResult.ID;
            ConnectionModel.Credentials.PassPortalPasswordDescription = selectPassPortalEntryResult.Description;
            ConnectionModel.Credentials.PassPortalPasswordUserName = selectPassPortalEntryResult.Username;
            ConnectionModel.Credentials.PassPortalPasswordCredentialName = selectPassPortalEntryResult.CredentialName;

            _UpdateEntryDescription();
        }

        /// <summary>
        /// Disposes the native outlet wrappers and sets them to null. The null checks make a second
        /// call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }

            if (pvOrganizationPassphrase != null)
            {
                pvOrganizationPassphrase.Dispose();
                pvOrganizationPassphrase = null;
            }
        }
    }
}
