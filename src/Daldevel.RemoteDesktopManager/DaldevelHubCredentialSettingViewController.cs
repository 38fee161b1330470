/*
 * Settings editor for the hub credential descriptor; it reads and writes everything through
 * ConnectionModel.Credentials. When the nib loads, the password field is bound to the model. Two
 * browse buttons each log in to the hub, show a selection sheet and copy the pick into the
 * credentials. Picking a vault clears the stored entry, so an entry has to be browsed again
 * afterward. Entry browsing needs a vault name and a vault ID that parses as a Guid.
 * OnBeforeOKClick then checks the result.
 */
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Client.EditorForTypeDescriptorAttribute(typeof(Business.DaldevelHubCredentialResolverConnectionTypeDescriptor))]
    [Foundation.RegisterAttribute("DaldevelHubCredentialSettingViewController")]
    public class DaldevelHubCredentialSettingViewController : BaseSettingsViewController
    {
        private const string UsePasswordKey = "!UsePwd";

        #region Constructors

        public DaldevelHubCredentialSettingViewController(System.IntPtr handle)
            : base(handle)
        {
        }

        [Foundation.ExportAttribute("initWithCoder:")]
        public DaldevelHubCredentialSettingViewController(Foundation.NSCoder coder)
            : base(coder)
        {
        }

        /// <summary>
        /// Used when the editor is built from code; the base receives the descriptor, the resource
        /// title and the main bundle.
        /// </summary>
        public DaldevelHubCredentialSettingViewController(Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor)
            : base(descriptor, Properties.BusinessResources.CredentialProfile_DaldevelHub, Foundation.NSBundle.MainBundle)
        {
        }

        #endregion

        #region Bindings

        public new DaldevelHubCredentialSettingView View
        {
            get
            {
                // A plain cast, so it throws InvalidCastException if the base view is some other
                // type.
                return (DaldevelHubCredentialSettingView)base.View;
            }
        }

        #endregion

        #region Base Class Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            //only bind the value we want to show as long as BindingOptions are not allowed
            this.pvPassword.TextField.Bind("value", this.ConnectionModel.Credentials, "DaldevelHubPassword", null);
            this.pvPassword.ShowToggleButton = true;
            this.pvPassword.ShowOptionButton = false;
        }

        public override bool OnBeforeOKClick()
        {
            // The base check runs first, and a false from it ends validation before any
            // hub-specific rule runs.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            if (!this.ConnectionModel.Credentials.DaldevelHubAlwaysPromptWithList)
            {
                // Without list prompting, both the ID and the name must be set; if either is null
                // or empty, a message is shown and the result is false.
                if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.DaldevelHubEntryID) || string.IsNullOrEmpty(this.ConnectionModel.Credentials.DaldevelHubEntryName))
                {
                    MsgBoxHelper.MessageBox(Properties.MsgResources.TheEntryNameIsRequired);
                    return false;
                }
            }

            // In prompt mode any saved entry is discarded: for example, an entry ID of "abc"
            // becomes empty and the method still returns true.
            if (
                this.ConnectionModel.Credentials.DaldevelHubAlwaysPromptWithList)
            {
                this.ConnectionModel.Credentials.DaldevelHubEntryID = string.Empty;
                this.ConnectionModel.Credentials.DaldevelHubEntryName = string.Empty;
            }

            return true;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Connects with the server, the master key and the connection's ID as the tag, and returns
        /// whether the hub accepted them.
        /// </summary>
        private bool Login()
        {
            var uri = this.ConnectionModel.Credentials.DaldevelHubServer;
            var key = this.ConnectionModel.Credentials.DaldevelHubMasterKey;
            var tag = this.ConnectionModel.Connection.ID;

            // Only null is rejected here; an empty string is passed on to ConnectToHub.
            if (this.ConnectionModel.Credentials.DaldevelHubServer == null)
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.TheServerUrlIsRequired);
                return false;
            }

            // This returns false without a message, so each caller decides whether to report the
            // failure.
            if (!Managers.DaldevelHubManager.ConnectToHub(uri, key, tag, false))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Visual Events
        [Foundation.ActionAttribute("butBrowseCredentials_Click:")]
        void butBrowseCredentials_Click(Foundation.NSObject sender)
        {
            // The name is checked before any network call, so a missing vault costs no login.
            if (string.IsNullOrWhiteSpace(this.ConnectionModel.Credentials.DaldevelHubVaultName))
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.TheRepositoryIsRequired);
                return;
            }

            if (!Login())
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.UnableToConnectToDaldevelHubServer);
                return;
            }

            Hub.Interoperability.Entries.HubVault repoEntity = null;
            Guid g;
            // TryParse fails on null, empty or malformed IDs, which leaves repoEntity null and
            // leads to the message below.
            if (Guid.TryParse(this.ConnectionModel.Credentials.DaldevelHubVaultID, out g))
            {
                repoEntity = Managers.DaldevelHubManager.GetVault(g);
            }

            if (repoEntity == null)
            {
                MsgBoxHelper.MessageBox(Properties.MsgResources.UnableToFindRepositoryPleaseVerifyYourSettings);
                return;
            }

            // The using block disposes the sheet controller once the sheet returns, after its
            // selection has been read.
            using (var form = new SelectDaldevelHubEntryViewController(repoEntity))
            {
                var res = DialogHelper.RunSheetForController(form);

                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    // The ID is stored as a string, matching how the vault ID is kept and parsed.
                    this.ConnectionModel.Credentials.DaldevelHubEntryID = form.SelectedHubEntry.ID.ToString();
                    this.ConnectionModel.Credentials.DaldevelHubEntryName = form.SelectedHubEntry.Name;
                }
            }
        }

        [Foundation.ActionAttribute("butBrowseRepository_Click:")]
        void butBrowseRepository_Click(Foundation.NSObject sender)
        {
            // The failure is already handled silently here; no message is shown on this path.
            if (!Login())
            {
                return;
            }

            var repos = Managers.DaldevelHubManager.GetVaults();
            // Only vaults whose FolderSecurityRightKeys contains "Add" are kept; for example,
            // three vaults with one such vault yield a one-element array.
            repos = repos.Where(c => c.FolderSecurityRightKeys.Contains("Add")).ToArray();

            // The guard also keeps array[0] below from being read on an empty array.
            if (repos.Length < 1)
            {
                return;
            }

            var list = new System.Collections.Generic.List<Business.Entities.RepositoryEntity>();
            
            foreach (var entry in repos)
            {
                // Only the ID, name and description are copied into the entity the selection sheet
                // lists.
                var newEntry = new Business.Entities.RepositoryEntity();
                newEntry.ID = entry.ID;
                newEntry.Name = entry.Name;
                newEntry.Description = entry.Description;
                
                list.Add(newEntry);
            }

            var array = list.ToArray();

            // The first filtered vault is preselected.
            using (var form = new SelectRepositoryViewController(array, array[0]))
            {
                var res = DialogHelper.RunSheetForController(form);

                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    this.ConnectionModel.Credentials.DaldevelHubVaultName = form.Current.Name;
                    this.ConnectionModel.Credentials.DaldevelHubVaultID = form.Current.IDString;
                    // The stored entry belonged to the previous vault, so it is cleared and must
                    // be chosen again.
                    this.ConnectionModel.Credentials.DaldevelHubEntryID = string.Empty;
                    this.ConnectionModel.Credentials.DaldevelHubEntryName = string.Empty;
                }
            }
        }
        
        #endregion

        #region Outlets

        [Foundation.OutletAttribute]
        Client.Controls.RDMPasswordView pvPassword { get; set; }

        /// <summary>
        /// The null check makes a second call do nothing once the outlet has been disposed and
        /// cleared.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }
        }

        #endregion
    }
}
