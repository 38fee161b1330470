/*
 * Shows a table of connection state entries (checked out, edit locked, running) taken from
 * ConnectionStateManager, filtered by four display options kept in OptionManager.OptionExtension,
 * and offers actions on them through a context menu. The option and data properties are exported
 * as KVC keys and wrap each write in WillChangeValue/DidChangeValue, so Cocoa bindings on the menu
 * items and the array controller follow every change. LoadStateConnections rebuilds the row array
 * from the current state list and tries to keep the selected row. Every action handler changes
 * state through a manager, calls RefreshConnectionStates, then LoadStateConnections, in that
 * order. A nested menu delegate shows only the actions that fit the clicked row's state each time
 * the menu opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using MainWindowController = global::RemoteDesktopManager.MainWindowController;
using AllConnectionView = Daldevel.RemoteDesktopManager.ConnectionListViewController;

namespace Daldevel.RemoteDesktopManager
{

    [Register("NavigationEntryStateViewController")]
    public partial class NavigationEntryStateViewController : BaseViewController
    {


        public AllConnectionView ConnectionView { get; set; }

        /// <summary>
        /// KVO-compliant flag: observers of "canSeeAll" are notified around the field write.
        /// LoadStateConnections sets it on every load to whether the current user is an
        /// administrator.
        /// </summary>
        [Export("canSeeAll")]
        public bool CanSeeAll
        {
            get
            {
                return canSeeAll;
            }
            set
            {
                WillChangeValue("canSeeAll");
                canSeeAll = value;
                DidChangeValue("canSeeAll");
            }
        }

        private bool canSeeAll;

        /// <summary>
        /// Backed by the shared option store rather than a field. The setter notifies observers,
        /// then persists every option through SaveAllOptions, so each toggle is written at once.
        /// When false, ShowStateOption drops CheckOut entries.
        /// </summary>
        [Export("canShowCheckOut")]
        public bool CanShowCheckOut
        {
            get
            {
                return Managers.OptionManager.OptionExtension.ShowCheckOutStates;
            }
            set
            {
                WillChangeValue("canShowCheckOut");
                Managers.OptionManager.OptionExtension.ShowCheckOutStates = value;
                DidChangeValue("canShowCheckOut");
                OptionManager.SaveAllOptions();
            }
        }

        /// <summary>
        /// Same pattern as CanShowCheckOut, for Lock entries; a change is persisted immediately
        /// through SaveAllOptions.
        /// </summary>
        [Export("canShowEditLock")]
        public bool CanShowEditLock
        {
            get
            {
                return Managers.OptionManager.OptionExtension.ShowLockEditStates;
            }
            set
            {
                WillChangeValue("canShowEditLock");
                Managers.OptionManager.OptionExtension.ShowLockEditStates = value;
                DidChangeValue("canShowEditLock");
                OptionManager.SaveAllOptions();
            }
        }

        /// <summary>
        /// Controls Running entries. Unlike the two options above, it persists through
        /// SaveOptions(false) instead of SaveAllOptions.
        /// </summary>
        [Export("canShowRunning")]
        public bool CanShowRunning
        {
            get
            {
                return Managers.OptionManager.OptionExtension.ShowRunningStates;
            }
            set
            {
                WillChangeValue("canShowRunning");
                Managers.OptionManager.OptionExtension.ShowRunningStates = value;
                DidChangeValue("canShowRunning");
                OptionManager.SaveOptions(false);
            }
        }

        /// <summary>
        /// Exported under the key "canShowAll", although the C# name is ShowAll; miShowAll binds to
        /// that key. It widens the list only for administrators: ShowStateOption still limits
        /// non-administrators to their own entries.
        /// </summary>
        [Export("canShowAll")]
        public bool ShowAll
        {
            get
            {
                return Managers.OptionManager.OptionExtension.ShowAllStates;
            }
            set
            {
                WillChangeValue("canShowAll");
                Managers.OptionManager.OptionExtension.ShowAllStates = value;
                DidChangeValue("canShowAll");
                OptionManager.SaveOptions(false);
            }
        }

        /// <summary>
        /// Rows of the table, replaced as a whole by LoadStateConnections. The setter raises KVO
        /// notifications for "statesConnections" so observers pick up the new array.
        /// </summary>
        [Export("statesConnections")]
        public ConnectionStateInformationItem[] StatesConnections
        {
            get
            {
                return statesConnections;
            }
            set
            {
                WillChangeValue("statesConnections");
                statesConnections = value;
                DidChangeValue("statesConnections");
            }
        }

        private ConnectionStateInformationItem[] statesConnections = null;

        readonly System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// One table row: a state record paired with its connection. Each exported property is a
        /// KVC key the table can read; for example, the first column reads "image" through
        /// arrangedObjects.image.
        /// </summary>
        public class ConnectionStateInformationItem : NSObject 
        {

            readonly Connection connection;
            readonly ConnectionStateInformation connectionState;
            readonly string sUser;
            private string _state;

            /// <summary>
            /// The user name and the state text are resolved once here, so later reads of User and
            /// State return these stored values. RetrieveStateString must run after connectionState
            /// is assigned, because it reads that field.
            /// </summary>
            public ConnectionStateInformationItem(ConnectionStateInformation connectionState, Connection connection)
            {
                sUser = UserManager.GetUserNameByUserInfoID(connectionState.UserID);
                this.connection = connection;
                this.connectionState = connectionState;

                RetrieveStateString();
            }

            /// <summary>
            /// Picks the enum entry whose Value equals the numeric State. For example, a state
            /// whose int value is 2 selects the entry with Value 2, and that entry's Text becomes
            /// the displayed state.
            /// </summary>
            private void RetrieveStateString()
            {
                var EnumValueModel = UIHelper.GetEnumValues<ConnectionStateType>().ToManagedArray().FirstOrDefault(a => a.Value == (int)connectionState.State);
                _state = EnumValueModel.Text;
            }

            [Export("connectionID")]
            public Guid ConnectionID
            {
                get
                {
                    return connection.ID;
                }
            }

            [Export("connectionName")]
            public string ConnectionName
            {
                get
                {
                    return connection.Name;
                }
            }

            [Export("group")]
            public string Group
            {
                get
                {
                    return connection.Group;
                }
            }

            /// <summary>
            /// Computed on every read, not cached. AwakeFromNib binds this index to the first
            /// column through a transformer that turns the index into an image from the small image
            /// list.
            /// </summary>
            [Export("image")]
            public int Image
            {
                get
                {
                    return BusinessManager.ImageService.GetImageIndex(connection);
                }
            }
            [Export("state")]
            public string State
            {
                get
                {
                    return _state;
                }
            }

            /// <summary>
            /// Not exported to bindings. The menu delegate uses it to decide which action item to
            /// reveal.
            /// </summary>
            public ConnectionStateType StateType
            {
                get
                {
                    return connectionState.State;
                }
            }

            [Export("user")]
            public string User
            {
                get
                {
                    return sUser;
                }
            }
        }

        /// <summary>
        /// Used by the runtime when it wraps an existing native instance.
        /// </summary>
        public NavigationEntryStateViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public NavigationEntryStateViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib whose identifier NibHelper chooses for the current OS, from the main
        /// bundle.
        /// </summary>
        public NavigationEntryStateViewController() : base(NibHelper.GetIdForCurrentOS(NibName.NavigationEntryStateViewController), NSBundle.MainBundle)
        {
        }

        #region Outlets
        [Outlet]
        NSArrayController acStateEntries { get; set; }

        [Outlet]
        NSMenu cmStateEntry { get; set; }

        [Outlet]
        NSMenuItem miCheckIn { get; set; }

        [Outlet]
        NSMenuItem miFlagAsClosed { get; set; }

        [Outlet]
        NSMenuItem miLocateNavPane { get; set; }

        [Outlet]
        NSMenuItem miRefresh { get; set; }

        [Outlet]
        NSMenuItem miReleaseLock { get; set; }

        [Outlet]
        NSMenuItem miShowAll { get; set; }

        [Outlet]
        NSMenuItem miShowCheckOut { get; set; }

        [Outlet]
        NSMenuItem miShowLockEdit { get; set; }

        [Outlet]
        NSMenuItem miShowRunning { get; set; }

        [Outlet]
        NSTableView tvStateEntries { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears its reference. The null checks let this run
        /// even when some outlets were never connected.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (acStateEntries != null)
            {
                acStateEntries.Dispose();
                acStateEntries = null;
            }

            if (tvStateEntries != null)
            {
                tvStateEntries.Dispose();
                tvStateEntries = null;
            }

            if (cmStateEntry != null)
            {
                cmStateEntry.Dispose();
                cmStateEntry = null;
            }

            if (miCheckIn != null)
            {
                miCheckIn.Dispose();
                miCheckIn = null;
            }

            if (miReleaseLock != null)
            {
                miReleaseLock.Dispose();
                miReleaseLock = null;
            }

            if (miFlagAsClosed != null)
            {
                miFlagAsClosed.Dispose();
                miFlagAsClosed = null;
            }

            if (miLocateNavPane != null)
            {
                miLocateNavPane.Dispose();
                miLocateNavPane = null;
            }

            if (miRefresh != null)
            {
                miRefresh.Dispose();
                miRefresh = null;
            }

            if (miShowAll != null)
            {
                miShowAll.Dispose();
                miShowAll = null;
            }

            if (miShowCheckOut != null)
            {
                miShowCheckOut.Dispose();
                miShowCheckOut = null;
            }

            if (miShowLockEdit != null)
            {
                miShowLockEdit.Dispose();
                miShowLockEdit = null;
            }

            if (miShowRunning != null)
            {
                miShowRunning.Dispose();
                miShowRunning = null;
            }
        }

        #endregion
        /// <summary>
        /// Casts base.View to NavigationEntryStateView; the cast throws if the loaded view is of
        /// another type.
        /// </summary>
        public new NavigationEntryStateView View { get { return (NavigationEntryStateView)base.View; } }

        /// <summary>
        /// The single target used by the actions: the first connection from
        /// GetStateEntriesConnections, or null when nothing is clicked or selected. With several
        /// rows selected, only entries[0] is used.
        /// </summary>
        Connection Connection
        {
            get
            {
                var entries = GetStateEntriesConnections();

                if (entries.Length == 0)
                {
                    return null;
                }

                return entries[0];
            }
        }

        #region Methods

        /// <summary>
        /// Binds each toggle menu item's "value" to its exported option key so the checkmarks track
        /// the stored options. The delegate is installed before the menu is attached to the table,
        /// and rows are sorted by group in ascending order.
        /// </summary>
        public override void AwakeFromNib()
        {
            miShowAll.Bind("value", this, "canShowAll", null);
            miShowCheckOut.Bind("value", this, "canShowCheckOut", null);
            miShowLockEdit.Bind("value", this, "canShowEditLock", null);
            miShowRunning.Bind("value", this, "canShowRunning", null);
            var transformer = new ImageListIndexToImageTransformer(Kernel.ImageService.SmallImageList);
            tvStateEntries.TableColumns()[0].Bind("value", acStateEntries, "arrangedObjects.image", new NSObjectExtensions.BindingOptions { ValueTransformer = transformer });

            cmStateEntry.Delegate = new NavigationEntryStateMenuDelegate(this);
            tvStateEntries.Menu = cmStateEntry;

            // sorting
            acStateEntries.SortDescriptors = new NSSortDescriptor[] { new NSSortDescriptor("group", true) };
            // Applies the new sort descriptors to content already in the controller.
            acStateEntries.RearrangeObjects();

            base.AwakeFromNib();

            // Subscribed after base.AwakeFromNib has run.
            tvStateEntries.DoubleClick += tvStateEntries_DoubleClick;
        }

        /// <summary>
        /// ClickedRow is -1 when the double click lands outside any row, so nothing is located in
        /// that case.
        /// </summary>
        public void tvStateEntries_DoubleClick(object sender, EventArgs e)
        {
            if (tvStateEntries.ClickedRow == -1)
            {
                return;
            }

            LocateInNavigationPane();
        }

        protected override void Dispose(bool disposing)
        {
            tvStateEntries.Menu.Dispose();
            tvStateEntries.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Remembers the selected row index only when something is selected, clears the controller,
        /// and returns early when there are no state records. In that case StatesConnections is not
        /// reassigned. Otherwise it keeps the records that pass ShowStateOption and whose
        /// connection can still be found by ID.
        /// </summary>
        public void LoadStateConnections()
        {
            CanSeeAll = SecurityManager.IsAdministrator;

            nint sel = -1;
            if (acStateEntries.SelectedObjects.Any())
            {
                sel = tvStateEntries.SelectedRow;
            }

            acStateEntries.Clear();

            if (ConnectionStateManager.ConnectionStateInformations == null || ConnectionStateManager.ConnectionStateInformations.Length < 1)
            {               
                return;
            }

            var list = new List<ConnectionStateInformationItem>();
            foreach (var connectionState in ConnectionStateManager.ConnectionStateInformations)
            {
                if (ShowStateOption(connectionState))
                {
                    var cnx = ConnectionManager.FindConnection(connectionState.ConnectionID);
                    if (cnx != null)
                    {
                        list.Add(new ConnectionStateInformationItem(connectionState, cnx));
                    }
                }
            }

            StatesConnections = list.ToArray();
            // Clamps the old selection to the new row count, which relies on the table already
            // showing the new array. For example, with row 5 previously selected and 3 new rows,
            // RowCount - 1 = 2, so row 2 is selected. With 0 rows the result is -1, so the table
            // is deselected.
            sel = (nint)Math.Min(sel, tvStateEntries.RowCount - 1);

            if (sel > -1)
            {
                tvStateEntries.SelectRow(sel, false);               
            }
            else
            {
                tvStateEntries.DeselectRow(0);
            }                        
        }

        /// <summary>
        /// Rejects a record when its state type is switched off by its option, or when it belongs
        /// to another user, unless ShowAll is on and the user is an administrator. For example, an
        /// administrator with ShowAll off sees only their own entries, and so does a
        /// non-administrator with ShowAll on.
        /// </summary>
        private bool ShowStateOption(ConnectionStateInformation connectionState)
        {
            if (!this.CanShowCheckOut)
            {
                if (connectionState.State == ConnectionStateType.CheckOut)
                {
                    return false;
                }
            }

            if (!this.CanShowEditLock)
            {
                if (connectionState.State == ConnectionStateType.Lock)
                {
                    return false;
                }
            }

            if (!this.CanShowRunning)
            {
                if (connectionState.State == ConnectionStateType.Running)
                {
                    return false;
                }
            }

            if (!this.ShowAll || !SecurityManager.IsAdministrator)
            {
                if (connectionState.UserID != SecurityManager.UserInfoID)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Resolves the target rows to connections, looked up again by ID so that connections that
        /// no longer exist are dropped. Returns an empty array when either outlet is null or no row
        /// is clicked or selected.
        /// </summary>
        public Connection[] GetStateEntriesConnections()
        {
            if (tvStateEntries != null)
            {
                if (acStateEntries != null)
                {
                    if (GetBestConnectionState(tvStateEntries, acStateEntries))
                    {
                        List<Connection> connection = new List<Connection>();
                        var items = acStateEntries.SelectedObjects;
                        // A clicked row outside the selection replaces it. For example, with rows
                        // 1 and 2 selected, right-clicking row 4 targets only row 4, while
                        // right-clicking row 2 targets rows 1 and 2.
                        if (tvStateEntries.ClickedRow > -1 && !acStateEntries.SelectionIndexes.Contains((nuint)tvStateEntries.ClickedRow))
                        {
                            items = new[] { acStateEntries.ArrangedObjects()[tvStateEntries.ClickedRow] };
                        }

                        foreach (var value in items.Cast<NavigationEntryStateViewController.ConnectionStateInformationItem>().ToArray())
                        {
                            var cnx = ConnectionManager.FindConnection(value.ConnectionID);
                            if (cnx != null)
                            {
                                connection.Add(cnx);
                            }
                        }

                        return connection.ToArray();
                    }
                }
            }

            return new Connection[0];
        }

        /// <summary>
        /// Guard for GetStateEntriesConnections: true when a row is clicked or the controller has a
        /// selection.
        /// </summary>
        private bool GetBestConnectionState(NSTableView tv, NSArrayController ac)
        {
            return (tv.ClickedRow > -1 || ac.SelectedObjects.Any());
        }

        /// <summary>
        /// Switches the main window to Private or Navigation mode according to IsPrivate before
        /// asking the navigation pane to select the connection, so the selection happens in the
        /// mode that matches the connection.
        /// </summary>
        private void LocateInNavigationPane()
        {
            var connection = Connection;
            if (connection.IsPrivate)
            {
                MainWindowController.CurrentViewMode = ViewMode.Private;
            }
            else
            {
                MainWindowController.CurrentViewMode = ViewMode.Navigation;
            }

            ((IConnectionSource)MainWindowController.NavigationPane).SelectConnection(connection, false);
        }

        #endregion     
        #region Action Methods           
        /// <summary>
        /// Checks in the target connection, then refreshes the state records and rebuilds the
        /// table.
        /// </summary>
        [Action("miCheckIn_Click:")]
        void btnCheckIn_click(NSObject sender)
        {
            ActionManager.CheckIn(Connection);
            ConnectionStateManager.RefreshConnectionStates();
            LoadStateConnections();
        }

        [Action("miFlagAsClosed_Click:")]
        void btnFlarAsClosed_click(NSObject sender)
        {
            // Marks the running entries for the target connection's ID as closed in the data
            // source, then refreshes and reloads.
            bool res = DataSourceManager.DataSource.State.MarkAsClosedRunnings(Connection.ID);
            ConnectionStateManager.RefreshConnectionStates();
            LoadStateConnections();
        }
        

        /// <summary>
        /// Returns when there is no target, because LocateInNavigationPane reads IsPrivate on the
        /// connection.
        /// </summary>
        [Action("miLocateNavPane_Click:")]
        void btnLocateInNavPane_click(NSObject sender)
        {
            var connection = Connection;
            if (connection == null)
            {
                return;
            }
            LocateInNavigationPane();
        }

        [Action("miRefresh_Click:")]
        void btnRefresh_click(NSObject sender)
        {
            // Fetches fresh state records before rebuilding the rows from them.
            ConnectionStateManager.RefreshConnectionStates();
            LoadStateConnections();
        }

        [Action("miReleaseLock_Click:")]
        void btnReleaseLock_click(NSObject sender)
        {
            // Releases the edit lock on the target connection's ID, then refreshes and reloads.
            bool res = DataSourceManager.DataSource.State.ReleaseLockEdit(Connection.ID);
            ConnectionStateManager.RefreshConnectionStates();
            LoadStateConnections();
        }

        [Action("miShowAll_Click:")]
        void btnShowAll_click(NSObject sender)
        {
            // The setter persists the option and notifies the bound menu item; the reload then
            // applies the new filter. The other three toggle handlers follow the same order.
            ShowAll = !ShowAll;
            LoadStateConnections();
        }

        [Action("miShowCheckOut_Click:")]
        void btnShowCheckOut_click(NSObject sender)
        {
            CanShowCheckOut = !CanShowCheckOut;
            LoadStateConnections();
        }

        [Action("miShowLockEdit_Click:")]
        void btnShowLockEdit(NSObject sender)
        {
            CanShowEditLock = !CanShowEditLock;
            LoadStateConnections();
        }

        [Action("miShowRunning_Click:")]
        void btnShowRunning_click(NSObject sender)
        {
            CanShowRunning = !CanShowRunning;
            LoadStateConnections();
        }
        #endregion

        /// <summary>
        /// Adjusts the context menu to the clicked row each time the menu is about to open.
        /// </summary>
        class NavigationEntryStateMenuDelegate : NSMenuDelegate
        {
            /// <summary>
            /// The owning controller, used to reach its outlets.
            /// </summary>
            private readonly NavigationEntryStateViewController window;

            public NavigationEntryStateMenuDelegate(NavigationEntryStateViewController window)
            {
                this.window = window;
            }

            public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
            {
            }

            /// <summary>
            /// First hides the three state actions and shows Locate. When no row was clicked, it
            /// also hides Locate and stops, leaving Refresh and the toggles. Otherwise it reveals
            /// one action by state: CheckOut shows Check In, Lock shows Release Lock, Running shows
            /// Flag As Closed.
            /// </summary>
            public override void NeedsUpdate(NSMenu menu)
            {
                var dbRow = window.tvStateEntries.ClickedRow;

                window.miCheckIn.Hidden = true;
                window.miReleaseLock.Hidden = true;
                window.miFlagAsClosed.Hidden = true;
                window.miLocateNavPane.Hidden = false;

                // ArrangedObjects is in the sorted order the table shows, so the clicked row index
                // maps directly onto this array.
                var items = window.acStateEntries.ArrangedObjects().Cast<ConnectionStateInformationItem>().ToArray();
                ConnectionStateInformationItem connectionStateoInformationItem = null;

                if (dbRow == -1)
                {
                    window.miLocateNavPane.Hidden = true;
                    return;
                }
                
                if (dbRow < items.Length)
                    connectionStateoInformationItem = items[dbRow];

                switch (connectionStateoInformationItem.StateType)
                {
                    case ConnectionStateType.CheckOut:
                        window.miCheckIn.Hidden = false;
                        break;
                    case ConnectionStateType.Lock:
                        window.miReleaseLock.Hidden = false;
                        break;
                    case ConnectionStateType.Running:
                        window.miFlagAsClosed.Hidden = false;
                        break;
                }

            }
        }     
    }
}
