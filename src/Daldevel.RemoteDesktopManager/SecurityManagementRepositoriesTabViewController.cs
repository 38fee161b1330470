/*
 * Shows the repositories as a macOS table tab and runs the add, edit, remove, refresh and
 * rights-assignment actions from its action bar. RefreshDataList rebuilds the list model from
 * SecurityManager.GetAllRepositories, wrapping each entity in a RepositoryListItemModel, and tries
 * to keep the previous selection. Each action handler reads the current row through
 * SelectedRepository and runs a sheet dialog. It then saves or deletes through SecurityManager,
 * logs the outcome and forces a refresh. A key-value observer on the array controller's
 * selectedObjects keeps isDefault current, and bindings hide or disable buttons from it.
 * AwakeFromNib registers that observer and Dispose removes it, so the two must stay paired.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using Kernel = Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SecurityManagementRepositoriesTabViewController")]
	public partial class SecurityManagementRepositoriesTabViewController : BaseSecurityManagementViewController
	{
        /// <summary>
        /// Backing field for isDefault; it is only written through the property setter, so bound
        /// controls receive change notifications.
        /// </summary>
        private bool _isDefault;

        public SecurityManagementRepositoriesTabViewController (IntPtr handle) : base (handle)
		{
		}

	    [Export("initWithCoder:")]
        public SecurityManagementRepositoriesTabViewController(NSCoder coder) : base(coder)
		{
		}

        /// <summary>
        /// Builds the tab in code with the localized repositories title, the main bundle and the
        /// owning security management controller.
        /// </summary>
        public SecurityManagementRepositoriesTabViewController(SecurityManagementViewController parent) : base(UIResources.RepositoriesTab_Title, NSBundle.MainBundle, parent)
        {
        }

        public new SecurityManagementRepositoriesTabView View
        {
            get { return (SecurityManagementRepositoriesTabView)base.View; }
        }

        protected override NSArrayController arrayList
        {
            get { return acList; }
        }

        protected override NSTableView tableViewList
        {
            get { return tvList; }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            var addButton = abActions.AddActionButton(OnAddClick, NSImage.ImageNamed(NSImageName.AddTemplate), UIResources.butAddRepository);

            var removeButton = abActions.AddActionButton(OnRemoveClick, NSImage.ImageNamed(NSImageName.RemoveTemplate), UIResources.butRemove);
            // The remove button's visibility follows acList's selectedObjects through
            // HasSelectionTransformer.
            removeButton.Bind("hidden", acList, "selectedObjects",
                NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            // Enabled is bound to isDefault through the negate transformer, so remove is disabled
            // while the selected repository has an empty Guid as its ID.
            removeButton.Bind("enabled", this, "isDefault", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));

            var editButton = abActions.AddActionButton(OnEditClick, NSImage.ImageNamed(NSImageName.ActionTemplate), UIResources.butEdit);
            editButton.Bind("hidden", acList, "selectedObjects",
                NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

            var mnuAssignUsers = new ActionBar.MenuItem(UIResources.mnuAssignUsers, OnEditUserRepositoryRight);
            mnuAssignUsers.NativeItem.Bind("hidden", acList, "selectedObjects",
                NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

            var mnuAssignRoles = new ActionBar.MenuItem(UIResources.mnuAssignRoles, OnEditRoleRepositoryRight);
            mnuAssignRoles.NativeItem.Bind("hidden", acList, "selectedObjects",
                NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

            var actionRightButton = abActions.AddMenuButton(NSImage.ImageNamed("menu"), mnuAssignUsers, mnuAssignRoles);

            var refreshButton = abActions.AddActionButton(OnRefreshClick, NSImage.ImageNamed(NSImageName.RefreshTemplate), UIResources.butRefresh);
            // Registered with key path selectedObjects and a zero context; Dispose removes it with
            // the same key path and context.
            acList.AddObserver(this, "selectedObjects", NSKeyValueObservingOptions.New, IntPtr.Zero);
            arrayList.SortDescriptors = new NSSortDescriptor[]{new NSSortDescriptor("Name", true)};
            // Selecting the first row after sorting by Name changes selectedObjects, which reaches
            // ObserveValue and computes isDefault for that row.
            arrayList.SelectionIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            // The observer is removed before base disposal so acList no longer sends notifications
            // to this controller.
            acList.RemoveObserver(this, "selectedObjects", IntPtr.Zero);
            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
        {
            // Only selectedObjects changes coming from acList are handled here; any other
            // notification goes to the base implementation.
            if ((string) keyPath == "selectedObjects")
            {
                if (control == acList)
                {
                    var id = this.SelectedRepository;
                    // For example, a selected repository whose ID is Guid.Empty gives true, and
                    // remove is disabled; no selection gives false.
                    this.isDefault = id != null && id.ID == Guid.Empty;
                    return;
                }
            }

            base.ObserveValue(keyPath, control, change, context);
        }

        /// <summary>
        /// Returns the entity of the first selected row only, even when several rows are selected.
        /// It returns null when there is no array controller, no selection, or the row is not a
        /// RepositoryListItemModel.
        /// </summary>
        private RepositoryEntity SelectedRepository
        {
            get
            {
                if (this.arrayList != null && this.arrayList.SelectedObjects != null && this.arrayList.SelectedObjects.Length > 0)
                {
                    var item = this.arrayList.SelectedObjects[0] as RepositoryListItemModel;

                    if (item != null)
                    {
                        return item.Repository.Repository;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Exported so the binding in AwakeFromNib can bind to the key isDefault.
        /// </summary>
        [Export("isDefault")]
        private bool isDefault
        {
            get { return _isDefault; }
            set
            {
                // The Will/DidChangeValue pair around the write is what makes bound controls pick
                // up the new value.
                WillChangeValue("isDefault");
                _isDefault = value;
                DidChangeValue("isDefault");
            }
        }


        /// <summary>
        /// Returns false only for Error, after showing a message. Created and Modified are logged
        /// and return true, and any other result returns true without logging.
        /// </summary>
        public bool ProcessSaveRepository(RepositoryEntity repository, SaveDataRowResult saveDataRowResult)
        {
            switch (saveDataRowResult)
            {
                case SaveDataRowResult.Error:
                    Kernel.UIService.ShowErrorMessage(MsgResources.UnableToSaveRepository);
                    return false;
                case SaveDataRowResult.Created:
                    SecurityManager.LogRepositoryAdded(repository);
                    break;
                case SaveDataRowResult.Modified:
                    SecurityManager.LogRepositoryEdited(repository);
                    break;
            }

            return true;
        }

        public override void RefreshDataList(bool forceRefresh)
        {
            // When repositories are unsupported it returns before touching the model or the column
            // bindings.
            if (!SecurityManager.IsRepositorySupported) return;

            // A forced refresh clears the connection cache before the repositories are read.
            if (forceRefresh) ConnectionManager.ResetCache();
            var repositories = SecurityManager.GetAllRepositories();

            var items = repositories.Select(x => new RepositoryListItemModel(x));

            var model = new SimpleArrayModel();
            model.ContentArray = items.ToNSMutableArray();

            if (this.ListModel != null)
            {
                // The selection indexes of the previous model are copied into the new one.
                model.SelectionIndexes = this.ListModel.SelectionIndexes;
            }

            // The array controller's selection is captured before ListModel is replaced and
            // reapplied afterwards. These are row positions, so if rows shift, a different
            // repository can end up selected.
            NSIndexSet selected = null;

            if (this.arrayList != null)
                selected = this.arrayList.SelectionIndexes;

            this.ListModel = model;

            if (selected != null)
                this.arrayList.SelectionIndexes = selected;

            // The columns are rebuilt on every refresh; each DataPropertyName names the key shown
            // in that column.
            this.ColumnBindings = new[]
            {
                new ColumnBinding
                {
                    Name = "colGridRepositoryName",
                    HeaderText = UIResources.gbName,
                    DataPropertyName = "Name",
                    Width = 250f

                },
                new ColumnBinding()
                {
                    Name = "colGridRepositoryDescription",
                    HeaderText = UIResources.gbDescription,
                    DataPropertyName = "Description",
                    Width = 250f
                }
            };
        }

        /// <summary>
        /// The role menu passes true and the user menu passes false. The parent reloads its data
        /// only when the sheet returns OK.
        /// </summary>
        private void OpenRepositoryRight(bool isRoleMode = true)
        {
            RepositoryEntity repository = this.SelectedRepository;;

            if (repository == null) return;

            var form = new RepositoryAssignViewController(new RepositoryEntityModel(repository), isRoleMode, SecurityManager);
            var result = DialogHelper.RunSheetForController(form);
            if (result == DialogResult.OK)
                Parent.RefreshData();
        }

        private void OnAddClick(object sender, EventArgs args)
        {
            // An expired data source blocks adding before any dialog is shown.
            if (SecurityManager.IsDataSourceExpired)
            {
                Kernel.UIService.ShowExpiredSubscriptionMessage();
                return;
            }

            // The ID is assigned before the dialog so the saved row can be found again by ID after
            // the refresh.
            var repository = new RepositoryEntity()
                             {
                                 ID = Guid.NewGuid(),
                             };

            var model = new RepositoryEntityModel(repository);
            var dialog = DialogHelper.RunSheetForController(new RepositoryInfoViewController(model));
            // Any result other than OK leaves nothing saved.
            if (dialog != DialogResult.OK) return;

            var saveResult = SecurityManager.SaveRepository(repository);

            bool res = ProcessSaveRepository(repository, saveResult);

            // The list is refreshed whether or not the save succeeded.
            this.RefreshDataList(true);

            // This finds the new repository by ID in the refreshed content and selects it; if no
            // row matches, the selection is left as the refresh set it.
            var itemToSelect = ListModel.ContentArray.ToManagedArray<RepositoryListItemModel>().FirstOrDefault(x => x.Repository.Repository.ID == repository.ID);
            if (itemToSelect != null)
                this.arrayList.SelectedObjects = new RepositoryListItemModel[] { itemToSelect };
        }

        private void OnEditClick(object sender, EventArgs args)
        {
            RepositoryEntity repository = this.SelectedRepository;;

            if (repository == null) return;

            var model = new RepositoryEntityModel(repository);
            // The dialog edits a model built around the selected entity, and that same entity is
            // what gets saved.
            var dialog = DialogHelper.RunSheetForController(new RepositoryInfoViewController(model));
            if (dialog != DialogResult.OK) return;

            var saveResult = SecurityManager.SaveRepository(repository);
            ProcessSaveRepository(repository, saveResult);

            this.RefreshDataList(true);
        }

        private void OnRefreshClick(object sender, EventArgs args)
        {
            this.RefreshDataList(true);
        }

        private void OnRemoveClick(object sender, EventArgs args)
        {
            RepositoryEntity repository = this.SelectedRepository;;
            if (repository == null) return;

            // Stays null unless sessions are moved, and is then passed to DeleteRepository as the
            // transfer target.
            Guid? repositoryTargetId = null;

            // A repository with content needs the confirmation sheet to choose an action; Cancel
            // there aborts the removal.
            if (!SecurityManager.IsRepositoryEmpty(repository.ID))
            {
                var repositoryConfirmationViewController = new DeleteRepositoryConfirmationViewController(this.SecurityManager, repository);

                if (DialogHelper.RunSheetForController(repositoryConfirmationViewController) == DialogResult.Cancel)
                    return;

                switch (repositoryConfirmationViewController.Action)
                {
                    // Deleting everything still asks a yes/no question naming the repository, and
                    // No aborts.
                    case RepositoryDeleteAction.DeleteAllSessions:
                        if (Kernel.UIService.ShowYesNoQuestionMessage(string.Format(MsgResources.DoYouReallyWantToDeleteTheRepositoryXAndAllOfItsSessions, repository.Name)) == DialogResult.No)
                            return;
                        break;
                    case RepositoryDeleteAction.MoveSessions:
                        // The target ID is taken from the repository chosen in the sheet before
                        // the final question, which names both repositories.
                        repositoryTargetId = repositoryConfirmationViewController.SelectedRepository.Repository.ID;
                        if (Kernel.UIService.ShowYesNoQuestionMessage(string.Format(MsgResources.DoYouReallyWantToDeleteTheRepositoryXAndTransferTheSessionsToY, repository.Name, repositoryConfirmationViewController.SelectedRepository.Name)) == DialogResult.No)
                            return;
                        break;
                }
            }
            else
            {
                // An empty repository only needs a single yes/no confirmation.
                if (Kernel.UIService.ShowYesNoQuestionMessage(string.Format(MsgResources.DoYouReallyWantToDeleteTheRepositoryX, repository.Name)) == DialogResult.No)
                    return;
            }

            // The deletion is logged only when DeleteRepository returns true, but the list is
            // refreshed either way.
            if (SecurityManager.DeleteRepository(repository.ID, repositoryTargetId))
                SecurityManager.LogRepositoryDeleted(repository);

            this.RefreshDataList(true);
        }

        private void OnEditRoleRepositoryRight(object sender, EventArgs args)
        {
            OpenRepositoryRight(true);
        }
        private void OnEditUserRepositoryRight(object sender, EventArgs args)
        {
            OpenRepositoryRight(false);
        }

        /// <summary>
        /// NSObject wrapper that lets the array controller hold a repository and exposes it under
        /// the key contentObject.
        /// </summary>
        private class RepositoryListItemModel : NSObject
        {
            public RepositoryListItemModel(RepositoryEntity repository)
            {
                Repository = new RepositoryEntityModel(repository);
            }

            [Export("contentObject")]
            public RepositoryEntityModel ContentObject
            {
                get { return Repository; }
            }

            /// <summary>
            /// Set only by the constructor, from the entity passed in.
            /// </summary>
            public RepositoryEntityModel Repository { get; private set; }
        }
    }
}
