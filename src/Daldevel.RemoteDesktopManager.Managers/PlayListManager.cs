/*
 * Stores, loads, runs and selects connection play lists kept as serialized files in the current
 * play list directory, one file per list, named after the list. Each item points at a connection
 * by data source ID and connection ID. Running, selecting and startup restoring all skip items
 * from another data source and items whose connection cannot be found. A reserved list holds the
 * open tabs; SaveOpenedConnections writes it, and OpenPlayListOnStartup reads it when no default
 * list applies. Load failures are logged and become null; save and rename failures become false
 * after an error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PlayListManager
    {
        // Becarefull with this value !
        public const string LastOpenedTabPlayListName = "LastOpened";

        public static ConnectionPlayList ClonePlayList(ConnectionPlayList connectionPlayList, bool resetDataSourceID)
        {
            // The copy takes the name, items, description, wait time and image. With
            // resetDataSourceID each item is retargeted to the currently open data source, so the
            // run and select methods will not skip it.
            ConnectionPlayList result = new ConnectionPlayList(connectionPlayList.Name, connectionPlayList.List);
            result.Description = connectionPlayList.Description;
            result.WaitTime = connectionPlayList.WaitTime;
            result.Image = connectionPlayList.Image;
            result.ImageMD5 = connectionPlayList.ImageMD5;

            if (!resetDataSourceID)
                return result;

            foreach (ConnectionPlayListItem itm in result.List)
            {
                itm.DataSourceID = ConnectionManager.DataSource.ID;
            }

            return result;
        }

        public static void DeletePlayList(string name)
        {
            string playListPath = GetFullPath(name);

            // A missing file is not an error; the call just does nothing.
            if (!File.Exists(playListPath))
                return;

            // Delete if the file exist
            File.Delete(playListPath);
        }

        public static ConnectionPlayList EditPlayList(ConnectionPlayList playList)
        {
            return Kernel.UIService.ShowEditPlayList(playList);
        }

        public static void ExecutePlayList(ConnectionPlayList playList, bool embedded)
        {
            if (playList == null)
                return;

            // Connections open one by one in list order. After each opened connection the UI
            // sleeps for the list's WaitTime, including after the last one; unknown connections
            // are skipped without a pause.
            foreach (ConnectionPlayListItem itm in playList.List)
            {
                if (itm.DataSourceID != ConnectionManager.DataSource.ID)
                    continue;

                Connection connection = ConnectionManager.FindConnection(itm.ConnectionID, null);
                if (connection != null)
                {
                    // The embedded flag only switches the mode from Auto to Embedded; every
                    // connection also gets FocusApplication set to false.
                    OpenConnectionMode openConnectionMode = OpenConnectionMode.Auto;
                    if (embedded)
                    {
                        openConnectionMode = OpenConnectionMode.Embedded;
                    }

                    OpenConnectionParameter parameter = new OpenConnectionParameter(openConnectionMode);
                    parameter.FocusApplication = false;
                    ConnectionResult connResult = ConnectionManager.OpenConnection(connection, parameter, null);
                    Kernel.UIService.Sleep(playList.WaitTime);
                }
            }
        }

        public static void ExecutePlayList(string name, bool embedded)
        {
            ExecutePlayList(GetPlayList(name), embedded);
        }

        public static ConnectionPlayList GetPlayList(string name)
        {
            try
            {
                // A missing, unreadable or malformed file is logged at debug level and returns
                // null, so callers must handle null.
                return SerializationManager.LoadObjectFromFile<ConnectionPlayList>(GetFullPath(name), false);
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
                return null;
            }
        }

        public static string[] GetPlayListNames()
        {
            string[] files = Directory.GetFiles(FileManager.CurrentPlayListDirectory);

            List<string> names = new List<string>();

            foreach (string path in files)
            {
                // Names come from file names with the extension removed; CanUseName filters out
                // the reserved last-opened list.
                string name = Path.GetFileNameWithoutExtension(path);
                if (!CanUseName(name))
                    continue;

                names.Add(name);
            }

            return names.ToArray();
        }

        public static ConnectionPlayList[] GetPlayLists()
        {
            // Unlike GetPlayListNames this keeps the reserved last-opened list; files that fail to
            // load are logged and skipped.
            string[] files = Directory.GetFiles(FileManager.CurrentPlayListDirectory);

            List<ConnectionPlayList> playLists = new List<ConnectionPlayList>();

            foreach (string path in files)
            {
                ConnectionPlayList playList = null;

                try
                {
                    playList = SerializationManager.LoadObjectFromFile<ConnectionPlayList>(path, false);
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e);
                }

                if (playList != null)
                    playLists.Add(playList);
            }

            return playLists.ToArray();
        }

        public static void OpenPlayListOnStartup()
        {
            // exit
            if (OptionManager.Options.DefaultPlayList == "None")
                return;

            ConnectionPlayList playList = null;

            // Only the value "None" turns the startup list off. An empty value means no list was
            // chosen and falls through to the last-opened tabs.
            if (!string.IsNullOrEmpty(OptionManager.Options.DefaultPlayList))
            {
                playList = GetPlayList(OptionManager.Options.DefaultPlayList);
            }

            // Reached when no default is set or it failed to load. The default is reset to empty,
            // saving options only if it changed, so a stale name is not tried again, and the
            // reserved last-opened list is loaded instead.
            if (playList == null)
            {
                // search predefined play list
                SetPlayListToDefault(string.Empty);
                playList = GetPlayList(LastOpenedTabPlayListName);
            }

            if (playList == null)
                return;

            // Only connections of the current data source that still exist are kept; if none
            // remain, nothing is opened or shown.
            List<Connection> connections = new List<Connection>();
            foreach (ConnectionPlayListItem itm in playList.List)
            {
                if (itm.DataSourceID != ConnectionManager.DataSource.ID)
                    continue;

                Connection conn = ConnectionManager.FindConnection(itm.ConnectionID, null);
                if (conn != null)
                    connections.Add(conn);
            }

            if (connections.Count == 0)
                return;

            // Without confirmation the found connections run at once, not embedded. Otherwise the
            // UI lists them and runs whatever list it returns, or nothing when it returns null.
            if (!OptionManager.Options.PlayListConfirmationAtStartup)
            {
                ExecutePlayList(new ConnectionPlayList(string.Empty, connections.ToArray()), false);
                return;
            }

            ConnectionPlayList result = Kernel.UIService.ShowLastOpenPlayList(connections.ToArray());
            if (result != null)
                ExecutePlayList(result, false);
        }

        public static bool RenamePlayList(string oldName, string newName)
        {
            if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
                return false;

            // Identical names count as success with no file access. The comparison is
            // case-sensitive, so "Servers" to "servers" goes on to the case-only path below.
            if (oldName == newName)
                return true;

            try
            {
                ConnectionPlayList playList = GetPlayList(oldName);
                if (playList == null)
                    return false;

                playList.Name = newName;

                // Only the case changes: on a case-insensitive file system both names are one file, so it is moved aside first.
                string oldPath = GetFullPath(oldName);
                string asidePath = string.Equals(oldName, newName, StringComparison.OrdinalIgnoreCase) ? oldPath + ".old" : null;
                if (asidePath != null)
                    File.Move(oldPath, asidePath);

                // With overwrite false, SavePlayList asks before replacing an existing file with
                // the new name; declining returns false. After a good save the old file is
                // removed: the aside copy in the case-only path, otherwise the file under the old
                // name.
                if (SavePlayList(playList, false))
                {
                    if (asidePath != null)
                        File.Delete(asidePath);
                    else
                        DeletePlayList(oldName);
                    return true;
                }

                // When the save failed after the original was moved aside, it is moved back so the
                // list is not lost.
                if (asidePath != null)
                    File.Move(asidePath, oldPath);
                return false;
            }
            catch (Exception ex)
            {
                Kernel.UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToRenameXList, oldName), false);
                LogManager.LogSilentError(ex);
            }

            return false;
        }

        public static void SaveOpenedConnections()
        {
            IEmbeddedConnectionConnected[] connections = Kernel.EmbeddedViewService.EmbeddedConnectionsConnected;
            // With no connected embedded connection the reserved file is deleted, so startup has
            // no tabs to restore.
            if (connections.Length == 0)
            {
                DeletePlayList(LastOpenedTabPlayListName);
                return;
            }

            List<ConnectionPlayListItem> connectionPlayListItems = new List<ConnectionPlayListItem>();
            foreach (IEmbeddedConnectionConnected connection in connections)
            {
                if (connection.Connection == null)
                    continue;

                // Each item keeps the data source, connection ID, open mode, main group and tab
                // index; entries without a connection are left out.
                connectionPlayListItems.Add(new ConnectionPlayListItem(connection.Connection.DataSourceID, 
                    connection.Connection.ID, connection.OpenConnectionMode, connection.Connection.GroupMain, connection.Index));
            }

            // Saved with the default overwrite, so the previous reserved list is replaced without
            // a prompt.
            bool res = SavePlayList(new ConnectionPlayList(LastOpenedTabPlayListName, connectionPlayListItems.ToArray()));
        }

        public static bool SavePlayList(ConnectionPlayList playList, bool overwrite = true)
        {
            // A list without a name has no file path, so it is rejected before touching the disk.
            if (playList == null || string.IsNullOrEmpty(playList.Name))
                return false;

            string path = GetFullPath(playList.Name);

            try
            {
                if (!overwrite)
                {
                    // Only when overwrite is false does an existing file trigger a confirmation;
                    // declining returns false and keeps the file.
                    if (File.Exists(path))
                    {
                        if (!Kernel.UIService.ShowConfirmationMessage(Properties.MsgResources.ThisPlayListNameAlreadyExistsOverwriteIt))
                            return false;
                    }
                }

                // Save File 
                SerializationManager.SaveObjectToFile(path, playList);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while saving shows an error naming the list, is logged, and
                // returns false; the caller sees no exception.
                bool show = Kernel.UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToSaveXList, playList.Name), false);
                bool log = LogManager.LogSilentError(ex);
                return false;
            }
        }

        public static void SelectPlayList(ConnectionPlayList playList)
        {
            if (playList == null)
                return;

            List<Connection> connections = new List<Connection>();

            foreach (ConnectionPlayListItem itm in playList.List)
            {
                // Same filter as ExecutePlayList: other data sources and missing connections are
                // dropped. The selection goes to the main form, and nothing happens when there is
                // no main form.
                if (itm.DataSourceID != ConnectionManager.DataSource.ID)
                    continue;

                Connection connection = ConnectionManager.FindConnection(itm.ConnectionID, null);
                if (connection != null)
                {
                    connections.Add(connection);
                }
            }

            if (Kernel.UIService.FrmMain != null)
                Kernel.UIService.FrmMain.SelectConnections(connections.ToArray());
        }

        public static void SetPlayListToDefault(string playListName)
        {
            // Options are saved only when the value actually changes.
            if (OptionManager.Options.DefaultPlayList != playListName)
            {
                OptionManager.Options.DefaultPlayList = playListName;
                OptionManager.SaveOptions(false);
            }
        }

        private static string GetFullPath(string playListName)
        {
            // For example, "Morning" maps to Morning.dpxpl inside the current play list directory.
            return FileUtils.Combine(FileManager.CurrentPlayListDirectory, playListName + ".dpxpl");
        }

        private static bool CanUseName(string playListName)
        {
            // The comparison with the reserved name is case-sensitive, so only the exact name
            // "LastOpened" is hidden.
            if (playListName == LastOpenedTabPlayListName)
                return false;

            return true;
        }
    }
}
