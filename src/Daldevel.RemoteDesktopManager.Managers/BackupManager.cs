/*
 * Picks a backup destination for the active data source and sends serialized connection snapshots
 * to it, either right away or after a delay. Backup keeps at most one automatic snapshot per data
 * source in a queue, overwriting an earlier one, and starts a 10-second timer. When the timer
 * fires, the queue is copied, cleared and passed to ThreadManager.Invoke, and each entry goes to
 * Current.Backup. BackupForce and ForcePendingBackup skip the timer. The Restore methods fetch a
 * history entry from Current and load it into the current data source, into a new SQLite data
 * source, or into a protected file the user picks.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Globalization;
using System.IO;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class BackupManager
    {
        #region Static
        /// <summary>
        /// Searched in insertion order by Current and Find, so if two descriptors shared a
        /// BackupConnectionType, the one added first would win.
        /// </summary>
        private static readonly List<BackupDescriptor> _backupDescriptors;
        /// <summary>
        /// Automatic snapshots waiting for the timer. Backup keeps at most one non-manual entry per
        /// data source ID. The timer handler empties the list, and so does ForcePendingBackup.
        /// </summary>
        private static readonly List<PendingBackup> _pendingBackupList;

        /// <summary>
        /// Batches automatic backups. A System.Timers.Timer raises Elapsed on a thread-pool thread
        /// and repeats by default, so timer_Elapsed turns it off first.
        /// </summary>
        private static readonly System.Timers.Timer _timer;

        private static FileExportBackupDescriptor _fileExportBackupDescriptor;
        private static HtmlExportBackupDescriptor _htmlExportBackupDescriptor;
        private static NoBackupDescriptor _noBackupDescriptor;
        private static OnlineBackupDescriptor _onlineBackupDescriptor;

        static BackupManager()
        {
            _backupDescriptors = new List<BackupDescriptor>();
            _pendingBackupList = new List<PendingBackup>();

            _timer = new System.Timers.Timer();

            // The adding order below sets the search order for Current and Find.
            OnlineBackupDescriptor = new OnlineBackupDescriptor();
            FileExportBackupDescriptor = new FileExportBackupDescriptor();
            NoBackupDescriptor = new NoBackupDescriptor();
            HtmlExportBackupDescriptor = new HtmlExportBackupDescriptor();

            _backupDescriptors.Add(OnlineBackupDescriptor);
            _backupDescriptors.Add(FileExportBackupDescriptor);
            _backupDescriptors.Add(NoBackupDescriptor);
            _backupDescriptors.Add(HtmlExportBackupDescriptor);

            // Stays idle until Backup queues something, so any Backup calls made within the
            // 10-second window are merged into one send per data source.
            _timer.Enabled = false;
            _timer.Elapsed += timer_Elapsed;
            _timer.Interval = 10000; // 10 seconds
        }

        #region Properties

        /// <summary>
        /// Re-evaluated on every read from the active data source's BackupConnectionType. It falls
        /// back to NoBackupDescriptor when there is no data source or no descriptor matches, so it
        /// never returns null.
        /// </summary>
        public static BackupDescriptor Current
        {
            get
            {
                if (DataSourceManager.DataSource is null)
                    return NoBackupDescriptor;

                foreach (var descriptor in _backupDescriptors)
                {
                    if (DataSourceManager.DataSource.BackupConnectionType == descriptor.BackupConnectionType)
                        return descriptor;
                }

                return NoBackupDescriptor;
            }
        }

        /// <summary>
        /// Returns an empty string rather than the descriptor's name while the backup is
        /// unsupported or unconfigured.
        /// </summary>
        public static string DestinationName
        {
            get
            {
                if (!IsConfigured)
                    return string.Empty;

                return Current.DestinationName;
            }
        }

        /// <summary>
        /// This setter is public, but the static constructor already added the original instance to
        /// _backupDescriptors. Assigning a new one here doesn't change what Current or Find return.
        /// </summary>
        public static FileExportBackupDescriptor FileExportBackupDescriptor
        {
            get
            {
                return _fileExportBackupDescriptor;
            }
            set
            {
                _fileExportBackupDescriptor = value;
            }
        }

        public static bool HasPendingBackups
        {
            get
            {
                return _pendingBackupList.Count > 0;
            }
        }

        public static HtmlExportBackupDescriptor HtmlExportBackupDescriptor
        {
            get
            {
                return _htmlExportBackupDescriptor;
            }
            private set
            {
                _htmlExportBackupDescriptor = value;
            }
        }

        /// <summary>
        /// First step of a chain: IsSupported, then IsConfigured, then IsConnected, then IsExpired.
        /// Each step reads Current again and only asks it when the step before passed.
        /// </summary>
        public static bool IsConfigured
        {
            get
            {
                if (IsSupported)
                {
                    return Current.IsConfigured;
                }

                return false;
            }
        }

        public static bool IsConnected
        {
            get
            {
                if (IsConfigured)
                {
                    return Current.IsConnected;
                }

                return false;
            }
        }

        /// <summary>
        /// False whenever the descriptor is not connected, so an unconnected but configured
        /// destination never counts as expired.
        /// </summary>
        public static bool IsExpired
        {
            get
            {
                return IsConnected && Current.IsExpired;
            }
        }

        public static bool IsSupported
        {
            get
            {
                return Current.IsSupported;
            }
        }

        public static NoBackupDescriptor NoBackupDescriptor
        {
            get
            {
                return _noBackupDescriptor;
            }
            private set
            {
                _noBackupDescriptor = value;
            }
        }

        public static OnlineBackupDescriptor OnlineBackupDescriptor
        {
            get
            {
                return _onlineBackupDescriptor;
            }
            private set
            {
                _onlineBackupDescriptor = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Queues a delayed automatic backup. Shortcut entries are dropped unless they are a
        /// shortcut root, and ItemCount records the filtered count. Example: 10 connections with 3
        /// plain shortcuts queue an ItemCount of 7, while entryCount is passed through unchanged.
        /// </summary>
        public static void Backup(BaseConnectionDataSource dataSource, Connection[] connections, int entryCount)
        {
            if (!IsConfigured || ArrayUtils.IsNullOrEmpty(connections))
                return;

            // Remove all shortcut connections before serializing
            connections = connections.Where(item => item.IsShortcutRoot || !item.IsShortcut).ToArray();

            var connectionsXml = SerializationManager.SaveObjectToString(connections);
            bool handled = false;

            // Merges with an existing automatic entry for the same data source: the newer snapshot
            // and counts replace the old ones, so only the latest state is sent when the timer
            // fires.
            foreach (var backup in _pendingBackupList)
            {
                if (backup.DataSourceID != dataSource.ID || backup.ManualBackup)
                    continue;

                handled = true;
                backup.Connections = connectionsXml;
                backup.EntryCount = entryCount;
                backup.ItemCount = connections.Length;
                break;
            }

            if (!handled)
            {
                _pendingBackupList.Add(new PendingBackup(connectionsXml, dataSource, entryCount, connections.Length, false));
            }

            // Runs even when an existing entry was updated, so the queue always has a pending
            // timer run after this call.
            _timer.Start();
        }

        /// <summary>
        /// Sends a manual backup at once, on the caller's thread. Any automatic snapshot still
        /// queued for this data source stays queued and is sent later by the timer.
        /// </summary>
        public static void BackupForce(BaseConnectionDataSource dataSource, Connection[] connections, int entryCount)
        {
            if (!IsConfigured || ArrayUtils.IsNullOrEmpty(connections))
                return;

            // Remove all shortcut connections before serializing
            connections = connections.Where(item => item.IsShortcutRoot || !item.IsShortcut).ToArray();

            var json = SerializationManager.SaveObjectToString(connections);

            var backup = new PendingBackup(json, dataSource, entryCount, connections.Length, true);

            backup_OperationDone(backup);
        }

        public static bool EnsureReady()
        {
            return Current.EnsureReady();
        }

        /// <summary>
        /// Unlike Current, this returns null when no descriptor has the requested type.
        /// </summary>
        public static BackupDescriptor Find(BackupConnectionType backupType)
        {
            foreach (var descriptor in _backupDescriptors)
            {
                if (descriptor.BackupConnectionType == backupType)
                    return descriptor;
            }

            return null;
        }

        /// <summary>
        /// Sends every queued snapshot on the caller's thread, then empties the queue, so the next
        /// timer run finds nothing left from these entries.
        /// </summary>
        public static void ForcePendingBackup()
        {
            foreach (var backup in _pendingBackupList)
            {
                backup_OperationDone(backup);
            }

            _pendingBackupList.Clear();
        }

        /// <summary>
        /// Restore the connections to the current datasource
        /// </summary>
        /// <param name="historyId">The id of the connection into the history, see <see cref="BackupDescriptor.GetHistory(BaseConnectionDataSource)"/></param>
        public static bool Restore(string historyId)
        {
            // Needs a configured destination that is not expired. Because IsExpired is false when
            // not connected, a configured but disconnected destination still gets past this check.
            if (!IsReadyForOperation())
                return false;

            // A null data source name restores against the current data source. The restored set
            // replaces the current connections through ConnectionManager.
            var connections = Current.Restore(historyId, null);

            if (connections is null)
                return false;

            ConnectionManager.RestoreConnections(connections);
            return true;
        }

        /// <summary>
        /// Restore the connections to a newly created datasource
        /// </summary>
        /// <param name="historyId">The id of the connection into the history, see <see cref="BackupDescriptor.GetHistory(BaseConnectionDataSource)"/></param>
        /// <param name="name">The name of the new datasource</param>
        public static bool RestoreToNewDatasource(string dataSourceName, string historyId, string name)
        {
            if (!IsReadyForOperation())
                return false;

            var connections = Current.Restore(historyId, dataSourceName);

            if (connections is null)
                return false;

            // Naming tries three options in turn: "name" plus the default extension, then the
            // RestoreBackupNameFormat name with historyId left-padded to five characters (for
            // example "42" becomes "00042"), then random GUID names until no file with that name
            // exists.
            var dataSource = new SQLiteConnectionDataSource();

            dataSource.Name = name;
            dataSource.Database = Path.Combine(FileManager.DataSourceDefaultDirectory, name + Constants.DataSourceDefaultExtension);

            if (File.Exists(dataSource.DatabasePathExpanded))
            {
                name = string.Format(Constants.RestoreBackupNameFormat, name, historyId.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0'), Constants.DataSourceDefaultExtension);
                dataSource.Database = Path.Combine(FileManager.DataSourceDefaultDirectory, name);
            }

            while (File.Exists(dataSource.DatabasePathExpanded))
            {
                dataSource.Database = Path.Combine(FileManager.DataSourceDefaultDirectory, string.Format("{0}.{1}", Guid.NewGuid(), Constants.DataSourceDefaultExtension));
            }

            // The new data source is initialized, added to the options, saved, and shown in the UI
            // before any connections are loaded.
            dataSource.Initialize();

            OptionManager.Options.DataSourceList.Add(dataSource);
            OptionManager.SaveOptions(false);
            UIService.RefreshDataSources();

            // Restores into the instance that ConnectionManager holds, found by ID. If none is
            // found, it returns false, but the data source has already been added to the options
            // and saved.
            var ds = ConnectionManager.DataSources.FirstOrDefault(item => item.ID == dataSource.ID);

            if (ds == null)
                return false;

            ConnectionManager.DataSource = ds;

            ConnectionManager.RestoreConnections(connections);
            return true;
        }

        /// <summary>
        /// Restore the connections to a protected file chosen by the user
        /// </summary>
        /// <param name="historyId">The id of the connection into the history, see <see cref="BackupDescriptor.GetHistory(BaseConnectionDataSource)"/></param>
        public static bool RestoreToSecureRdmFile(string dataSourceName, string historyId, SecureString masterKey)
        {
            // Unlike the other two restore methods, this does not call IsReadyForOperation. It
            // only checks that Current returned connections.
            var connections = Current.Restore(historyId, dataSourceName);

            if (connections is null)
                return false;

            string name = string.Format(Constants.RestoreBackupNameFormat, dataSourceName, historyId.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0'), ApplicationManager.Descriptor.DefaultExtension);
            name = FileManager.ReplaceInvalidChars(name);

            bool saved = false;
            // saved becomes true only if the callback gets a non-empty file name before
            // ShowSavePanel returns. A cancelled panel returns false.
            UIService.ShowSavePanel(ApplicationManager.Descriptor.DefaultFilter, name, false, true, fileName =>
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    ImportExportManager.ExportToRDMFile(fileName, connections, true, false, false, masterKey, false);
                    saved = true;
                }
            }, false);

            return saved;
        }

        #endregion Methods

        #region Internal private members

        private static bool IsReadyForOperation()
        {
            if (!IsConfigured)
                return false;

            if (IsExpired)
                return false;

            return true;
        }

        private static void backup_OperationDone(PendingBackup backup)
        {
            // Uses whatever descriptor Current returns at the time of sending, not when the entry
            // was queued. The data source is looked up again by its ID string, and a false result
            // shows the generic BackupFailed message.
            if (Current.Backup(DataSourceManager.FindDataSourceByDataSourceID(backup.DataSourceID.ToString()), backup.Connections, backup.EntryCount, backup.ItemCount, backup.ManualBackup))
            {
                return;
            }

            UIService.ShowErrorMessage(MsgResources.BackupFailed, false);
        }

        /// <summary>
        /// Makes the repeating timer act as a one-shot. The queue is copied and cleared before work
        /// starts, so a Backup call made while sending begins a fresh queue and restarts the timer.
        /// </summary>
        private static void timer_Elapsed(object sender, EventArgs e)
        {
            _timer.Enabled = false;

            var pendingBackups = new PendingBackup[_pendingBackupList.Count];

            _pendingBackupList.CopyTo(pendingBackups, 0);
            _pendingBackupList.Clear();

            ThreadManager.Invoke(() =>
            {
                foreach (PendingBackup backup in pendingBackups)
                {
                    backup_OperationDone(backup);
                }
            }, false);
        }

        /// <summary>
        /// A serialized snapshot waiting to be sent. DataSourceID and ManualBackup are fixed when
        /// it is created, while Backup overwrites Connections, EntryCount and ItemCount when it
        /// merges a newer snapshot.
        /// </summary>
        private class PendingBackup
        {
            private string _connections;
            private Guid _datasourceId;
            private int _entryCount;
            private int _itemCount;
            private bool _manualBackup;

            public PendingBackup(string dataSourceXml, BaseConnectionDataSource dataSource, int entryCount, int itemCount, bool manualBackup)
            {
                Connections = dataSourceXml;
                DataSourceID = dataSource.ID;
                ManualBackup = manualBackup;
                EntryCount = entryCount;
                ItemCount = itemCount;
            }

            public string Connections
            {
                get
                {
                    return _connections;
                }
                set
                {
                    _connections = value;
                }
            }

            public Guid DataSourceID
            {
                get
                {
                    return _datasourceId;
                }
                private set
                {
                    _datasourceId = value;
                }
            }

            public int EntryCount
            {
                get
                {
                    return _entryCount;
                }
                set
                {
                    _entryCount = value;
                }
            }

            public int ItemCount
            {
                get
                {
                    return _itemCount;
                }
                set
                {
                    _itemCount = value;
                }
            }

            public bool ManualBackup
            {
                get
                {
                    return _manualBackup;
                }
                private set
                {
                    _manualBackup = value;
                }
            }
        }

        #endregion Internal private members

        #endregion Static
    }
}
