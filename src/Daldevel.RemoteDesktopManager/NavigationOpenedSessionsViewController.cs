/*
 * Lists opened connections from one of three sources (live sessions, log entries or state entries)
 * and turns the user's table selection into Connection objects for the focus and close actions.
 * Session data is rebuilt as a DataTable that is exposed through the key-value-observed ListModel.
 * Log data is copied into an ObservableList, and its change event refills acListGlobal and hands
 * the entries to the LogMenuManager. Both refresh paths clear and refill one ID-to-Connection
 * cache, and CurrentConnections reads its results through that cache. AwakeFromNib must run before
 * any of this, because it creates the state subview, binds the columns, attaches the menus and
 * subscribes to list events.
 */
using System;
using Core;
using Foundation;
using Client;
using Client.Scaffolds;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using static Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager;
using Timer = System.Timers.Timer;


namespace Daldevel.RemoteDesktopManager
{
    [Register("NavigationOpenedSessionsViewController")]
    public partial class NavigationOpenedSessionsViewController : BaseViewController
    {
        /// <summary>
        /// Replaced as a whole on each UpdateEntries call rather than edited in place.
        /// </summary>
        private DataTableModel _listModel;
        /// <summary>
        /// Created on first read by the AvailableOpenedConnectionSources getter.
        /// </summary>
        private NSArray _availableOpenedConnectionSources;
        private OpenedConnectionSource _openedConnectionSource;
        private NavigationEntryStateViewController _stateEntryViewController;
        /// <summary>
        /// Keys are connection IDs as strings. UpdateEntries and UpdateEntriesGlobal each clear and
        /// refill this cache, so a refresh for one source discards the other source's entries. The
        /// session refresh can store null values, which GetSessionConnections skips.
        /// </summary>
        private readonly Dictionary<string, Connection> _connectionsCache = new Dictionary<string, Connection>();
        /// <summary>
        /// Every change raises _listModelGlobal_OnListChanged, which mirrors the contents into
        /// acListGlobal.
        /// </summary>
        private readonly ObservableList<ConnectionLogEntity> _listModelGlobal = new ObservableList<ConnectionLogEntity>();
        private readonly LogMenuManager logMenuManager = new LogMenuManager();

        private readonly Timer _autoRefreshTimer = new Timer();
        /// <summary>
        /// The timer is stopped before being re-enabled or disabled. Its interval is read again
        /// from the options on every assignment, so a changed option takes effect the next time
        /// this property is set.
        /// </summary>
        public bool AutoRefresh
        {
            get { return _autoRefreshTimer.Enabled; }
            set
            {
                _autoRefreshTimer.Stop();
                _autoRefreshTimer.Enabled = value;
                _autoRefreshTimer.Interval = OptionManager.Options.OpenedConnectionAutoRefreshInterval;
            }
        }

        public NavigationOpenedSessionsViewController(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public NavigationOpenedSessionsViewController(NSCoder coder) : base(coder)
        {
        }

        public NavigationOpenedSessionsViewController() : base("NavigationOpenedSessionsViewController", NSBundle.MainBundle)
        {
        }

        [Outlet]
        private NSArrayController acList { get; set; }

        [Outlet]
        private NSArrayController acListGlobal { get; set; }

        [Outlet]
        private NSMenu cmGlobal { get; set; }

        [Outlet]
        private NSMenu cmLocal { get; set; }

        [Outlet]
        private NSView entryStateView { get; set; }

        [Outlet]
        private NSTabView tabsView { get; set; }

        [Outlet]
        private NSTableView tvList { get; set; }

        [Outlet]
        private NSTableView tvListGlobal { get; set; }

        /// <summary>
        /// Releases each outlet and sets it to null, so the null checks in GetSelectedRows and
        /// GetSelectedLogModel return empty results instead of touching disposed objects.
        /// </summary>
        void DisposeOutlets()
        {
            if (acList != null)
            {
                acList.Dispose();
                acList = null;
            }

            if (entryStateView != null)
            {
                entryStateView.Dispose();
                entryStateView = null;
            }

            if (acListGlobal != null)
            {
                acListGlobal.Dispose();
                acListGlobal = null;
            }

            if (cmGlobal != null)
            {
                cmGlobal.Dispose();
                cmGlobal = null;
            }

            if (cmLocal != null)
            {
                cmLocal.Dispose();
                cmLocal = null;
            }

            if (tabsView != null)
            {
                tabsView.Dispose();
                tabsView = null;
            }

            if (tvList != null)
            {
                tvList.Dispose();
                tvList = null;
            }

            if (tvListGlobal != null)
            {
                tvListGlobal.Dispose();
                tvListGlobal = null;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            _autoRefreshTimer.Elapsed += _autoRefreshTimer_Elapsed;
            // The state view controller is created here, and CurrentConnections relies on it in
            // State mode, so that property must not be read before AwakeFromNib.
            _stateEntryViewController = new NavigationEntryStateViewController();
            entryStateView.AddSubview(_stateEntryViewController.View);

            // Data property names must match the column names UpdateEntries adds to its DataTable
            // (ID, Title, StartTime, OpenedMode). The icon column binds to the ID, and each
            // binding is applied to tvList through acList.
            var columns = new[]
            {
                new ImageColumnBinding { Name = "_iconColumn", HeaderText = Properties.UIResources.gbType, DataPropertyName = nameof(Business.OpenedConnection.ID), Width = 32, FromConnectionID = true},
                new ColumnBinding { Name = "_titleColumn", HeaderText = Properties.UIResources.gbTitle, DataPropertyName = "Title", Width = 100 },
                new ColumnBinding { Name = "_dateColumn", HeaderText = Properties.UIResources.gbStartTime, DataPropertyName = "StartTime", Width = 100 },
                new ColumnBinding { Name = "_modeColumn", HeaderText = Properties.UIResources.gbMode, DataPropertyName = "OpenedMode", Width = 100 }
            }.ForEach(BindColumn);

            tvList.Menu = cmLocal;
            tvListGlobal.Menu = cmGlobal;

            // The menu manager starts with the current snapshot of the list. Later snapshots reach
            // it through DataSource in _listModelGlobal_OnListChanged.
            ListModelGlobal.OnListChanged += _listModelGlobal_OnListChanged;
            this.logMenuManager.Initialize(this.cmGlobal, ListModelGlobal.ToArray(), this.tvListGlobal, this.acListGlobal);
            // Lets actions from the log menu trigger a full reload of the opened connections.
            this.logMenuManager.OnRefreshData += this.LogMenuManager_OnRefreshData;
        }

        [Export("availableOpenedConnectionSources")]
        public NSArray AvailableOpenedConnectionSources
        {
            // Only Session and Log are offered, so State can be reached only by assigning
            // OpenedConnectionSource in code.
            get
            {
                if (_availableOpenedConnectionSources == null)
                {
                    _availableOpenedConnectionSources = UIHelper.GetEnumValues(OpenedConnectionSource.Session, OpenedConnectionSource.Log);
                }
                return _availableOpenedConnectionSources;

            }
            // After new options are assigned, the current source is selected again if it is still
            // offered, otherwise the Session entry is used. If neither is present, null is passed,
            // and the OpenedConnectionSourceValue setter maps null to Session.
            set
            {
                WillChangeValue("availableOpenedConnectionSources");
                _availableOpenedConnectionSources = value;
                var options = _availableOpenedConnectionSources.ToManagedArray<EnumValueModel>();

                var first = options.FirstOrDefault(a => a.Value == (int)OpenedConnectionSource);
                OpenedConnectionSourceValue = first ?? options.FirstOrDefault(a => a.Value == (int) OpenedConnectionSource.Session);
                DidChangeValue("availableOpenedConnectionSources");
            }
        }

        /// <summary>
        /// Resolves to the first selected connection, or null when nothing is selected or
        /// resolvable.
        /// </summary>
        public Connection CurrentConnection => CurrentConnections.FirstOrDefault();

        public Connection[] CurrentConnections
        {
            // Chooses how the selection is resolved from the active source. Session and Log go
            // through the shared cache, while State asks the state view controller.
            get
            {
                Connection[] results = null;
                switch (OpenedConnectionSource)
                {
                    case OpenedConnectionSource.Session:
                        results = GetSessionConnections();
                        break;
                    case OpenedConnectionSource.Log:
                        results = GetLogConnections();
                        break;
                    case OpenedConnectionSource.State:
                        results = _stateEntryViewController.GetStateEntriesConnections();
                        break;
                }

                return results;
            }
        }

        
        [Export("listModel")]
        public DataTableModel ListModel
        {
            get { return _listModel; }
            set
            {
                WillChangeValue("listModel");
                _listModel = value;
                DidChangeValue("listModel");
            }
        }

        public ObservableList<ConnectionLogEntity> ListModelGlobal => _listModelGlobal;

        /// <summary>
        /// A reload happens only when the value actually changes. Assigning the current value again
        /// does nothing.
        /// </summary>
        public OpenedConnectionSource OpenedConnectionSource
        {
            get { return _openedConnectionSource; }
            set
            {
                if (_openedConnectionSource != value)
                {
                    _openedConnectionSource = value;
                    LoadOpenedConnections();
                }
            }
        }

        [Export("openedConnectionSource")]
        public EnumValueModel OpenedConnectionSourceValue
        {
            // Returns null when the current source has no matching option, as with State under the
            // default options.
            get
            {
                var items = AvailableOpenedConnectionSources.ToManagedArray<EnumValueModel>();
                return items.FirstOrDefault(a => a.Value == (int) OpenedConnectionSource);
            }
            // A null value or an undefined enum value falls back to Session. The tab is switched
            // after the change notification, once the data has been reloaded through the
            // OpenedConnectionSource setter.
            set
            {
                WillChangeValue("openedConnectionSource");
                if (value == null || !Enum.IsDefined(typeof(OpenedConnectionSource), value.Value))
                    OpenedConnectionSource = OpenedConnectionSource.Session;
                else
                    OpenedConnectionSource = (OpenedConnectionSource) value.Value;
                DidChangeValue("openedConnectionSource");
                DisplayStateEntriesForSelectedOpenConnectionSource();
            }
        }

        /// <summary>
        /// Tab indices 0, 1 and 2 must follow the order of the tabs in tabsView for Session, Log
        /// and State.
        /// </summary>
        private void DisplayStateEntriesForSelectedOpenConnectionSource()
        {
            switch (this.OpenedConnectionSource)
            {

                case OpenedConnectionSource.Session:
                    this.tabsView.SelectAt(0);
                    break;
                case OpenedConnectionSource.Log:
                    this.tabsView.SelectAt(1);
                    break;
                case OpenedConnectionSource.State:
                    this.tabsView.SelectAt(2);
                    break;
            }
        }

        public new NavigationOpenedSessionsView View => (NavigationOpenedSessionsView) base.View;

        /// <summary>
        /// A right-clicked row takes precedence when at most one row is selected; otherwise every
        /// selected row is returned. For example, with only row 2 selected, right-clicking row 7
        /// returns row 7. With rows 2 and 5 selected, the same click returns rows 2 and 5.
        /// </summary>
        private ConnectionLogEntity[] GetSelectedLogModel()
        {
            if (tvListGlobal != null && acListGlobal != null && ValidateSelection(this.tvListGlobal, this.acListGlobal))
            {
                if (tvListGlobal.ClickedRow > -1 && this.acListGlobal.SelectedObjects.Length < 2)
                {
                    var model = (ConnectionLogEntityModel)this.acListGlobal.ArrangedObjects()[(int)tvListGlobal.ClickedRow];
                    if (model != null)
                        return new[] { model.ConnectionLogEntity };
                }

                // Indexes refer to the arranged, possibly sorted, order of acListGlobal, and they
                // are mapped back through ArrangedObjects.
                var indiceSet = acListGlobal.SelectionIndexes;
                var items = new List<ConnectionLogEntity>();
                for (var index = 0; index < (int)indiceSet.Count; index++)
                {
                    items.Add(((ConnectionLogEntityModel)acListGlobal.ArrangedObjects()[indiceSet.ElementAt(index)]).ConnectionLogEntity);
                }
                return items.ToArray();
            }

            return new ConnectionLogEntity[0];
        }

        /// <summary>
        /// Log entries whose connection is not in the cache are dropped silently, so the result can
        /// be shorter than the selection.
        /// </summary>
        private Connection[] GetLogConnections()
        {
            var results = new List<Connection>();
            foreach (var row in this.GetSelectedLogModel())
            {
                if (_connectionsCache.TryGetValue(row.ConnectionID.ToString(), out var connection))
                    results.Add(connection);
            }

            return results.ToArray();
        }

        private Connection[] GetSessionConnections()
        {
            var results = new List<Connection>();
            foreach (var row in GetSelectedRows())
            {
                if (_connectionsCache.TryGetValue(row[nameof(Business.OpenedConnection.ID)].ToString(), out var connection) && connection != null)
                    results.Add(connection);
            }

            return results.ToArray();
        }

        /// <summary>
        /// Linear search comparing IDs as strings. Returns -1 when no entry matches.
        /// </summary>
        private int FindGlobalIndexById(string id)
        {
            for (int i = 0; i < _listModelGlobal.Count; i++)
            {
                if (_listModelGlobal[i].ConnectionID.ToString() == id)
                    return i;
            }

            return -1;
        }

        private DataRow[] GetSelectedRows()
        {
            if (tvList != null && acList != null && ValidateSelection(this.tvList, this.acList))
            {
                if (tvList.ClickedRow > -1 && this.acList.SelectedObjects.Length < 2)
                {
                    // Indexes the model rows by the clicked table row, which assumes the table
                    // shows rows in model order.
                    var row = ListModel.RowsReadOnly.ToArray()[(long)this.tvList.ClickedRow];
                    if (row != null)
                        return new[] { row };
                }

                // The selection is read from ListModel rather than from acList.
                var indiceSet = ListModel.SelectionIndexes;
                var items = new List<DataRow>();
                for (var index = 0; index < (int)indiceSet.Count; index++)
                {
                    var rowIndex = (int)indiceSet.ElementAt(index);
                    items.Add(ListModel.RowsReadOnly.ElementAt(rowIndex));
                }

                return items.ToArray();
            }

            return new DataRow[0];
        }

        /// <summary>
        /// A right-clicked row counts as a selection even when no row is selected in the
        /// controller.
        /// </summary>
        private bool ValidateSelection(NSTableView table, NSArrayController list)
        {
            if (table.ClickedRow > -1)
                return true;

            return list.SelectedObjects.Any();
        }

        /// <summary>
        /// The cache is cleared before the readiness and offline check, so when that check fails,
        /// lookups return nothing while the displayed list keeps its old rows.
        /// </summary>
        private void UpdateEntriesGlobal()
        {
            _connectionsCache.Clear();
            if (!ConnectionManager.IsReady || OfflineService.IsOffline)
                return;
            // The selection is captured before the list is replaced, because replacing it rebuilds
            // acListGlobal and loses the selection.
            var selected = new List<ConnectionLogEntityModel>();
            if (this.acListGlobal.SelectedObjects.Any())
            {
                var indices = acListGlobal.SelectionIndexes;
                for (var index = 0; index < (int)indices.Count; index++)
                {
                    selected.Add((ConnectionLogEntityModel)acListGlobal.ArrangedObjects()[(int)indices.ElementAt(index)]);
                }
            }

            var openedConnection = ConnectionManager.DataSource.Log.GetOpenedConnections();
            foreach (var row in openedConnection)
            {
                // Only connections that ConnectionManager can find are cached. A duplicate ID
                // keeps its first entry.
                var connection = ConnectionManager.FindConnection(row.ConnectionID.ToString());
                if (connection != null)
                {
                    if (!_connectionsCache.ContainsKey(connection.ID.ToString()))
                    {
                        _connectionsCache.Add(connection.ID.ToString(), connection);
                    }
                }
            }

            ListModelGlobal.Clear();
            ListModelGlobal.AddRange(openedConnection);

            var found = false;
            // Rows are selected again by connection ID. The first match replaces the selection
            // because found is false, and later matches extend it. An entry that has disappeared
            // is skipped.
            for (var selectIndex = 0; selectIndex < selected.Count; selectIndex++)
            {
                var row = selected[selectIndex];
                var newIndex = FindGlobalIndexById(row.ConnectionID);
                if (newIndex >= 0)
                {
                    this.tvListGlobal.SelectRow(newIndex, found);
                    found = true;
                }
            }
        }

        /// <summary>
        /// The selection is remembered by row position rather than by ID, so after a rebuild the
        /// same position is selected even if it now holds a different connection.
        /// </summary>
        private void UpdateEntries()
        {
            var selectedRow = -1;
            if (this.acList.SelectedObjects.Any())
                selectedRow = (int)this.tvList.SelectedRow;

            // Cache values can be null here, because FindConnection's result is stored without a
            // check.
            _connectionsCache.Clear();
            var openedConnections = OpenedConnectionManager.OpenedConnections;
            var dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn(nameof(Business.OpenedConnection.ID)));
            dataTable.Columns.Add(new DataColumn(nameof(Business.OpenedConnection.Title)));
            dataTable.Columns.Add(new DataColumn(nameof(Business.OpenedConnection.StartTime)));
            dataTable.Columns.Add(new DataColumn(nameof(Business.OpenedConnection.OpenedMode)));
            foreach (var row in openedConnections)
            {
                var connection = ConnectionManager.FindConnection(row.ConnectionID.ToString());
                // When an ID appears twice, the cache keeps the first connection, but every opened
                // connection still becomes a table row.
                if (!_connectionsCache.ContainsKey(row.ConnectionID.ToString()))
                {
                    _connectionsCache.Add(row.ConnectionID.ToString(), connection);
                }

                dataTable.Rows.Add(row.ConnectionID, row.Title, row.StartTime, row.OpenedMode);
            }

            ListModel = new DataTableModel(dataTable);
            // The selection is clamped to the last row. For example, if row 4 was selected and
            // three rows remain, the value becomes min(4, 2) = 2. An empty table gives -1, and
            // then nothing is selected.
            selectedRow = Math.Min(selectedRow, (int)tvList.RowCount - 1);
            if (selectedRow > -1)
            {
                tvList.SelectRow(selectedRow, false);
            }
        }

        private void LogMenuManager_OnRefreshData(object sender, EventArgs e)
        {
            this.LoadOpenedConnections();
        }

        #region Events

        /// <summary>
        /// Ticks are ignored unless the view is in Normal mode. Otherwise the timer is disabled
        /// while the reload is passed to ThreadManager and then enabled again.
        /// </summary>
        private void _autoRefreshTimer_Elapsed(object sender, EventArgs e)
        {
            if (ViewMode != ViewMode.Normal)
                return;

            _autoRefreshTimer.Enabled = false;
            ThreadManager.Invoke(() => LoadOpenedConnections(), false);
            _autoRefreshTimer.Enabled = true;
        }

        [Action("mnuRefresh_Click:")]
        private void mnuRefresh_Click(NSObject sender)
        {
            LoadOpenedConnections();
        }

        [Action("mnuFocusSession_Click:")]
        private void mnuFocusSession_Click(NSObject sender)
        {
            // Uses the first resolved connection from the active source.
            ConnectionManager.FocusConnection(CurrentConnection);
        }

        [Action("mnuCloseSession_Click:")]
        private void mnuCloseSession_Click(NSObject sender)
        {
            // Closing applies only to the Session source. The menu item does nothing for Log or
            // State.
            if (this.OpenedConnectionSource == OpenedConnectionSource.Session)
            {
                ConnectionManager.CloseConnection(CurrentConnection);
            }
        }

        /// <summary>
        /// The controller is rebuilt from scratch: every arranged object is removed, and each entry
        /// is added back wrapped in a ConnectionLogEntityModel.
        /// </summary>
        private void _listModelGlobal_OnListChanged(ObservableList<ConnectionLogEntity> sender)
        {
            logMenuManager.DataSource = ListModelGlobal.ToArray();
            var range = NSIndexSet.FromNSRange(
                new NSRange(0, (nint)this.acListGlobal.ArrangedObjects().Count()));
            this.acListGlobal.Remove(range);
            foreach (var log in this.ListModelGlobal)
            {
                this.acListGlobal.AddObject(new ConnectionLogEntityModel(log));
            }
        }

        /// <summary>
        /// Used by AwakeFromNib to bind each column of the session table to acList.
        /// </summary>
        private void BindColumn(ColumnBinding item)
        {
            ModelBinder.BindColumn(tvList, acList, item);
        }
        #endregion
    }
}
