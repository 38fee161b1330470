/*
 * Lets the user pick one security group for a batch edit, or leave the group unset, and enables
 * the dialog's OK button only when that choice is complete. The constructor stores the starting
 * group, and AwakeFromNib loads the groups into the array controller, starts observing its
 * selection and then applies the starting group. The private HasSelection flag and the
 * controller's selection together decide what the SecurityGroup property returns and whether OK is
 * enabled.
 */
namespace Daldevel.RemoteDesktopManager
{
    using System;
    using System.Linq;
    using AppKit;
    using Client;
    using Client.Scaffolds;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Foundation;

    /// <summary>
    /// Batch edit security group view controller.
    /// </summary>
    [Register("BatchEditSecurityGroupViewController")]
    public partial class BatchEditSecurityGroupViewController : BaseViewController
    {
        private NSArrayController securityGroupsController;
        /// <summary>
        /// Starting group; only the Guid constructor sets it, so the other constructors leave
        /// Guid.Empty, which opens the view with no group chosen.
        /// </summary>
        private readonly Guid securityGroup;
        private bool hasSelection;

        #region Constructors

        public BatchEditSecurityGroupViewController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BatchEditSecurityGroupViewController(NSCoder coder)
            : base(coder)
        {
        }

        public BatchEditSecurityGroupViewController(Guid securityGroup)
            : base("BatchEditSecurityGroupViewController", NSBundle.MainBundle)
        {
            this.securityGroup = securityGroup;
        }

        #endregion

        #region Properties

        [Outlet]
        private NSArrayController acSecurityGroups
        {
            get => this.securityGroupsController;
            set => this.securityGroupsController = value;
        }

        public Guid SecurityGroup
        {
            get
            {
                // With HasSelection off the result is Guid.Empty whatever row the controller still
                // holds, so "no group" wins over a stale selection.
                if (!this.HasSelection)
                {
                    return Guid.Empty;
                }

                if (this.acSecurityGroups.SelectedObjects.Count() == 0)
                {
                    return Guid.Empty;
                }

                // Only the first selected row counts.
                return (this.acSecurityGroups.SelectedObjects[0] as GroupInfoEntityModel).GroupInfoEntity.ID;
            }
            private set
            {
                // Guid.Empty means "no group": the flag is cleared and the rows are deselected;
                // any other id turns the flag on and selects the matching row.
                if (value == Guid.Empty)
                {
                    this.HasSelection = false;
                    this.acSecurityGroups.SelectionIndexes = new NSIndexSet();
                }
                else
                {
                    this.HasSelection = true;
                    this.SelectItem(value);
                }
            }
        }

        public new BatchEditSecurityGroupView View => (BatchEditSecurityGroupView)base.View;

        [Export("hasSelection")]
        private bool HasSelection
        {
            get => this.hasSelection;
            set
            {
                // The Will/DidChangeValue pair lets bindings on "hasSelection" see the change;
                // OnSelectionChange runs inside it so the OK button follows the new flag at once.
                this.WillChangeValue("hasSelection");
                this.hasSelection = value;

                if (!value)
                {
                    this.acSecurityGroups.SelectionIndexes = new NSIndexSet();
                }

                this.OnSelectionChange();
                this.DidChangeValue("hasSelection");
            }
        }

        #endregion

        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The rows must be loaded before the starting group is applied, or SelectItem would
            // find nothing to select.
            this.FillSecurityGroups();
            this.acSecurityGroups.AddObserver(this, "selection", NSKeyValueObservingOptions.New, IntPtr.Zero);
            // Going through the setter also sets the OK button state; for example, a non-empty
            // group on a data source that is not advanced finds no row, so the selection is
            // cleared and OK stays disabled.
            this.SecurityGroup = this.securityGroup;
        }

        protected override void Dispose(bool disposing)
        {
            this.acSecurityGroups.RemoveObserver(this, "selection", IntPtr.Zero);
            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
        {
            // Only selection changes from this view's array controller are handled here;
            // everything else goes to the base class.
            if (keyPath == "selection")
            {
                if (control == this.acSecurityGroups)
                {
                    this.OnSelectionChange();
                    return;
                }
            }

            base.ObserveValue(keyPath, control, change, context);
        }

        #endregion

        #region Private methods

        private void ReleaseDesignerOutlets()
        {
            if (this.acSecurityGroups != null)
            {
                this.acSecurityGroups.Dispose();
                this.acSecurityGroups = null;
            }
        }

        private void FillSecurityGroups()
        {
            // On a data source that is not advanced the list is left as it is, empty on first
            // load.
            if (!Kernel.ConnectionService.DataSource.IsAdvancedDataSource)
            {
                return;
            }

            GroupInfoEntity[] securityGroups;
            // No user id or an administrator gets every group; any other user gets only the groups
            // returned for that user's id.
            if (!Kernel.SecurityService.UserInfoID.HasValue || Kernel.SecurityService.IsAdministrator)
            {
                securityGroups = Kernel.GroupInfoService.GetAllGroupInfos();
            }
            else
            {
                securityGroups = Kernel.GroupInfoService.GetGroupInfos(Kernel.SecurityService.UserInfoID.Value);
            }

            // Existing rows are removed first, so refilling does not duplicate entries.
            this.acSecurityGroups.Remove(this.acSecurityGroups.ArrangedObjects());
            foreach (GroupInfoEntity securityGroup in securityGroups)
            {
                this.acSecurityGroups.AddObject(new GroupInfoEntityModel(securityGroup));
            }
        }

        private void SelectItem(Guid id)
        {
            // Linear search by id over the arranged order; the match's position is the index that
            // gets selected.
            GroupInfoEntityModel[] groupInfos = this.acSecurityGroups.ArrangedObjects().Cast<GroupInfoEntityModel>().ToArray();
            for (int i = 0; i < groupInfos.Length; i++)
            {
                if (groupInfos[i].GroupInfoEntity.ID == id)
                {
                    this.acSecurityGroups.SelectionIndexes = new NSIndexSet(i);
                    return;
                }
            }
            // An id not in the list clears the selection and does not keep a previous row.
            this.acSecurityGroups.SelectionIndexes = new NSIndexSet();
        }

        private void OnSelectionChange()
        {
            // OK is enabled in "no group" mode, or when a row is actually selected while a group
            // is required.
            this.DialogHost.OKButton.Enabled = !this.hasSelection || this.acSecurityGroups.SelectedObjects.Count() > 0;
        }

        #endregion
    }
}
