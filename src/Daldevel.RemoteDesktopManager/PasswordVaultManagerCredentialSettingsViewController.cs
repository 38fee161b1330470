/*
 * Edits a connection credential that refers to a password vault manager entry by uuid. Browse asks
 * the UI service for an entry, stores the returned uuid and refreshes the display name. Check just
 * refreshes the name for the stored uuid. Both paths go through UpdateCredentialEntryName, which
 * writes the result of PVMManager.GetName into PasswordVaultManagerName.
 */
using System;
using System.Windows.Forms;
using Client;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PasswordVaultManagerCredentialSettingsViewController")]
    [EditorForTypeDescriptor(typeof(PasswordVaultManagerCredentialResolverConnectionTypeDescriptor))]
    public partial class PasswordVaultManagerCredentialSettingsViewController : BaseSettingsViewController
    {
        #region Constructors

        public PasswordVaultManagerCredentialSettingsViewController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PasswordVaultManagerCredentialSettingsViewController(NSCoder coder)
            : base(coder)
        {
        }

        public PasswordVaultManagerCredentialSettingsViewController(IConnectionTypeDescriptor descriptor)
            : base(descriptor, "PasswordVaultManagerCredentialSettingsView", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Properties

        public new PasswordVaultManagerCredentialSettingsView View
        {
            get
            {
                return (PasswordVaultManagerCredentialSettingsView)base.View;
            }
        }

        #endregion

        #region Methods

        [Action("butBrowseClick:")]
        private void ButBrowse_Click(NSObject Sender)
        {
            string uuid = Kernel.UIService.ShowSelectPasswordVaultManagerEntry();
            // A null or empty result returns early, leaving both the uuid and the name untouched.
            if (string.IsNullOrEmpty(uuid))
                return;

            this.ConnectionModel.Credentials.PasswordVaultManagerUuid = uuid;

            // The name is refreshed right after the uuid is stored, so the two describe the same
            // entry.
            UpdateCredentialEntryName(this.ConnectionModel.Credentials.PasswordVaultManagerUuid);
        }

        [Action("butCheckClick:")]
        private void BtnCheck_Click(NSObject Sender)
        {
            // Check does no separate validation; its only effect is to overwrite the name with
            // what GetName returns for the stored uuid.
            UpdateCredentialEntryName(this.ConnectionModel.Credentials.PasswordVaultManagerUuid);
        }

        void ReleaseDesignerOutlets()
        {
        }

        private void UpdateCredentialEntryName(string uuid)
        {
            // The result is written without checking, whatever GetName returns, including for an
            // empty or unknown uuid.
            this.ConnectionModel.Credentials.PasswordVaultManagerName = PVMManager.GetName(uuid);
        }

        #endregion
    }
}
