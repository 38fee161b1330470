/*
 * Builds a security management dialog. When the nib loads, it assembles a list of tabs and puts
 * each tab's label into a tree model shown in an outline view. It adds each tab's view to a tab
 * view. Users and groups tabs are always present, while repositories, roles, licenses and locked
 * users appear only when the data source or the user's rights allow. The initial type passed to
 * the constructor chooses which row starts selected. A key-value observer on the tree controller's
 * selection keeps CurrentTabIndex current. Dispose stops that observer and disposes every tab
 * controller before the base class tears down the views.
 */
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using System;
using System.Linq;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using DaldevelSecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SecurityManagementViewController")]
    public class SecurityManagementViewController : BaseViewController
    {
        #region Properties

        /// <summary>
        /// Tab pages in the order AwakeFromNib adds them. One loop fills this array, the outline
        /// rows and the tab view items, so index i means the same tab in all three.
        /// </summary>
        private TabPage<BaseSecurityManagementViewController>[] _dataViewControllers;
        /// <summary>
        /// Set only by the type-taking constructor. After the handle or coder constructors it keeps
        /// its default value, Users (0).
        /// </summary>
        private SecurityManagementType _initialSecurityManagementType;
        private SimpleTreeModel _securityManagementTabsNamesModel;
        private nuint _currentTabIndex;
        private readonly ObservingHandler _observingHandler = new ObservingHandler();
        private Managers.ISecurityManager _securityManager;

        #endregion Properties

        #region Outlets

        [Outlet]
        private NSOutlineView ovSecurityManagementTabsNames { get; set; }

        [Outlet]
        private NSTreeController tcSecurityManagementTabs { get; set; }

        [Outlet]
        private NSTabView tvSecurityManagementTabs { get; set; }

        #endregion Outlets

        [Export("currentTabIndex")]
        public nuint CurrentTabIndex
        {
            get => _currentTabIndex;
            // The WillChangeValue/DidChangeValue pair around the assignment lets key-value
            // observers and bindings see the new index; a bare field write would not notify them.
            set
            {
                WillChangeValue("currentTabIndex");
                _currentTabIndex = value;
                DidChangeValue("currentTabIndex");
            }
        }

        [Export("securityManagementTabsNameModel")]
        public SimpleTreeModel SecurityManagementTabsNamesModel
        {
            get => _securityManagementTabsNamesModel;
            // The setter sends no change notification, so bindings that already read the model
            // would not see a replacement.
            set => _securityManagementTabsNamesModel = value;
        }

        /// <summary>
        /// Throws InvalidCastException if the nib's root view is not a SecurityManagementView.
        /// </summary>
        public new SecurityManagementView View => (SecurityManagementView)
            base.View;

        #region Types

        /// <summary>
        /// Used only to choose the initial tab by controller type, not as a tab index. Optional
        /// tabs shift positions: without repository support, Roles sits at index 2 rather than 3.
        /// </summary>
        public enum SecurityManagementType
        {
            Users = 0,
            SecurityGroups = 1,
            Repositories = 2,
            Roles = 3,
            Licenses = 4,
        }

        #endregion Types

        #region Constructors

        public SecurityManagementViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SecurityManagementViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named "SecurityManagementViewController" from the main bundle.
        /// </summary>
        public SecurityManagementViewController(SecurityManagementType initialSecurityManagementType) : base(
            "SecurityManagementViewController", NSBundle.MainBundle)
        {
            _initialSecurityManagementType = initialSecurityManagementType;
        }

        #endregion Constructors

        #region Support Methods

        /// <summary>
        /// Disposes each outlet and nulls it, so repeated calls do nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (ovSecurityManagementTabsNames != null)
            {
                ovSecurityManagementTabsNames.Dispose();
                ovSecurityManagementTabsNames = null;
            }

            if (tcSecurityManagementTabs != null)
            {
                tcSecurityManagementTabs.Dispose();
                tcSecurityManagementTabs = null;
            }

            if (tvSecurityManagementTabs != null)
            {
                tvSecurityManagementTabs.Dispose();
                tvSecurityManagementTabs = null;
            }
        }

        #endregion

        #region Designer

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Without a dialog host this step is skipped; with one, the dialog shows only a single
            // close button.
            if (DialogHost != null)
            {
                DialogHost.OKButton.Title = UIResources.butClose;
                DialogHost.CancelButton.Hidden = true;
            }

            List<TabPage<BaseSecurityManagementViewController>> dataViewControllerTabs =
                new List<TabPage<BaseSecurityManagementViewController>>();

            dataViewControllerTabs.Add(new TabPage<BaseSecurityManagementViewController>(UIResources.gbUsers,
                new SecurityManagementUsersTabViewController(this)));
            dataViewControllerTabs.Add(new TabPage<BaseSecurityManagementViewController>(UIResources.gbSecurityGroups,
                new SecurityManagementGroupsTabViewController(this)));
            if (Kernel.RepositoryService.IsSupported)
            {
                dataViewControllerTabs.Add(new TabPage<BaseSecurityManagementViewController>(UIResources.gbRepositories,
                    new SecurityManagementRepositoriesTabViewController(this)));
            }

            if (Kernel.SecurityService.IsRoleSupported) //Show only if feature is compatible with current data source
            {
                dataViewControllerTabs.Add(new TabPage<BaseSecurityManagementViewController>(UIResources.gbRoles,
                    new SecurityManagementRolesTabViewController(this)));
            }

            // The licenses tab needs both manager support and AllowViewLicenses.
            if (SecurityManager.IsLicensesSupported)
            {
                if (AllowViewLicenses)
                {
                    dataViewControllerTabs.Add(new TabPage<BaseSecurityManagementViewController>(UIResources.gbLicense,
                        new SecurityManagementLicensesTabViewController(this)));
                }
            }

            // The locked-user tab is added only for a SingleHeadlessDataBase data source.
            if (Managers.ConnectionManager.DataSource.DataSourceType ==
                             DataSourceType.SingleHeadlessDataBase)
            {
                dataViewControllerTabs.Add(new TabPage<BaseSecurityManagementViewController>(UIResources.lblUserLocked, new SecurityManagementUserLockedTabViewController(this)));
            }

            _dataViewControllers = dataViewControllerTabs.ToArray();

            ovSecurityManagementTabsNames.Delegate =
                new SecurityManagementTabsNamesDataDelegate();

            nfloat tabWidth = View.Frame.Height;
            nfloat tabHeight = View.Frame.Width;
            int selectedRow = 0;

            for (int i = 0; i < _dataViewControllers.Length; i++)
            {
                TabPage<BaseSecurityManagementViewController> tabPage = _dataViewControllers[i];
                SecurityManagementTabsNamesModel.InsertObject(new TreeNode(tabPage.Label.ToNSString()));

                NSTabViewItem tabViewItem = new NSTabViewItem();
                tabViewItem.View = tabPage.ViewController.View;

                // Each tab's view size plus fixed margins gives its minimum. For example, a view
                // 500 wide and 300 tall needs at least 649 by 340.
                nfloat tabMinHeight = tabViewItem.View.Frame.Height + 40;
                nfloat tabMinWidth = tabViewItem.View.Frame.Width + 149;

                if (tabWidth < tabMinHeight)
                    tabWidth = tabMinHeight;

                if (tabHeight < tabMinWidth)
                    tabHeight = tabMinWidth;

                tvSecurityManagementTabs.Add(tabViewItem);

                // The initial tab is matched by controller type because optional tabs move
                // indices. If the requested tab was not added, for example Licenses without
                // rights, selectedRow stays 0 and the first tab is selected.
                if (tabPage.ViewController is SecurityManagementUsersTabViewController &&
                    _initialSecurityManagementType == SecurityManagementType.Users
                    || tabPage.ViewController is SecurityManagementGroupsTabViewController &&
                    _initialSecurityManagementType == SecurityManagementType.SecurityGroups
                    || tabPage.ViewController is SecurityManagementRepositoriesTabViewController &&
                    _initialSecurityManagementType == SecurityManagementType.Repositories
                    || tabPage.ViewController is SecurityManagementRolesTabViewController &&
                    _initialSecurityManagementType == SecurityManagementType.Roles
                    || tabPage.ViewController is SecurityManagementLicensesTabViewController &&
                    _initialSecurityManagementType == SecurityManagementType.Licenses)
                {
                    selectedRow = i;
                }

                // This is assigned on every pass, so after the loop it holds the largest width and
                // height needed by any tab.
                View.PreferredSize = new CGSize(tabHeight, tabWidth);
            }

            // SelectRow is called with extend true, which keeps the existing selection.
            // Deselecting row 0 first stops it from staying selected beside the chosen row.
            ovSecurityManagementTabsNames.DeselectRow(0);
            ovSecurityManagementTabsNames.SelectRow(selectedRow, true);

            // Reads the top-level row of the tree controller's selection path.
            CurrentTabIndex = tcSecurityManagementTabs.SelectionIndexPath.IndexAtPosition(0);

            // The Initial option runs SelectionChanged once immediately, then again on every
            // selection change.
            _observingHandler.StartObserving(tcSecurityManagementTabs, "selectionIndexPaths",
                NSKeyValueObservingOptions.Initial, SelectionChanged);
        }

        #endregion Designer

        #region General Method

        /// <summary>
        /// A DPS console always allows it; otherwise the ManageUserSecurityGroup right is required.
        /// </summary>
        private bool AllowViewLicenses
        {
            get {
                if (SecurityManager.IsDPSConsole)
                    return true;

                return SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageUserSecurityGroup);
            }
        }

        private Managers.ISecurityManager SecurityManager
        {
            get
            {
                // On first read this falls back to DefaultManager, unless the setter already
                // supplied a manager.
                if (_securityManager == null)
                {
                    _securityManager = DaldevelSecurityManager.DefaultManager;
                }

                return _securityManager;
            }
            set => _securityManager = value;
        }

        /// <summary>
        /// Observing stops first so SelectionChanged cannot run during teardown. Tab controllers
        /// are disposed before the base call, because base disposal destroys the views they own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _observingHandler.Dispose();

            _dataViewControllers?.ForEach(tabPage => tabPage.ViewController?.Dispose());

            _dataViewControllers = null;

            base.Dispose(disposing); // this force ViewController to dispose view and all subview. [DO NOT DISPOSE OBJECT USING ONE OF ITS PROPERTY AFTER ONE OF THOSE CALL]
        }

        /// <summary>
        /// Requires AwakeFromNib to have run and Dispose not yet, since _dataViewControllers is
        /// null outside that window.
        /// </summary>
        public void RefreshData()
        {
            foreach (TabPage<BaseSecurityManagementViewController> tab in _dataViewControllers)
            {
                tab.ViewController.RefreshDataList();
            }
        }

        #endregion General Method

        #region BaseViewController Method

        protected override void Initialize()
        {
            base.Initialize();
            // AwakeFromNib inserts tab names into this model, so it has to exist before then.
            SecurityManagementTabsNamesModel = new SimpleTreeModel();
        }

        #endregion BaseViewController Method

        #region Events Handler

        private void SelectionChanged(string keypath, NSObject nsobject, NSDictionary nsDictionary)
        {
            // The callback arguments are ignored; the index is re-read from the controller each
            // time.
            CurrentTabIndex = tcSecurityManagementTabs.SelectionIndexPath.IndexAtPosition(0);
        }

        #endregion Events Handler

        #region Data Delegate

        private class SecurityManagementTabsNamesDataDelegate : NSOutlineViewDelegate
        {
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                // Every row gets a view made from the "TreeCell" identifier, cast to
                // NSTableCellView.
                return (NSTableCellView)outlineView.MakeView("TreeCell", this);
            }
        }

        #endregion Data Delegate
    }
}
