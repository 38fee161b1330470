/*
 * Edits a connection credential that points to a named entry of the credential service. The browse
 * action builds a one-column table of the available entry names, shows it in a selection sheet and
 * writes the chosen name into the model's CredentialManagerEntry. The check action only reports
 * whether the stored name exists and never changes the model. A third action launches Keychain
 * Access. OK validation runs the base checks only when the model's credential type is
 * AppleKeychain.
 */
using System;
using System.Windows.Forms;
using Client;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("AppleKeychainCredentialSettingsViewController")]
    [EditorForTypeDescriptor(typeof(AppleKeychainCredentialResolverConnectionTypeDescriptor))]
    public partial class AppleKeychainCredentialSettingsViewController : BaseSettingsViewController
    {
        #region Constructors

        public AppleKeychainCredentialSettingsViewController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AppleKeychainCredentialSettingsViewController(NSCoder coder)
            : base(coder)
        {
        }

        public AppleKeychainCredentialSettingsViewController(IConnectionTypeDescriptor descriptor)
            : base(descriptor, "AppleKeychainCredentialSettingsView", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Properties

        public new AppleKeychainCredentialSettingsView View
        {
            get
            {
                return (AppleKeychainCredentialSettingsView) base.View;
            }
        }

        private CredentialResolverConnectionType CredentialType
        {
            get
            {
                return this.ConnectionModel.Credentials.CredentialType;
            }
        }

        #endregion

        #region Methods

        [Action("butBrowseClick:")]
        private void ButBrowse_Click(NSObject Sender)
        {
            // The table is rebuilt from the credential service on every click, so the sheet always
            // lists the entries available at that moment, showing just the Name column at 600
            // wide.
            var view = new SelectFromListViewController(GetCredentialList(), new[] { new ColumnBinding { DataPropertyName = "Name", HeaderText = UIResources.gbName ,Width = 600 } }, false);

            if (DialogHelper.RunSheetForController(view) == DialogResult.OK)
            {
                var row = view.ListModel.CurrentRow;
                // Pressing OK with no selected row returns early and keeps the stored entry name
                // unchanged.
                if (row == null)
                    return;

                // Name is the only column GetCredentialList creates, so the cell always holds the
                // string that was added as the entry's name.
                this.ConnectionModel.Credentials.CredentialManagerEntry = (String)row["Name"];
            }
        }

        [Action("butCheckClick:")]
        private void BtnCheck_Click(NSObject Sender)
        {
            // Tests whatever name is currently stored, whether typed or picked via browse, and
            // only shows an informational or a warning message.
            if (Kernel.CredentialService.TargetNameExists(this.ConnectionModel.Credentials.CredentialManagerEntry))
                Kernel.UIService.ShowMessage(MsgResources.ThisCredentialIsValid);
            else
                Kernel.UIService.ShowWarningMessage(MsgResources.SorryThisCredentialDoesNotExist, false);
        }

        [Action("butOpenKeychainClick:")]
        private void BtnOpenKeychain_Click(NSObject Sender)
        {
            // Uses the macOS open command with -a, quoting the application name because it
            // contains spaces.
            var window = System.Diagnostics.Process.Start("open", "-a \"Keychain Access.app\"");
        }

        void ReleaseDesignerOutlets()
        {
        }

        /// <summary>
        /// For any credential type other than AppleKeychain, this editor's checks are skipped and
        /// OK is allowed.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (this.CredentialType == CredentialResolverConnectionType.AppleKeychain)
                return base.OnBeforeOKClick();
            return true;
        }

        private DataTable GetCredentialList()
        {
            // With no available entries, the result is an empty table that still defines the Name
            // column, so the selection sheet has a column to bind.
            DataTable dtSource = new DataTable();
            dtSource.Columns.Add("Name", typeof(System.String));
            foreach (var entry in Kernel.CredentialService.GetAvailableEntries())
            {
                dtSource.Rows.Add(entry.Name);
            }

            return dtSource;
        }

        #endregion
    }
}
