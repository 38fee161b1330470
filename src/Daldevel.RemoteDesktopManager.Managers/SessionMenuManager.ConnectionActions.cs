/*
 * Menu actions for the session list: adding entries, batch edits and credential or directory
 * overrides, building or extending playlists, moving, deleting and closing sessions. Most instance
 * methods read the current selection from Source, ask the user through modal sheets run by
 * DialogHelper, and stop as soon as a sheet is dismissed. Changes are written through
 * ConnectionManager or Kernel services, and multi-entry writes sit between DataSource.BeginBatch
 * and EndBatch, with EndBatch in a finally block. Private-session saves re-serialize the whole
 * private connection list and encrypt it with the user info ID before writing it back.
 */
using AppKit;
using Client;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Sparkle;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using ToolStripMenuItem = Client.ToolStripMenuItem;
using ToolStripSeparator = Client.ToolStripSeparator;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class SessionMenuManager : BaseMenuManager
    {
        /// <summary>
        /// True when at least one connection is a terminal server or has type RDPConfigured or
        /// TelnetConfigured; an empty array gives false. For example, an SSH entry followed by an
        /// RDPConfigured entry returns true on the second one.
        /// </summary>
        private static bool CheckTerminalServiceSupport(Connection[] connections)
        {
            // Any() dereferences the array, so a null argument throws here rather than returning
            // false.
            if (!connections.Any())
            {
                return false;
            }

            foreach (var c in connections)
            {
                // Non-terminal-server entries are still accepted when their type is one of the two
                // configured types; all other entries are skipped.
                if (!c.MetaInformation.IsTerminalServer)
                {
                    if (c.ConnectionType != ConnectionType.RDPConfigured && c.ConnectionType != ConnectionType.TelnetConfigured)
                    {
                        continue;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs three sheets in a row: the save location, which sessions to seed from, and the
        /// playlist editor. It then saves the edited playlist according to the chosen location.
        /// </summary>
        private static void CreatePlayList()
        {
            var sheet = new PlayListSaveLocationViewController();

            if (DialogHelper.RunSheetForController(sheet) == DialogResult.OK)
            {
                return;
            }

            var selectionSheet = new PlayListDefaultSelectionViewController();

            if (DialogHelper.RunSheetForController(selectionSheet) == DialogResult.OK)
            {
                return;
            }

            // Collects the IDs that seed the playlist editor; the selection type decides whether
            // they come from the listed entries or from open sessions.
            List<Guid> guids = new List<Guid>();

            switch (selectionSheet.SelectionType)
            {
                case PlayListSelectionType.Favorites:
                    // Favorites keeps only the entries in the main form's current list that
                    // IsSessionType accepts with false.
                    foreach (var connection in Program.MainForm.CurrentConnections)
                    {
                        if (ConnectionDefinitionManager.IsSessionType(connection, false))
                        {
                            guids.Add(connection.ID);
                        }
                    }
                    break;

                case PlayListSelectionType.Opened:
                default:
                    // Opened and any unknown selection use the embedded views that are currently
                    // connected; null children are filtered out before Connection is read.
                    guids = EmbeddedViewManager.Children.Where(x => x != null && x.IsConnected).Select(x => x.Connection.ID).ToList();
                    break;
            }

            PlayListEditorViewController playList = new PlayListEditorViewController(guids.ToArray(), false);

            if (DialogHelper.RunSheetForController(playList) == DialogResult.Cancel)
            {
                return;
            }
            // A PlayList-type connection wraps the edited playlist so it can be stored like any
            // other entry in the OpenSessions and private cases.
            Connection connectionView = Kernel.ConnectionService.CreateConnectionInstance(ConnectionType.PlayList, false);
            connectionView.PlayList.ConnectionPlayList = playList.ConnectionPlayListModel.ConnectionPlayList;

            switch (sheet.Location)
            {
                case PlayListSaveLocation.Temporary:
                    // Temporary saves only the playlist object, not the wrapper connection.
                    Kernel.PlayList.SavePlayList(playList.ConnectionPlayListModel.ConnectionPlayList, true);
                    break;
                case PlayListSaveLocation.OpenSessions:
                    ActionManager.AddConnection(connectionView, true, true, false);
                    break;

                case PlayListSaveLocation.PrivateSessionsPrompt:
                    // The wrapper is named after the playlist and appended to a copy of the
                    // existing private connections, so the saved content replaces the whole
                    // private list with the old entries plus this one.
                    var connectionPlayList = playList.ConnectionPlayListModel.ConnectionPlayList;

                    if (connectionPlayList == null)
                    {
                        return;
                    }
                    var connections = new List<Connection>();
                    connections.AddRange(Kernel.PrivateConnectionService.Connections);

                    connectionView.Name = connectionPlayList.Name;

                    connections.Add(connectionView);

                    string data = SerializationManager.SaveObjectToString(connections.ToArray());

                    // Nothing is written when serialization yields nothing or no user is
                    // identified, because the user info ID is needed for the encryption below.
                    if (string.IsNullOrEmpty(data) || !Kernel.SecurityService.UserInfoID.HasValue)
                    {
                        return;
                    }

                    // The user info ID string serves as both the key and the salt argument.
                    data = Kernel.EncryptionService.EncryptWithSalt(data, Kernel.SecurityService.UserInfoID.Value.ToString(), Kernel.SecurityService.UserInfoID.Value.ToString());
                    Kernel.PrivateConnectionService.SaveConnectionContent(data);
                    break;
            }
        }



        /// <summary>
        /// Hides a separator that directly follows another visible separator, so the drop-down
        /// never shows two dividers in a row.
        /// </summary>
        private static void EnsureNoDoubleSeparator(IToolStripMenuItem menu)
        {
            List<IToolStripMenuItem> items = new List<IToolStripMenuItem>();
            // Only visible items are gathered, so separators split by hidden items count as
            // adjacent. For example, separator, hidden item, separator leaves the second separator
            // hidden.
            foreach (var item in menu.DropDownItems)
            {
                if (item is IToolStripMenuItem)
                {
                    if (item is IToolStripMenuItem && ((IToolStripMenuItem)item).Visible)
                    {
                        items.Add(item as IToolStripMenuItem);
                    }
                }
            }

            // Starts at 1 because each item is compared with the one before it; a leading
            // separator is left as it is.
            for (int i = 1; i < items.Count; i++)
            {
                if (items[i] is ToolStripSeparator)
                {
                    if (items[i - 1] is ToolStripSeparator)
                    {
                        items[i].Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the plural suffix "s" for 2 or more and an empty string for 0, 1 or negative
        /// counts.
        /// </summary>
        private static string FormatPlurial(int length)
        {
            if (length > 1)
            {
                return "s";
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads column 0 of the tree node; a value that is not a string comes back as null.
        /// </summary>
        private static string GetText(ITreeListNode sourceNode)
        {
            return sourceNode.GetValue(0) as String;
        }

        /// <summary>
        /// True if any connection has type DataEntry; an empty sequence gives false.
        /// </summary>
        private static bool HasDataEntrySelected(IEnumerable<Connection> connections)
        {
            var connection = connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.DataEntry);
            return connection != null;
        }

        /// <summary>
        /// True when at least one connection has a non-empty Host; null and empty input give false.
        /// </summary>
        private static bool HasHost(IEnumerable<Connection> currentConnections)
        {
            if (currentConnections == null)
            {
                return false;
            }

            foreach (var conn in currentConnections)
            {
                if (!string.IsNullOrEmpty(conn.Host))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the entry's group and saves it once. The caller's movedConnections list records
        /// entries already handled, so an entry reached twice during one move, for example through
        /// several selected nodes, is saved only once.
        /// </summary>
        private static void MoveSessionToAnotherGroup(string destination, Connection connection, List<Connection> movedConnections)
        {
            if (connection == null)
            {
                return;
            }

            if (movedConnections.Contains(connection))
            {
                return;
            }

            connection.Group = destination;
            ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);

            movedConnections.Add(connection);
        }

        /// <summary>
        /// Both availability checks need a non-null connection and a non-empty URL in its meta
        /// information.
        /// </summary>
        private static bool ServerHomePageAvailable(Connection connection)
        {
            return connection != null && !string.IsNullOrEmpty(connection.MetaInformation.ServerHomePageUrl);
        }

        private static bool ServerManagementAvailable(Connection connection)
        {
            return connection != null && !string.IsNullOrEmpty(connection.MetaInformation.ServerRemoteManagementUrl);
        }

        /// <summary>
        /// Checks edit rights for every entry before any change is made. The first entry that is
        /// refused shows its security error and fails the whole batch; a null or empty array also
        /// fails.
        /// </summary>
        private static bool ValidateBatchEdit(Connection[] connections)
        {
            if (connections.IsNullOrEmpty())
            {
                return false;
            }

            foreach (var connection in connections)
            {
                var saveResult = Kernel.SecurityService.CanEdit(connection);

                if (!saveResult.Result)
                {
                    Program.MainForm.DisplaySecurityError(saveResult);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a placeholder item only when the actions menu is empty, so it has to be called
        /// after the real actions have been added.
        /// </summary>
        private void AddActionNone()
        {
            if (this.MnuActions.DropDownItems.Count == 0)
                this.MnuActions.DropDownItems.Add(new ToolStripMenuItem(UIResources.mnuNoneEntry));
        }

        /// <summary>
        /// Refuses with an access-denied message when adding is not allowed or the connection
        /// service is not ready, before any dialog is shown.
        /// </summary>
        private void AddConnection(ConnectionItemListViewModel itemListViewModel, bool prepareAddConnection = false)
        {


            if (!Kernel.SecurityService.AllowAdd || !Kernel.ConnectionService.IsReady)
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.AccessDenied, false);
                return;
            }

            AddConnectionViewController connection = new AddConnectionViewController(itemListViewModel);

            if (DialogHelper.RunSheetForController(connection) != DialogResult.OK)
            {
                return;
            }

            // The dialog's AddBatch sets how many times its list is fetched and added. For
            // example, AddBatch 3 with a list of two entries gives six DoAddConnection calls.
            for (int i = 0; i < connection.AddBatch; i++)
            {
                var c = connection.GetList();

                // An empty list ends the whole method, including the offline merge below.
                if (c.IsNullOrEmpty())
                {
                    return;
                }

                foreach (Connection conn in c)
                {
                    // A default template for the entry's type takes precedence over the entry from
                    // the dialog; the dialog entry is used only when no template exists.
                    Connection modelTemplate = TemplateManager.CreateDefaultTypeTemplate(conn.ConnectionType, null, true, Source.CurrentGroup);

                    if (modelTemplate == null)
                    {
                        modelTemplate = conn;
                    }

                    // Entries without a group land in the group currently selected in Source.
                    if (string.IsNullOrEmpty(modelTemplate.Group))
                    {
                        modelTemplate.Group = Source.CurrentGroup;
                    }

                    DoAddConnection(modelTemplate, prepareAddConnection);
                }
            }

            // In offline mode the new entries are merged into the offline changes and the full
            // connection view is reloaded so they appear.
            if (Kernel.OfflineService.IsOffline)
            {
                Kernel.OfflineService.MergeOfflineChanges();
                Kernel.UIService.FrmMain.LoadAllConnectionView(true);
            }
        }

        /// <summary>
        /// Creates a blank entry of the given type in the current group and adds it; without a
        /// Source or when creation returns null nothing happens.
        /// </summary>
        private void AddFromConnectionType(ConnectionType connectionType)
        {
            if (Source == null)
            {
                return;
            }

            var connection = ConnectionManager.CreateNewConnection(Source.CurrentGroup, string.Empty, connectionType);

            if (connection == null)
            {
                return;
            }

            DoAddConnection(connection);

            if (Kernel.OfflineService.IsOffline)
            {
                Kernel.OfflineService.MergeOfflineChanges();
                Kernel.UIService.FrmMain.LoadAllConnectionView(true);
            }
        }

        /// <summary>
        /// Appends the selected entries to a chosen playlist and reports how many were added. Add
        /// returns the number actually added, and the difference from the selection size is
        /// reported as skipped duplicates.
        /// </summary>
        private void AddToPlayList()
        {
            Connection[] connections = Source.CurrentConnections;

            var playListSelectionViewController = new PlayListMultiSourceSelectionViewController();

            if (DialogHelper.RunSheetForController(playListSelectionViewController) != DialogResult.OK)
            {
                return;
            }

            int sourceLength = connections.Length;
            int total = 0;
            string name = String.Empty;

            switch (playListSelectionViewController.PlayListLocation)
            {
                case PlayListLocation.Cancel:
                    return;
                case PlayListLocation.Temporary:
                    var connectionPlayList = playListSelectionViewController.SelectedPlayList;
                    name = connectionPlayList.Name;
                    // The selection is wrapped in a temporary ConnectionPlayList only to obtain
                    // its List for Add.
                    total = connectionPlayList.Add((new ConnectionPlayList(null, connections)).List);
                    PlayListManager.SavePlayList(connectionPlayList, true);
                    break;
                case PlayListLocation.OpenSession:
                    var selectedConnectionPlayList = playListSelectionViewController.SelectedPlayList;
                    name = selectedConnectionPlayList.Name;
                    total = selectedConnectionPlayList.Add((new ConnectionPlayList(null, connections)).List);
                    PlayListManager.SavePlayList(selectedConnectionPlayList, true);
                    break;
                // Adds to the selected playlist, then re-serializes and encrypts the current
                // private connection list with the user info ID, as in CreatePlayList.
                case PlayListLocation.PrivateSessionsPrompt:
                    var selectedPrivateConnectionPlayList = playListSelectionViewController.SelectedPlayList;
                    name = selectedPrivateConnectionPlayList.Name;
                    total = selectedPrivateConnectionPlayList.Add((new ConnectionPlayList(null, connections)).List);

                    var privateconnections = new List<Connection>();
                    privateconnections.AddRange(Kernel.PrivateConnectionService.Connections);

                    string data = SerializationManager.SaveObjectToString(privateconnections.ToArray());

                    if (string.IsNullOrEmpty(data) || !Kernel.SecurityService.UserInfoID.HasValue)
                    {
                        return;
                    }

                    data = Kernel.EncryptionService.EncryptWithSalt(data, Kernel.SecurityService.UserInfoID.Value.ToString(), Kernel.SecurityService.UserInfoID.Value.ToString());
                    Kernel.PrivateConnectionService.SaveConnectionContent(data);
                    break;
            }

            string message;

            // Message choice: for example, 5 selected and 3 added gives the "3 entries added" text
            // plus a line about 2 skipped entries.
            if (total > 1)
            {
                message = string.Format(MsgResources.XentriesAddedToY, total, name);
            }
            else if (total == 1)
            {
                message = string.Format(MsgResources.OneEntryAddedToY, name);
            }
            else
            {
                message = string.Format(MsgResources.NoEntryAddedToX, name);
            }

            // When some entries were skipped and at least one was added, a warning is shown. When
            // nothing was added, the message goes through Prompt instead; with no skips an info
            // box is shown.
            if (sourceLength - total > 0)
            {
                message = message + Environment.NewLine + string.Format(MsgResources.XSkippedAnEntryCannotBeAddedTwiceInTheSamePlaylist, (sourceLength - total));
                if (total > 0)
                {
                    MessageBoxHelper.Warning(message);
                    return;
                }
                bool result = MessageBoxHelper.Prompt(message);
            }
            else
            {
                MessageBoxHelper.Info(message);
            }
        }

        /// <summary>
        /// Applies action to every connection, adjusts type-specific virtual settings, and saves
        /// each one under a single DataSource batch while a wait progress is shown. Null arguments
        /// or a failed edit-rights check stop before anything changes.
        /// </summary>
        private void BatchEdit(Connection[] connections, Action<Connection> action)
        {
            if (connections == null)
            {
                return;
            }

            if (action == null)
            {
                return;
            }

            if (!ValidateBatchEdit(connections))
            {
                return;
            }

            Kernel.ConnectionService.DataSource.BeginBatch();
            try
            {
                int length = connections.Length;
                int count = 0;

                Kernel.UIService.ShowWaitProgress(MsgResources.Saving, () =>
                {

                    foreach (var connection in connections)
                    {
						Program.MainForm.Invoke(() =>
						{
							// The percentage uses count before its increment and integer division;
							// if the updates run in order, 4 entries show 0, 25, 50 and 75.
							Kernel.UIService.UpdateWaitProgress(MsgResources.Saving, 100 * (count++) / length, connection.Name);
						});

						action(connection);

                        // A failure while adjusting or saving one entry is logged and the loop
                        // moves on to the next entry.
                        try
                        {
                            switch (connection.ConnectionType)
                            {
                                case ConnectionType.FTP:
                                    // For FTP, the protocol selections 0 and 2 reset the virtual
                                    // connection type to UNKNOWN; other selections keep it.
                                    if (connection.MetaInformation.FTPProtocolSelected == 0 || connection.MetaInformation.FTPProtocolSelected == 2)
                                        connection.VirtualConnectionType = VirtualConnectionType.UNKNOWN;
                                    break;

                                case ConnectionType.SSHShell:
                                case ConnectionType.SFTP:
                                    // For SSH shell and SFTP, InheritFromParent and Force store
                                    // the SSHShellVirtual type name, ForceBypass stores the
                                    // ProcessVirtual type name, and any other value leaves
                                    // VirtualClass unchanged.
                                    switch (connection.MetaInformation.SSHShellVersionSelected)
                                    {
                                        case Connection.GlobalType.InheritFromParent:
                                        case Connection.GlobalType.Force:
                                            connection.MetaInformation.VirtualClass = typeof(SSHShellVirtual).FullName;
                                            break;

                                        case Connection.GlobalType.ForceBypass:
                                            connection.MetaInformation.VirtualClass = typeof(ProcessVirtual).FullName;
                                            break;
                                    }
                                    break;
                            }
                            ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                    }
                });


            }
            finally
            {
                // EndBatch runs even when the progress call throws, so the data source is never
                // left in batch mode.
                Kernel.ConnectionService.DataSource.EndBatch();
            }

            Source.RefreshView();
        }

        /// <summary>
        /// Sets one user-name or directory override on every selected entry whose type supports
        /// user settings. Unsupported entries are reported first, and the user can continue, view
        /// them, or cancel.
        /// </summary>
        private void BatchEditConnectionOverride(OverrideMode overrideMode)
        {
            var connections = PrepareBatchEdit(false, false);

            if (connections.IsNullOrEmpty())
            {
                return;
            }

            var listException = new List<Connection>();

            foreach (var connection in connections)
            {
                if (!Kernel.ConnectionTypeService.SupportUserSettings(connection.ConnectionType, connection.ConnectionSubType))
                {
                    listException.Add(connection);
                }
            }
            if (listException.Any())
            {
                // The buttons map to Yes for Continue, No for View Details and Cancel for cancel;
                // Yes goes straight to the override dialog.
                var result = Kernel.UIService.ShowYesNoCancelMessage(null, MsgResources.UnsupportedConnectionsHaveBeenFoundWhatDoYouWantToDo, MsgResources.Continue, MsgResources.ViewDetails, UIResources.butCancel);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if (result == DialogResult.No)
                {
                    var sheet = new BatchEditUnsupportedConnectionListViewController(listException.ToArray());
                    if (DialogHelper.RunSheetForController(sheet) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }

            // The first selected entry supplies both the existing configuration shown in the
            // dialog and the connection the dialog edits, even when that entry is one of the
            // unsupported ones.
            var previousConfiguration = Kernel.ConnectionOverrideService.GetConnectionOverride(connections[0], overrideMode);

            // Any mode other than Directories is edited as a user-name override.
            var currentOverrideMode = ConnectionOverrideMode.UserName;

            if (overrideMode == OverrideMode.Directories)
            {
                currentOverrideMode = ConnectionOverrideMode.Directories;
            }

            ConnectionOverrideViewController connectionOverride = new ConnectionOverrideViewController(previousConfiguration, connections[0], currentOverrideMode);

            if (DialogHelper.RunSheetForController(connectionOverride) != DialogResult.OK)
            {
                return;
            }

            foreach (var connection in connections)
            {
                // Unsupported entries are skipped here as well, so choosing Continue only limits
                // which entries change.
                if (Kernel.ConnectionTypeService.SupportUserSettings(connection.ConnectionType, connection.ConnectionSubType))
                {
                    BaseConnectionOverride bc = null;

                    if (connectionOverride.ConnectionOverride != null)
                    {
                        // Each entry gets its own clone carrying its own ID. The password is
                        // encrypted with that entry's ID, so the same password yields a different
                        // stored value per entry. An empty password is stored as an empty string.
                        bc = connectionOverride.ConnectionOverride.Clone();
                        bc.ConnectionID = connection.ID;
                        bc.SafePassword = string.IsNullOrEmpty(connectionOverride.Password) ? string.Empty : EncryptionManager.EncryptBasic(connectionOverride.Password, connection.ID.ToString());
                    }

                    // When the dialog returned no override, null is passed for every supported
                    // entry.
                    Kernel.ConnectionOverrideService.AddConnectionOverride(connection, bc, overrideMode);
                }
            }

            Kernel.ActionService.RefreshConnections(true, true, false, true, true);
        }

        /// <summary>
        /// Closes every current session; forceLogOff selects LogOff instead of the default Prompt
        /// action.
        /// </summary>
        private void CloseAll(bool forceLogOff = false)
        {
            var currentConnections = Source.CurrentConnections;

            var closeAllConnectionAction = !forceLogOff ? CloseAllConnectionAction.Prompt : CloseAllConnectionAction.LogOff;

            ActionManager.CloseAllCurrentConnections(currentConnections, closeAllConnectionAction);
        }

        /// <summary>
        /// Same save flow as CreatePlayList, but the editor is always seeded with the IDs of the
        /// connected embedded views and no selection sheet is shown.
        /// </summary>
        private void CreatePlayListFromOpenSessions()
        {
            var sheet = new PlayListSaveLocationViewController();

            if (DialogHelper.RunSheetForController(sheet) == DialogResult.OK)
            {
                return;
            }

            var guids = new List<Guid>();

            foreach (var child in EmbeddedViewManager.Children)
            {
                if (child != null && child.IsConnected)
                {
                    guids.Add(child.Connection.ID);
                }
            }

            PlayListEditorViewController playList = new PlayListEditorViewController(guids.ToArray(), false);

            if (DialogHelper.RunSheetForController(playList) == DialogResult.Cancel)
            {
                return;
            }

            Connection connection = Kernel.ConnectionService.CreateConnectionInstance(ConnectionType.PlayList, false);
            connection.PlayList.ConnectionPlayList = playList.ConnectionPlayListModel.ConnectionPlayList;

            switch (sheet.Location)
            {
                case PlayListSaveLocation.Temporary:
                    Kernel.PlayList.SavePlayList(playList.ConnectionPlayListModel.ConnectionPlayList, true);
                    break;
                case PlayListSaveLocation.OpenSessions:
                    ActionManager.AddConnection(connection, true, true, false);
                    break;

                case PlayListSaveLocation.PrivateSessionsPrompt:
                    var connectionPlayList = playList.ConnectionPlayListModel.ConnectionPlayList;

                    if (connectionPlayList == null)
                    {
                        return;
                    }

                    var connections = new List<Connection>();
                    connections.AddRange(Kernel.PrivateConnectionService.Connections);
                    connection.Name = connectionPlayList.Name;
                    connections.Add(connection);

                    string data = SerializationManager.SaveObjectToString(connections.ToArray());

                    if (string.IsNullOrEmpty(data) || !Kernel.SecurityService.UserInfoID.HasValue)
                    {
                        return;
                    }

                    data = Kernel.EncryptionService.EncryptWithSalt(data, Kernel.SecurityService.UserInfoID.Value.ToString(), Kernel.SecurityService.UserInfoID.Value.ToString());
                    Kernel.PrivateConnectionService.SaveConnectionContent(data);
                    break;
            }
        }

        /// <summary>
        /// Deletes the selected entries and their group contents, then reselects a group and
        /// refreshes the main view. The Source selection is read once at the start and used for the
        /// whole operation.
        /// </summary>
        private void DeleteConnections()
        {
            var currentConnections = Source.CurrentConnections;
            var visibleConnections = Source.CurrentConnectionsWithGroups;
            var sourceNode = Source.CurrentConnection;
            var currentGroup = Source.CurrentGroup;
            var isGroupSelected = Source.IsGroupSelected;

            var result = MessageBoxHelper.Prompt(GetExtendedConfirmationMessage(), false);

            if (result != DialogResult.Yes)
            {
                return;
            }

            // After deletion the view selects the parent of the selected group when a group was
            // selected, otherwise the group of the selected entry. The root type comes from the
            // selected entry, or None when nothing was selected.
            string selectGroup = string.Empty;
            var rootType = ConnectionRootType.None;
            if (sourceNode != null)
            {
                selectGroup = sourceNode.GroupMain;
                rootType = Kernel.ConnectionTypeService.GetConnectionRootType(sourceNode);
            }

            if (isGroupSelected)
            {
                selectGroup = ConnectionManager.FindParentGroup(currentGroup);
            }

            ConnectionManager.DataSource.BeginBatch();
            try
            {
                // Each entry is checked separately, so a refused entry shows its error and is
                // skipped while the others are still deleted.
                foreach (var connection in visibleConnections)
                {
                    var saveResult = Kernel.SecurityService.CanDelete(connection);
                    if (!saveResult.Result)
                    {
                        Program.MainForm.DisplaySecurityError(saveResult);
                        continue;
                    }

                    // An entry with a parent is only removed from that parent, and the parent is
                    // saved; the entry itself is not deleted through DeleteConnection.
                    if (connection.Parent != null)
                    {
                        var parent = connection.Parent;
                        parent.RemoveChild(connection);
                        ConnectionManager.SaveConnection(ConnectionManager.DataSource, parent);
                    }
                    else
                    {
                        // An entry that belongs to more than one group asks whether to delete it
                        // or only its shortcut. A result of OK deletes the entry, None deletes the
                        // shortcut, and any other result leaves it in place.
                        if (connection.Groups != null && connection.Groups.Length > 1)
                        {
                            var groupCountText = string.Format(MsgResources.TheEntryXHasShortcutsItIsInYDifferentGroupsYouHaveToChooseToDeleteTheSelectedEntryOrAllOfThem,
                                connection.Name, connection.Groups.Length);

                            var secondResult = DialogHelper.RunAlert(NSAlertStyle.Informational, groupCountText,
                                "Delete Selected", "Cancel", "Delete All");

                            if (secondResult == DialogResult.OK)
                            {
                                ConnectionManager.DeleteConnection(ConnectionManager.DataSource, connection);
                            }
                            if (secondResult == DialogResult.None)
                            {
                                ConnectionManager.DeleteConnectionShortcut(ConnectionManager.DataSource, connection);
                            }
                        }
                        else
                        {
                            ConnectionManager.DeleteConnection(ConnectionManager.DataSource, connection);
                        }
                    }
                }
            }
            finally
            {
                // The batch is closed in finally so a failing delete or save cannot leave the data
                // source in batch mode.
                ConnectionManager.DataSource.EndBatch();
            }

            // Selection happens after EndBatch, so the view works from the committed data.
            this.Source.SelectGroup(selectGroup, rootType);

            Program.MainForm?.RefreshView();
        }
    }
}
