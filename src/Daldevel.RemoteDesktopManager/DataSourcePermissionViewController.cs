/*
 * Lets the user edit the permissions of one data source, one editor per right, spread over tabs
 * that are picked from a small tree. AwakeFromNib starts observing the tree controller's
 * selection, builds the tree, loads twenty PermissionEditorView outlets from the current
 * permissions provider and selects the first row. Picking a tree node switches the tab view to the
 * page index stored on that node. When OK is clicked, every editor is checked first; only if all
 * pass does each editor write into a newly fetched provider, which the data source then saves.
 */
using System;
using Foundation;
using AppKit;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourcePermissionViewController")]
    public class DataSourcePermissionViewController : BaseViewController
    {
        /// <summary>
        /// Clone of the data source settings, taken when the view loads.
        /// </summary>
        private DataSourceSettings _oldSettings;
        private readonly BaseConnectionDataSource _dataSource;
        /// <summary>
        /// Owns the key-value observation on tcTabs; it is released in Dispose.
        /// </summary>
        private readonly ObservingHandler _observing = new ObservingHandler();
        readonly Managers.ISecurityManager _securityManager;
        /// <summary>
        /// Editors in the order FillPermissions loads them; validation and saving both walk this
        /// list in that order.
        /// </summary>
        private readonly List<PermissionEditorView> lstViews = new List<PermissionEditorView>();

        /// <summary>
        /// Constructor the native runtime uses when it wraps an existing object handle.
        /// </summary>
        public DataSourcePermissionViewController (nint handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourcePermissionViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named "DataSourcePermissionViewController" from the main bundle and uses
        /// the shared default security manager for every editor.
        /// </summary>
        public DataSourcePermissionViewController(BaseConnectionDataSource dataSource) : base("DataSourcePermissionViewController", NSBundle.MainBundle)
        {
            _dataSource = dataSource;
            _securityManager = SecurityManager.DefaultManager;
        }

        /// <summary>
        /// Casts base.View, so the nib's root view must be a DataSourcePermissionView or this
        /// throws.
        /// </summary>
        public new DataSourcePermissionView View => (DataSourcePermissionView) base.View;

        [Outlet]
        private NSOutlineView ovTabs { get; set; }

        [Outlet]
        private PermissionEditorView peActivityLogs { get; set; }

        [Outlet]
        private PermissionEditorView peAddInRoot { get; set; }

        [Outlet]
        private PermissionEditorView peBuiltIn { get; set; }

        [Outlet]
        private PermissionEditorView peConsoleManagement { get; set; }

        [Outlet]
        private PermissionEditorView peDataSourceSetings { get; set; }

        [Outlet]
        private PermissionEditorView peExport { get; set; }

        [Outlet]
        private PermissionEditorView peForceCheckIn { get; set; }

        [Outlet]
        private PermissionEditorView peImport { get; set; }

        [Outlet]
        private PermissionEditorView peMacroScriptTool { get; set; }

        [Outlet]
        private PermissionEditorView pePasswordTemplate { get; set; }

        [Outlet]
        private PermissionEditorView peRemoteTools { get; set; }

        [Outlet]
        private PermissionEditorView peReports { get; set; }

        [Outlet]
        private PermissionEditorView peRole { get; set; }

        [Outlet]
        private PermissionEditorView peRootProperties { get; set; }

        [Outlet]
        private PermissionEditorView peTemplate { get; set; }

        [Outlet]
        private PermissionEditorView peUser { get; set; }

        [Outlet]
        private PermissionEditorView peVault { get; set; }

        [Outlet]
        private PermissionEditorView peViewAdminLogs { get; set; }

        [Outlet]
        private PermissionEditorView peViewDeleted { get; set; }

        [Outlet]
        private PermissionEditorView peWebManagement { get; set; }

        [Outlet]
        private NSTabView tabsview { get; set; }

        /// <summary>
        /// Backs the navigation tree; its arranged objects are instances of the nested item class.
        /// </summary>
        [Outlet]
        private NSTreeController tcTabs { get; set; }

        /// <summary>
        /// The order matters: observation starts before the tree is filled, so any later selection
        /// change, including SelectRow(0), can switch tabs. The editors are loaded before the first
        /// row is selected.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            _oldSettings = _dataSource.GetDataSourceSettings().Clone();
            _observing.StartObserving(tcTabs, nameof(tcTabs.SelectionIndexPaths), NSKeyValueObservingOptions.New, SelChanged);
            InitNodes();
            FillPermissions();
            // Row 0 is the Vault node, whose tag is 0, so the first tab page is shown at start.
            ovTabs.SelectRow(0, false);
        }

        /// <summary>
        /// Returns false at the first editor that refuses its control values, and nothing is saved.
        /// Because saving happens only after the whole loop, a failure on the last editor still
        /// leaves every right untouched.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            foreach (var p in lstViews)
            {
                if (!p.CanSaveFromControls())
                {
                    return false;
                }
            }

            SavePermissions();
            return true;
        }

        /// <summary>
        /// The right and the manager are set before LoadDataSourcePermission runs, so both are in
        /// place during the load. The editor is then added to lstViews, which makes it part of
        /// validation and saving.
        /// </summary>
        void SetEditorLoad(PermissionEditorView peEditor, SecurityRoleDataSourceRight right,
            Business.Interfaces.IPermissionsProvider rPermission)
        {
            peEditor.DataSourceRight = right;
            peEditor.Manager = _securityManager;
            peEditor.LoadDataSourcePermission(rPermission);
            lstViews.Add(peEditor);
        }

        /// <summary>
        /// Reads one provider from DataSourceManager.DataSource and hands it to all twenty editors.
        /// Each outlet gets a single right, and the outlet names do not always match the enum names
        /// (peAddInRoot is AddChild, peWebManagement is Web).
        /// </summary>
        void FillPermissions()
        {
            var provider = DataSourceManager.DataSource.GetPermissionsProvider();

            SetEditorLoad(peImport, SecurityRoleDataSourceRight.Import, provider);
            SetEditorLoad(peExport, SecurityRoleDataSourceRight.Export, provider);
            SetEditorLoad(peAddInRoot, SecurityRoleDataSourceRight.AddChild, provider);
            SetEditorLoad(peRootProperties, SecurityRoleDataSourceRight.RootEdit, provider);
            SetEditorLoad(peActivityLogs, SecurityRoleDataSourceRight.ReadActivityLogs, provider);
            SetEditorLoad(peReports, SecurityRoleDataSourceRight.Reports, provider);
            SetEditorLoad(peViewDeleted, SecurityRoleDataSourceRight.ViewDeletedItems, provider);
            SetEditorLoad(peViewAdminLogs, SecurityRoleDataSourceRight.ViewLogs, provider);
            SetEditorLoad(peForceCheckIn, SecurityRoleDataSourceRight.ForceCheckInFrom, provider);
            SetEditorLoad(peConsoleManagement, SecurityRoleDataSourceRight.ConsoleUsage, provider);
            SetEditorLoad(peMacroScriptTool, SecurityRoleDataSourceRight.Macros, provider);
            SetEditorLoad(peBuiltIn, SecurityRoleDataSourceRight.BuiltIn, provider);
            SetEditorLoad(peWebManagement, SecurityRoleDataSourceRight.Web, provider);
            SetEditorLoad(peRemoteTools, SecurityRoleDataSourceRight.Tools, provider);
            SetEditorLoad(peUser, SecurityRoleDataSourceRight.User, provider);
            SetEditorLoad(peRole, SecurityRoleDataSourceRight.Role, provider);
            SetEditorLoad(peVault, SecurityRoleDataSourceRight.Vault, provider);
            SetEditorLoad(peDataSourceSetings, SecurityRoleDataSourceRight.DataSourceSettings, provider);
            SetEditorLoad(peTemplate, SecurityRoleDataSourceRight.EntryTemplateEdit, provider);
            SetEditorLoad(pePasswordTemplate, SecurityRoleDataSourceRight.PasswordTemplateEdit, provider);
        }

        /// <summary>
        /// Builds a two-level tree in which each node's tag is a page index of tabsview. Vault is a
        /// parent with tag 0 over Entries 0, Miscellaneous 1 and Tools 2, and Management is a leaf
        /// with tag 3. Selecting Vault and selecting Entries therefore both show page 0.
        /// </summary>
        void InitNodes()
        {
            var vaultChildren = new NSMutableArray
            {
                new item(Properties.UIResources.lblEntries, 0),
                new item(Properties.UIResources.lblMiscellaneous, 1),
                new item(Properties.UIResources.lblTools, 2)
            };

            // NSTreeController reads the exported children, childrenCount and leaf keys of these
            // item objects.
            tcTabs.AddObject(new item(Properties.UIResources.lblVault, 0, vaultChildren));
            tcTabs.AddObject(new item(Properties.UIResources.lblManagement, 3));
        }

        /// <summary>
        /// Callback for SelectionIndexPaths changes; the key, source and change dictionary are
        /// ignored and the current selection is read directly.
        /// </summary>
        void SelChanged(string key, NSObject fromObject, NSDictionary change)
        {
            SelChanged();
        }

        void SelChanged()
        {
            // An empty selection leaves the current tab as it is. With several selected nodes,
            // only the first one decides the tab.
            if (tcTabs.SelectedNodes != null && tcTabs.SelectedNodes.Length > 0)
            {
                // RepresentedObject is the item added in InitNodes, so the cast holds for every
                // node this controller creates.
                item resourceClass = (item) tcTabs.SelectedNodes[0].RepresentedObject;
                tabsview.SelectAt(resourceClass.tag);
            }
        }

        /// <summary>
        /// Fetches a fresh provider instead of reusing the one from FillPermissions. Each editor
        /// writes its right into it in list order, and then the whole provider is saved through
        /// _dataSource.
        /// </summary>
        void SavePermissions()
        {
            var provider = DataSourceManager.DataSource.GetPermissionsProvider();

            foreach (var p in lstViews)
            {
                p.SavePermission(provider);
            }

            _dataSource.SavePermissions(provider);
        }

        protected override void Dispose(bool disposing)
        {
            // Observation is stopped before the base dispose runs, while tcTabs is still alive.
            _observing.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Disposes each designer outlet and sets it to null. The null checks let this run more
        /// than once without disposing an outlet twice.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (ovTabs != null)
            {
                ovTabs.Dispose();
                ovTabs = null;
            }

            if (peAddInRoot != null)
            {
                peAddInRoot.Dispose();
                peAddInRoot = null;
            }

            if (peExport != null)
            {
                peExport.Dispose();
                peExport = null;
            }

            if (peImport != null)
            {
                peImport.Dispose();
                peImport = null;
            }

            if (peRootProperties != null)
            {
                peRootProperties.Dispose();
                peRootProperties = null;
            }

            if (tabsview != null)
            {
                tabsview.Dispose();
                tabsview = null;
            }

            if (tcTabs != null)
            {
                tcTabs.Dispose();
                tcTabs = null;
            }

            if (peActivityLogs != null)
            {
                peActivityLogs.Dispose();
                peActivityLogs = null;
            }

            if (peReports != null)
            {
                peReports.Dispose();
                peReports = null;
            }

            if (peViewDeleted != null)
            {
                peViewDeleted.Dispose();
                peViewDeleted = null;
            }

            if (peViewAdminLogs != null)
            {
                peViewAdminLogs.Dispose();
                peViewAdminLogs = null;
            }

            if (peForceCheckIn != null)
            {
                peForceCheckIn.Dispose();
                peForceCheckIn = null;
            }

            if (peConsoleManagement != null)
            {
                peConsoleManagement.Dispose();
                peConsoleManagement = null;
            }

            if (peBuiltIn != null)
            {
                peBuiltIn.Dispose();
                peBuiltIn = null;
            }

            if (peMacroScriptTool != null)
            {
                peMacroScriptTool.Dispose();
                peMacroScriptTool = null;
            }

            if (peRemoteTools != null)
            {
                peRemoteTools.Dispose();
                peRemoteTools = null;
            }

            if (peWebManagement != null)
            {
                peWebManagement.Dispose();
                peWebManagement = null;
            }

            if (peUser != null)
            {
                peUser.Dispose();
                peUser = null;
            }

            if (peRole != null)
            {
                peRole.Dispose();
                peRole = null;
            }

            if (peVault != null)
            {
                peVault.Dispose();
                peVault = null;
            }

            if (peDataSourceSetings != null)
            {
                peDataSourceSetings.Dispose();
                peDataSourceSetings = null;
            }

            if (peTemplate != null)
            {
                peTemplate.Dispose();
                peTemplate = null;
            }

            if (pePasswordTemplate != null)
            {
                pePasswordTemplate.Dispose();
                pePasswordTemplate = null;
            }
        }

        /// <summary>
        /// Tree node for tcTabs, built on NSObject so Cocoa key-value coding can read it. The
        /// Export attributes publish children, childrenCount, leaf and name. tag is only used from
        /// C# in SelChanged.
        /// </summary>
        private class item : NSObject
        {
            private readonly bool _leaf;
            readonly string _name;
            private readonly int _tag;

            private readonly NSMutableArray _children = new NSMutableArray();

            /// <summary>
            /// Leaf constructor: it keeps the default empty children array, so childrenCount is 0.
            /// </summary>
            public item(string name, int tag)
            {
                _leaf = true;
                _name = name;
                _tag = tag;
            }

            /// <summary>
            /// Parent constructor: it uses the caller's array as its children rather than a copy,
            /// and marks the node as not a leaf.
            /// </summary>
            public item(string name, int tag, NSMutableArray children)
            {
                _name = name;
                _tag = tag;
                _children = children;
                _leaf = false;
            }

            [Export("children")]
            public NSArray Children => _children;

            [Export("childrenCount")]
            public nuint ChildrenCount => _children.Count;

            [Export("leaf")]
            public bool Leaf => _leaf;

            /// <summary>
            /// Exported as "name" so a bound outline column can show it as the node's label.
            /// </summary>
            [Export("name")]
            public string Name => _name;

            /// <summary>
            /// Page index passed to tabsview.SelectAt when this node is selected.
            /// </summary>
            public int tag => _tag;
        }
    }
}
