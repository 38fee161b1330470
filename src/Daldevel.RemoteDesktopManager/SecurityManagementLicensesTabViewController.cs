/*
 * Manages the license list on a security-management tab. The table shows licenses through an array
 * controller, and an action bar holds add, edit, assign, delete and refresh buttons. Add, edit and
 * assign open a LicenseInfoViewController sheet; when it returns OK, the license is saved.
 * ProcessSaveLicense then reports a failure or logs the change, and on success the license's users
 * are updated. Most actions end by rebuilding the list with a forced cache reset. The KVO property
 * canEdit drives the enabled state of the edit, assign and delete buttons, and it is recalculated
 * from the row count after adds and deletes.
 */
using System;
using System.Windows.Forms;

using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so a nib or storyboard can
    /// create it.
    /// </summary>
    [Register("SecurityManagementLicensesTabViewController")]
    public class SecurityManagementLicensesTabViewController : BaseSecurityManagementViewController
    {
        public SecurityManagementLicensesTabViewController(IntPtr handle) : base(handle) { }
        [Export("initWithCoder:")]
        public SecurityManagementLicensesTabViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Loads the nib of the same name from the main bundle and passes the parent controller to
        /// the base.
        /// </summary>
        public SecurityManagementLicensesTabViewController(SecurityManagementViewController parent) : base("SecurityManagementLicensesTabViewController", NSBundle.MainBundle, parent) { }

        [Outlet]
        private ActionBar acBar { get; set; }

        [Outlet]
        private NSArrayController acLicenseList { get; set; }

        [Outlet]
        private NSTableView tvLicenseList { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and then sets it to null, so a later access sees null
        /// rather than a disposed object.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (tvLicenseList != null)
            {
                tvLicenseList.Dispose();
                tvLicenseList = null;
            }

            if (acLicenseList != null)
            {
                acLicenseList.Dispose();
                acLicenseList = null;
            }

            if (acBar != null)
            {
                acBar.Dispose();
                acBar = null;
            }
        }

        public new SecurityManagementLicensesTabView View
        {
            get { return (SecurityManagementLicensesTabView)base.View; }
        }

        /// <summary>
        /// The base class reaches the list through these overrides, which return the outlets
        /// directly, so both are null until the nib has been loaded.
        /// </summary>
        protected override NSArrayController arrayList
        {
            get { return acLicenseList; }
        }

        protected override NSTableView tableViewList
        {
            get { return tvLicenseList; }
        }

        bool _canEdit;

        /// <summary>
        /// Exported so Cocoa bindings can observe it. The setter wraps the assignment in
        /// WillChangeValue/DidChangeValue; without that, the bound buttons would not notice the
        /// change.
        /// </summary>
        [Export("canEdit")]
        private bool canEdit
        {
            get
            {
                return _canEdit;
            }
            set
            {
                WillChangeValue("canEdit");
                _canEdit = value;
                DidChangeValue("canEdit");
            }
        }

        /// <summary>
        /// Returns the first selected row's license, even when several rows are selected. It
        /// returns null when there is no array controller, no selection, or the selected object is
        /// not a DataSourceLicenseModel.
        /// </summary>
        private DataSourceLicense License
        {
            get
            {
                if (arrayList == null || arrayList.SelectedObjects == null || arrayList.SelectedObjects.Length == 0)
                    return null;

                var v = arrayList.SelectedObjects[0] as DataSourceLicenseModel;

                if (v == null)
                    return null;

                return v.DataSourceLicense;
            }
        }

        /// <summary>
        /// The buttons are added in this order. Add and refresh are left unbound, so they stay
        /// enabled even when the list is empty.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            var butAdd = acBar.AddActionButton(butAdd_Click, NSImage.ImageNamed(NSImageName.AddTemplate), UIResources.butAddUser);
            var butEdit = acBar.AddActionButton(butEdit_Click, NSImage.ImageNamed(NSImageName.ActionTemplate), UIResources.butEdit);
            butEdit.Bind("enabled", this, "canEdit", null);

            var butAssignToUser = acBar.AddActionButton(butAssignToUser_Click, NSImage.ImageNamed(NSImageName.Network), UIResources.butAssignIcon);
            butAssignToUser.Bind("enabled", this, "canEdit", null);

            var butDelete = acBar.AddActionButton(butDelete_Click, NSImage.ImageNamed(NSImageName.RemoveTemplate), UIResources.butDelete);
            butDelete.Bind("enabled", this, "canEdit", null);

            var butRefresh = acBar.AddActionButton(butRefresh_Click, NSImage.ImageNamed(NSImageName.RefreshTemplate), UIResources.butRefresh);

            // canEdit depends only on the row count, not on the selection. For example, 0 rows
            // gives false and 3 rows gives true.
            canEdit = this.arrayList.ArrangedObjects().Length >= 1;
        }

        /// <summary>
        /// Returns false only for Failed, after showing the error. Added and Edited are logged, and
        /// any other result returns true without logging. Callers update license users only when
        /// this returns true.
        /// </summary>
        public bool ProcessSaveLicense(DataSourceLicense license, SaveDataRowResult saveDataRowResult)
        {
            switch (saveDataRowResult)
            {
                case SaveDataRowResult.Failed:
                    Msg.ShowError(MsgResources.UnableToSaveRepository);
                    return false;

                case SaveDataRowResult.Added:
                    SecurityManager.LogLicenseAdded(license);
                    break;

                case SaveDataRowResult.Edited:
                    SecurityManager.LogLicenseEdited(license);
                    break;
            }

            return true;
        }

        public override void RefreshDataList(bool forceRefresh)
        {
            if (forceRefresh)
            {
                ConnectionManager.ResetCache();
            }

            // Builds a new model from scratch and carries over the old model's selection indexes.
            SimpleArrayModel newModel = new SimpleArrayModel();

            foreach (var license in this.SecurityManager.GetLicenses())
            {
                newModel.InsertObject(new DataSourceLicenseModel(license));
            }

            if (this.ListModel != null)
            {
                newModel.SelectionIndexes = this.ListModel.SelectionIndexes;
            }

            // The array controller's selection is saved before ListModel is replaced and reapplied
            // afterwards. It is kept by row index, not by license, so if an earlier row
            // disappears, the same index will point at a different license.
            NSIndexSet selectedIndexes = null;
            if (this.acLicenseList != null)
            {
                selectedIndexes = this.acLicenseList.SelectionIndexes;
            }

            this.ListModel = newModel;

            if (selectedIndexes != null)
            {
                this.acLicenseList.SelectionIndexes = selectedIndexes;
            }
        }

        private void butAdd_Click(object sender, EventArgs e)
        {
            DataSourceLicense license = new DataSourceLicense();
            // Wraps a new, empty license. A cancelled sheet returns from inside the using block,
            // which also skips the refresh below.
            using (var licenseInfoController = new LicenseInfoViewController(new DataSourceLicenseModel(license), this.SecurityManager, true))
            {
                var sheetResult = DialogHelper.RunSheetForController(licenseInfoController);
                if (sheetResult != DialogResult.OK)
                    return;

                var saveDataRowResult = this.SecurityManager.SaveLicense(license);
                if (ProcessSaveLicense(license, saveDataRowResult))
                {
                    // Users are keyed by the license's Serial as it stands after the save.
                    this.SecurityManager.UpdateLicenseUsers(license.Serial, licenseInfoController.Users);
                }
            }
            RefreshDataList(true);
            // Recalculated because adding can move the row count from 0 to 1.
            canEdit = this.arrayList.ArrangedObjects().Length >= 1;
        }

        private void butEdit_Click(object sender, EventArgs e)
        {
            // License is read again from the selection each time it is used below.
            if (this.License == null)
                return;

            using (var licenseInfoController = new LicenseInfoViewController(new DataSourceLicenseModel(this.License), this.SecurityManager))
            {
                var sheetResult = DialogHelper.RunSheetForController(licenseInfoController);
                if (sheetResult != DialogResult.OK)
                    return;

                var saveDataRowResult = this.SecurityManager.SaveLicense(this.License);

                if (ProcessSaveLicense(this.License, saveDataRowResult))
                {
                    this.SecurityManager.UpdateLicenseUsers(this.License.Serial, licenseInfoController.Users);
                }
            }
            // canEdit is not recalculated here, because editing does not change the row count.
            RefreshDataList(true);
        }

        private void butDelete_Click(object sender, EventArgs e)
        {
            var license = License;

            if (license == null)
                return;

            // Deletes only after the user answers Yes.
            var msgResult = Msg.Question(MsgResources.DoYouReallyWantToDeleteThisLicense);
            if (msgResult != DialogResult.Yes)
                return;

            // The deletion is logged only when DeleteLicense reports success, but the list is
            // refreshed either way.
            if (this.SecurityManager.DeleteLicense(license))
            {
                this.SecurityManager.LogLicenseDeleted(license);
            }
            RefreshDataList(true);
            // For example, deleting the only row leaves 0 rows, which disables edit, assign and
            // delete.
            canEdit = this.arrayList.ArrangedObjects().Length >= 1;
        }

        private void butAssignToUser_Click(object sender, EventArgs e)
        {
            if (this.License == null)
                return;

            // Uses the same save and user-update path as edit, but opens the sheet with the extra
            // arguments false and 1.
            using (var licenseInfoController = new LicenseInfoViewController(new DataSourceLicenseModel(this.License), this.SecurityManager, false, 1))
            {
                var sheetResult = DialogHelper.RunSheetForController(licenseInfoController);
                if (sheetResult != DialogResult.OK)
                    return;

                var saveDataRowResult = this.SecurityManager.SaveLicense(this.License);
                if (ProcessSaveLicense(this.License, saveDataRowResult))
                {
                    this.SecurityManager.UpdateLicenseUsers(this.License.Serial, licenseInfoController.Users);
                }
            }
            RefreshDataList(true);
        }

        private void butRefresh_Click(object sender, EventArgs e)
        {
            // Forces a connection cache reset before reloading.
            RefreshDataList(true);
        }
    }
}
