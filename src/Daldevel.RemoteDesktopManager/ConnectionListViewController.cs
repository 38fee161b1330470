#if MAC
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using AppKit;
using CoreGraphics;
using Foundation;
using System.ComponentModel;
using Daldevel.MMTabBar;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Client;
using Client.Scaffolds;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionListViewController")]
    public partial class ConnectionListViewController : BaseViewController, IConnectionSourceMac, IConnectionSource
    {
        readonly ConnectionListViewModel viewModel = new ConnectionListViewModel();

        readonly ObservingHandler observer = new ObservingHandler();

        /// <summary>
        /// Initializes a new instance of the <see cref="Daldevel.RemoteDesktopManager.ConnectionListViewController"/> class.
        /// </summary>
        /// <param name="handle">Handle.</param>
        public ConnectionListViewController(IntPtr handle)
            : base(handle)
        {
            this.viewModel.ListItemRenamed += this.ViewModel_ListItemRenamed;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Daldevel.RemoteDesktopManager.ConnectionListViewController"/> class.
        /// </summary>
        /// <param name="coder">Coder.</param>
        [Export("initWithCoder:")]
        public ConnectionListViewController(NSCoder coder)
            : base(coder)
        {
            this.viewModel.ListItemRenamed += this.ViewModel_ListItemRenamed;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Daldevel.RemoteDesktopManager.ConnectionListViewController"/> class.
        /// </summary>
        public ConnectionListViewController()
            : base("ConnectionListView", NSBundle.MainBundle)
        {
            this.UseOptionFilter = false;
            this.viewModel.ListItemRenamed += this.ViewModel_ListItemRenamed;
        }

        [Outlet]
        NSMenu connectionContextMenu { get; set; }

        [Outlet]
        ConnectionListOutlineView ovItems { get; set; }

        [Outlet]
        NSTreeController tcItems { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (connectionContextMenu != null) {
                connectionContextMenu.Dispose();
                connectionContextMenu = null;
            }
            if (tcItems != null)
            {
                tcItems.Dispose();
                tcItems = null;
            }
            if (ovItems != null)
            {
                ovItems.Dispose();
                ovItems = null;
            }
        }

        public event EventHandler OnAfterLoadConnections;

        /// <summary>
        /// </summary>
        public bool AllowCredentials
        {
            get { return this.viewModel.AllowCredentials; }
            set { this.viewModel.AllowCredentials = value; }
        }

        /// <summary>
        /// </summary>
        public bool AllowGroups
        {
            get { return this.viewModel.AllowGroups; }
            set { this.viewModel.AllowGroups = value; }
        }

        /// <summary>
        /// </summary>
        public bool AlternatingRow
        {
            get { return ovItems.UsesAlternatingRowBackgroundColors; }
            set { ovItems.UsesAlternatingRowBackgroundColors = value; }
        }

        [Export("arrangedObjects")]
        public List ArrangedObjects => this.viewModel.List;

        private NSBorderType borderType;
        public NSBorderType BorderType
        {
            get { return this.borderType; }
            set {
                if (this.borderType != value)
                {
                    this.borderType = value;
                    if (ovItems != null)
                    {
                        ovItems.EnclosingScrollView.BorderType = this.borderType;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current connection.
        /// </summary>
        /// <value>The current connection.</value>
        public Connection CurrentConnection
        {
            get
            {
                var result = this.CurrentConnections;
                if (result.Length == 0)
                {
                    return null;
                }
                else
                {
                    return result[0];
                }
            }
        }

        /// <summary>
        /// Gets the current connection model where <see cref="Connection"/> is not null.
        /// </summary>
        /// <value>The current connection model.</value>
        public ConnectionModel CurrentConnectionModel {
            get { 
                return this.CurrentConnection == null ? null : new ConnectionModel(this.CurrentConnection);
            }
        }

        /// <summary>
        /// Gets all the currently selected connection.
        /// </summary>
        /// <value>The current connections.</value>
        public Connection[] CurrentConnections
        {

            get
            {
                if (this.HasSelectedNodes)
                {
                    List<Connection> foundConnections = new List<Connection>();

                    foreach (NSObject node in this.SelectedNodes)
                    {
                        if (node is ITagNode)
                        {
                            var connection = ((ITagNode)node).Tag as Connection;
                            if (connection != null)
                            {
                                foundConnections.Add(connection);
                            }
                        }
                    }

                    return foundConnections.ToArray();
                }
                return new Connection[0];
            }
        }

        /// <summary>
        /// Gets all the currently selected connections, including <see cref="Connection"/>'s with type group.
        /// </summary>
        /// <value>The current connections with groups.</value>
        public Connection[] CurrentConnectionsWithGroups {
            get { 
                return this.CurrentConnections;
            }
        }

        /// <summary>
        /// Gets the current connection with group.
        /// </summary>
        /// <value>The current connection with group.</value>
        public Connection CurrentConnectionWithGroup {
            get { 
                if (this.CurrentConnectionsWithGroups.Length == 0) {
                    return null;
                }

                return this.CurrentConnectionsWithGroups[0];
            }
        }

        /// <summary>
        /// Gets the current connection which will be Focused when the view is restored after desable
        /// </summary>
        /// <value>The current connection with group.</value>
        public Connection CurrentFocusedConnection {
            get {
                return this.CurrentConnection;
            }
        }

        /// <summary>
        /// </summary>
        public string CurrentGroup
        {
            get
            {
                if (this.CurrentConnection != null)
                {
                    return this.CurrentConnection.GroupMain;
                }

                return this.LoadedGroup;
            }
        }

        /// <summary>
        /// Gets the current group connection.
        /// </summary>
        /// <value>The current connection group.</value>
        public Connection CurrentGroupConnection
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the current selected nodes.
        /// </summary>
        /// <value>The current selected nodes.</value>
        public ITreeListNode[] CurrentSelectedNodes
        {
            get { return null; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseConnectionDataSource DataSource
        {
            get { return this.dataSource ?? Kernel.DataSourceService.DataSource; }
            set { this.dataSource = value; }
        }
        BaseConnectionDataSource dataSource;

        public bool IgnoreSubConnection {
            get { return this.viewModel.IgnoreSubConnection; }
            set { this.viewModel.IgnoreSubConnection = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Daldevel.RemoteDesktopManager.IConnectionSource"/> connection root is selected.
        /// </summary>
        /// <value><c>true</c> if is connection root selected; otherwise, <c>false</c>.</value>
        public bool IsConnectionRootSelected
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Daldevel.RemoteDesktopManager.IConnectionSource"/> is group selected.
        /// </summary>
        /// <value><c>true</c> if is group selected; otherwise, <c>false</c>.</value>
        public bool IsGroupSelected
        {
            get { return false; }
        }

        /// <summary>
        /// </summary>
        public string LoadedGroup
        {
            get { return this.viewModel.LoadedGroup; }
            set { this.viewModel.LoadedGroup = value; }
        }

        public bool Loading
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the type of the root.
        /// </summary>
        /// <value>The type of the root.</value>
        public ConnectionRootType RootType
        {
            get { return ConnectionRootType.Connection; }
        }

        /// <summary>
        /// Gets the selected node. May returns null if no node is selected
        /// </summary>
        /// <value>The selected node.</value>
        public TreeListNode SelectedNode
        {
            get
            {
                Kernel.LogService.LogSilentError("Connection2ControllerMac.get_SelectedNode not implemented");
                return null;
            }
        }

        /// <summary>
        /// Gets the selected node key. May return null if no node is selected
        /// </summary>
        /// <value>The selected node key.</value>
        public string SelectedNodeKey
        {
            get
            {
                Kernel.LogService.LogSilentError("Connection2ControllerMac.get_SelectedNode not implemented");
                return null;
            }
        }

        [Export("selectedNodes")]
        public NSObject[] SelectedNodes
        {
            get
            {
                if (this.HasSelectedNodes) {
                    if (this.ovItems.ClickedRow > -1 && this.tcItems.SelectedObjects.Length < 2) {
                        var node = this.ovItems.ItemAtRow(this.ovItems.ClickedRow) as NSTreeNode;
                        if (node == null) {
                            return new NSObject[]{};
                        }
                        var representedObject = node.RepresentedObject;
                        if (representedObject == null || representedObject is ListGroup)
                        {
                            return new NSObject[]{};
                        }
                        return new[] { representedObject };
                    }

                    return this.tcItems.SelectedObjects;   
                }

                return new NSObject[]{ };
            }
        }

        bool HasSelectedNodes {
            get { 
                if (this.ovItems != null && this.tcItems != null) {
                    if (this.ovItems.ClickedRow > -1) {
                        return true;
                    }
                    return this.tcItems.SelectedObjects.Any();
                }
                return false;
            }
        }

        /// <summary>
        /// </summary>
        public bool ShowGroups
        {
            get { return this.viewModel.Group; }
            set { this.viewModel.Group = value; }
        }

        /// <summary>
        /// </summary>
        public bool ShowSubConnectionParentName
        {
            get { return this.viewModel.ShowSubConnectionParentName; }
            set { this.viewModel.ShowSubConnectionParentName = value; }
        }

        public bool UseOptionFilter
        {
            get { return this.viewModel.UseOptionFilter; }
            set { this.viewModel.UseOptionFilter = value; }
        }

        /// <summary>
        /// Gets the view casted as a ConnectionView
        /// </summary>
        /// <value>The view.</value>
        public new ConnectionListView View
        {
            get
            {
                return (ConnectionListView)base.View;
            }
        }

        /// <summary>
        /// Normalizes the double click sent by the NSTableView, called when awaking from nib load
        /// </summary>
        public override void AwakeFromNib()
        {
            this.connectionContextMenu.Delegate = new SessionMenuDelegate(this.sessionMenuManager);
            this.ovItems.Delegate = new ConnectionListOutlineDelegate(this);

            this.ovItems.DoubleClick += NsTableViewOnDoubleClick;

            this.ovItems.Menu = this.connectionContextMenu;

            var arrayController = string.Format(@"{0}.arrangedObjects",
                                                this.ShowGroups ? "grouped" : "ungrouped");
            this.tcItems.Bind("content", this, arrayController, ObjectHelper.NSDictionaryEmpty);

            this.CreateBinding();

            this.observer.StartObserving(this.tcItems, "arrangedObjects", NSKeyValueObservingOptions.Initial, this.OnConnectionsChangedNotification);

            base.AwakeFromNib();
        }

        protected override void Dispose(bool disposing)
        {
            this.observer.Dispose();
            base.Dispose(disposing);
        }

        SessionMenuManager sessionMenuManager;

        /// <summary>
        /// Begins the refresh view.
        /// </summary>
        public void BeginRefreshView(bool checkOnline)
        {
            Kernel.LogService.LogSilentError("ConnectionController.BeginRefreshView: not implemented");
        }

        /// <summary>
        /// Begins the rename.
        /// </summary>
        public void BeginRename() {

            if (!this.HasSelectedNodes) {
                return; 
            }

            NSTreeNode node = null;
            nint clickedRow = -1;

            if (this.ovItems.ClickedRow > -1)
            {
                node = this.ovItems.ItemAtRow(this.ovItems.ClickedRow) as NSTreeNode;
                clickedRow = this.ovItems.ClickedRow;
            }
            else
            {
                var selectedNodes = this.tcItems.SelectedNodes;
                if (!ArrayUtils.IsNullOrEmpty(selectedNodes))
                {
                    node = selectedNodes[0];
                    clickedRow = this.ovItems.RowForItem(node);
                }
            }

            if (node == null)
            {
                return;
            }

            var item = node.RepresentedObject as ListItem;
            if (item == null || !this.CheckCanRenameListItem(item))
            {
                return;
            }

            var frame = this.ovItems.GetCellFrame(2, clickedRow);

            //Touch needed apparently, from: http://stackoverflow.com/questions/6554501/nstableview-nscell-starttrackingatpoint
            //               http://stackoverflow.com/questions/32725160/nscell-is-there-a-way-to-force-start-editing-without-waiting-for-a-mouse-down
            NSEvent theEvent = NSEvent.MouseEvent(NSEventType.RightMouseUp, frame.Location, NSEventModifierMask.AlphaShiftKeyMask, 0,
                                                  0, null, 0, 0, 0);
            this.ovItems.EditColumn(2, clickedRow, theEvent, true);
        }

        /// <summary>
        /// Ends the refresh view.
        /// </summary>
        public void EndRefreshView(bool checkOnline)
        {
            Kernel.LogService.LogSilentError("ConnectionController.EndRefreshView: not implemented");
        }

        /// <summary>
        /// Expands the group.
        /// </summary>
        /// <param name="groupName">Group name.</param>
        /// <param name="connectionRootType">Connection root type.</param>
        public void ExpandGroup(string groupName, ConnectionRootType connectionRootType)
        {
            Kernel.LogService.LogSilentError("ConnectionController.ExpandGroup: don't how this should be implemented");
        }

        /// <summary>
        /// Loads the connections.
        /// </summary>
        /// <param name="connections">Connections.</param>
        public void LoadConnections(Connection[] connections)
        {
            Connection oldConnection = this.CurrentConnection; 

            this.viewModel.LoadConnectionList(connections);

            this.SelectConnectionInternal(oldConnection);

            this.ovItems.ExpandAll();

            if (this.OnAfterLoadConnections != null) {
                this.OnAfterLoadConnections (this, EventArgs.Empty);
            }
        }

        public void NotifyCurrentConnectionListChanged()
        {
        }

        /// <summary>
        /// Refreshes the view.
        /// </summary>
        public void RefreshView(bool checkOnline)
        {
            ConnectionSourceHelper.Session.RefreshView(checkOnline);
        }

        public void SelectClickedRow()
        {
            var clickedRow = this.ovItems.ClickedRow;
            if (clickedRow != -1)
            {
                this.ovItems.SelectRow(clickedRow, false);
            }
        }

        public void SelectConnection(Connection connection, bool extendSelection = false)
        {
            this.SelectConnectionInternal(connection, extendSelection);
        }

        void SelectConnectionInternal(Connection connection, bool extendSelection = false) {
            if (connection == null)
            {
                return;
            }

            string groupMain = connection.Group;
            for (int i = 0; i < this.ovItems.RowCount; i++)
            {
                var nsItem = this.ovItems.ItemAtRow(i) as NSTreeNode;
                if (nsItem != null)
                {
                    var nsItemInfo = nsItem.RepresentedObject as ITagNode;
                    if (nsItemInfo != null)
                    {
                        if (nsItemInfo is ListGroup && ((ListGroup)nsItemInfo).Name == groupMain)
                        {
                            this.ovItems.ExpandItem(nsItem);
                            continue;
                        }

                        var itemConnection = nsItemInfo.Tag as Connection;
                        if (itemConnection != null)
                        {
                            if (itemConnection.ID == connection.ID)
                            {
                                this.ovItems.SelectRow(i, extendSelection);
                                this.ovItems.ScrollRowToVisible(i);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the connections.
        /// </summary>
        /// <param name="connections">Connections.</param>
        public void SelectConnections(Connection[] connections)
        {
            var extend = false;
            foreach (var connection in connections)
            {
                this.SelectConnection(connection, extend);
                extend = true;
            }
        }

        /// <summary>
        /// Selects the group.
        /// </summary>
        /// <param name="groupName">Group name.</param>
        /// <param name="connectionRootType">Connection root type.</param>
        public void SelectGroup(string groupName, ConnectionRootType connectionRootType)
        {
        }

        protected override void Initialize()
        {
            this.sessionMenuManager = new SessionMenuManager(SessionMenuMode.Drawers);
            this.sessionMenuManager.Source = this;

            NSTableColumn columnName = new NSTableColumn ();
            columnName.Title = string.Empty;
            base.Initialize();
        }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        /// <param name="currentConnections">Current connection.</param>
        /// <param name="openConnectionMode">Open connection mode.</param>
        protected void OpenConnection(Connection[] currentConnections, OpenConnectionMode openConnectionMode)
        {
            var connectionSource = ConnectionSourceHelper.Session;

            if (connectionSource == null || this.viewModel.ReadOnly && !this.viewModel.AllowOpenConnectionInReadOnly)
            {
                return;
            }

            ConnectionResult result = ActionManager.OpenConnections(currentConnections, openConnectionMode, this, false);
        }

        private void CreateBinding() {
            var imageIndexes = new List<ColumnBinding>();

            foreach (var columnName in this.viewModel.ConnectionColumns) {
                foreach (var item in this.viewModel.AvailableColumns) {
                    if (item.Name == columnName) {
                        imageIndexes.Add(item);
                    }
                }
            }

            for (int i=0; i < imageIndexes.Count; i++) {

                var col =  new NSTableColumn(){ 
                    Identifier = imageIndexes[i].DataPropertyName,
                    Editable = imageIndexes[i].DataPropertyName == "NameTextColumn",
                };
                this.ovItems.AddColumn(col);
                col.HeaderCell.StringValue = imageIndexes[i].HeaderText;


                var value = imageIndexes[i].DataPropertyName == "NameTextColumn" ? 
                    "arrangedObjects.FirstObject.Text" :
                    string.Format ("arrangedObjects.FirstObject.SubItems.{0}.Text", imageIndexes[i].DataPropertyName);

                col.Bind("value", this.tcItems, value, ObjectHelper.NSDictionaryEmpty);
                col.Bind("enabled", this.tcItems, "arrangedObjects.@count", ObjectHelper.NSDictionaryEmpty);
            }

            // set small image list for name column
            var imageAndTextTranformer = new ImageListIndexToImageTransformer(Kernel.ImageService.SmallImageList);
            var nameCol = this.ovItems.TableColumns()[1];
            nameCol.Bind("value", this.tcItems, "arrangedObjects.FirstObject.Image", Foundation.NSDictionary.FromObjectAndKey(imageAndTextTranformer, AppkitConstants.NSValueTransformerBindingOption));

        }

        bool CheckCanRenameListItem(ListItem listItem)
        {
            if (listItem == null)
            {
                return false;
            }

            if (this.ovItems.Hidden)
            {
                return false;
            }

            if (listItem.Tag == null || !Kernel.SecurityService.EnableEdit(CurrentConnectionWithGroup))
            {
                return false;
            }

            var test = Kernel.SecurityService.CanEdit(this.CurrentConnectionWithGroup);
            if (!test.Result)
            {
                ConnectionSourceHelper.ShowCheckSecurityError(test);
                return false;
            }

            var connection = listItem.Tag as Connection;
            var group = listItem.Tag as string;
            if (connection == null)
            {
                return !string.IsNullOrEmpty(group);
            }

            return true;
        }

        void OnConnectionsChangedNotification(string change, NSObject item, NSDictionary changedDictionary)
        {
            this.WillChangeValue("arrangedObjects");
            this.DidChangeValue("arrangedObjects");
        }

        /// <summary>
        /// The delegate method called when a ConnectionList ListItem label is called to rename
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void ViewModel_ListItemRenamed(object sender, RenameListItemEventArgs e)
        {
            if (e.Cancel)
            {
                this.ovItems.ReloadData();
                return;
            }

            var item = e.ListItem as ListItem;
            if (item == null)
            {
                return;
            }

            if (item == null || item.Tag == null || item.Text == null || string.IsNullOrWhiteSpace(item.Text)) {
                return;
            }

            if (item.Tag is Connection) {
                var connection = item.Tag as Connection;
                if (connection.Name == item.Text) {
                    return;
                }
                connection.Name = item.Text;
                if (connection.IsChild)
                {
                    Kernel.ConnectionService.SaveConnection(Kernel.ConnectionService.DataSource, connection.Parent, null, ConnectionDataSourceDestination.All);
                }
                else
                {
                    Kernel.ConnectionService.SaveConnection(Kernel.ConnectionService.DataSource, connection, null, ConnectionDataSourceDestination.All);
                }
                
                ActionManager.RefreshConnections();
            }
        }

        void NsTableViewOnDoubleClick(object sender, EventArgs eventArgs)
        {            
            this.OpenConnection(this.CurrentConnections, OptionManager.Options.NavBarDefaultOpenConnectionMode);
            this.SelectConnectionInternal(this.CurrentConnection);
        }
    }
}
#endif
