/*
 * Keeps a registry of synchronization providers and runs synchronization connections through them,
 * then applies their results to the current data source. Work starts in three ways: Synchronize
 * for one connection on user request, SynchronizeAll for every automatic connection, and a
 * one-second timer that calls SynchronizeAll once the configured refresh interval in minutes has
 * passed. Each run fills a SyncConnectionResult through the matching descriptor, and ProcessResult
 * then deletes, moves and adds connections in one batch. SetSyncConnections must be called first,
 * because runs with an empty SyncConnections list do nothing and last-run times are recorded only
 * for connections in that list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SyncTypeManager
    {
        /// <summary>
        /// Provider registry searched in order by Find, so the first descriptor matching type and
        /// subtype wins.
        /// </summary>
        private static readonly List<SyncTypeDescriptor> _descriptors = new List<SyncTypeDescriptor>();
        /// <summary>
        /// Used as a map from connection ID to local time of its last run;
        /// UpdateOrAddLastSynchronisation removes any older entry before adding, keeping one pair
        /// per ID.
        /// </summary>
        private static readonly List<KeyValuePair<Guid, DateTime>> _lastSynchronisation = new List<KeyValuePair<Guid, DateTime>>();
        /// <summary>
        /// Set by Tick and cleared only by Reset, so Tick starts at most one SynchronizeAll between
        /// Reset calls.
        /// </summary>
        private static bool _synchronizationRunning;
        private static int _timerCounter;

        static SyncTypeManager()
        {
            // The one-second interval makes each Elapsed event count as one second in
            // TimerForceRefresh_Elapsed.
            TimerForceRefresh = new Timer() { Interval = 1000 };
            TimerForceRefresh.Elapsed += TimerForceRefresh_Elapsed;
            TimerForceRefresh.Start();

            LoadBuiltInSyncProviders();
        }

        /// <summary>
        /// Returns a copy, so callers cannot add or remove registered descriptors.
        /// </summary>
        public static SyncTypeDescriptor[] Descriptors => _descriptors.ToArray();
        public static int RunningSynchronizerCount { get; set; }

        public static List<Connection> SyncConnections { get; private set; } = new List<Connection>();
        public static Timer TimerForceRefresh { get; set; }

        public static SyncTypeDescriptor Find(Connection connection)
        {
            // Non-synchronization connections never match, whatever their type fields hold.
            if (connection == null || connection.ConnectionType != ConnectionType.Synchronization)
                return null;

            foreach (var d in _descriptors)
            {
                // Subtypes compare case-insensitively with null treated as empty, so "abc" matches
                // "ABC" and null matches "".
                if (d.ConnectionType == connection.Sync.SyncType && (d.SubType ?? "").ToUpper() == (connection.Document.ConnectionSubType ?? "").ToUpper())
                    return d;
            }

            return null;
        }

        public static SyncTypeDescriptor Find(SyncConnectionType connectionType, string connectionSubType)
        {
            foreach (var d in _descriptors)
            {
                if (d.ConnectionType == connectionType && (d.SubType ?? "").ToUpper() == (connectionSubType ?? "").ToUpper())
                    return d;
            }

            return null;
        }

        public static DateTime? GetLastSynchronizationDate(Guid connectionId)
        {
            foreach (KeyValuePair<Guid, DateTime> kvp in _lastSynchronisation)
            {
                if (kvp.Key == connectionId)
                    return kvp.Value;
            }

            return null;
        }

        public static string GetTypeID(SyncConnectionType connectionType, string connectionSubType)
        {
            // Enum values format by name, so a null or empty subtype gives "SYNC_" plus the type
            // name, otherwise the subtype is appended with no separator.
            if (string.IsNullOrEmpty(connectionSubType))
                return $"SYNC_{connectionType}";
            return $"SYNC_{connectionType}{connectionSubType}";
        }

        public static SyncConnectionLog ProcessResult(SyncConnectionResult result)
        {   
            // Null means nothing to apply: a run that did not finish every task, or finished with
            // no actions, changes no data.
            if ((result.TaskCount != result.CompletedTaskCount) ||
                (result.Actions.Length == 0))
                return null;

            // Drops results computed for a data source or repository that is no longer current,
            // such as one switched while a background run was working.
            if (RepositoryManager.IsCurrentRepository(result.DataSourceId, result.RepositoryId) == false)
                return null;

            SyncConnectionLog connectionLog = new SyncConnectionLog();
            ThreadManager.Invoke(() =>
            {
                // All changes go into one batch; EndBatch is in the finally block so the batch
                // closes even if a save throws, while RefreshView runs only when every action
                // succeeded.
                DataSourceManager.DataSource.BeginBatch();

                try
                {
                    foreach (SyncConnectionAction action in result.Actions)
                    {
                        foreach (Connection connection in action.DeletedConnections)
                        {
                            // A connection with a parent is removed from that parent and the
                            // parent is saved, rather than deleting the connection record itself.
                            if (connection.Parent == null)
                            {
                                ConnectionManager.DeleteConnection(ConnectionManager.DataSource, connection);
                            }
                            else
                            {
                                // Ensure removing the children
                                Connection parent = connection.Parent;
                                parent.RemoveChild(connection);

                                ConnectionManager.SaveConnection(ConnectionManager.DataSource, parent);
                            }

                            string message = string.Format(BusinessResources.LogMessage_SyncDeletedConnectionX, connection.NameExpanded);
                            LogManager.LogConnectionInformation(action.Source, message);
                            connectionLog.AddMessage(message);
                        }

                        foreach (Connection connection in action.MovedConnections)
                        {
                            // Special process when removing a group from a parent,
                            // we need to unparent its children
                            Connection parent = connection.Parent;
                            if (parent != null)
                            {
                                Connection[] unParentedConnections = ActionService.UnParentSubConnections(connection.ToSingleArray());

                                parent.RemoveChild(connection);

                                ConnectionManager.SaveConnection(ConnectionManager.DataSource, parent);
                            }

                            // Move connection to the default destination group
                            connection.Group = action.Source.Sync.EntryMismatchDestinationGroup;
                            connection.CreationSource = String.Empty;
                            ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);

                            string message = string.Format(string.Format(BusinessResources.LogMessage_SyncMovedConnectionXToY, connection.NameExpanded, action.Source.Sync.EntryMismatchDestinationGroup), connection.NameExpanded);
                            LogManager.LogConnectionInformation(action.Source, message);
                            connectionLog.AddMessage(message);
                        }


                        foreach (Connection connection in action.NewConnections)
                        {
                            // Each log message goes both to the log against the source connection
                            // and to the returned SyncConnectionLog.
                            ConnectionManager.AddConnection(DataSourceManager.DataSource, connection, false);

                            string message = string.Format(BusinessResources.LogMessage_SyncAddedConnectionX, connection.NameExpanded);
                            LogManager.LogConnectionInformation(action.Source, message);
                            connectionLog.AddMessage(message);
                        }

                    }
                }
                finally
                {
                    DataSourceManager.DataSource.EndBatch();
                }
                UIService.RefreshView();

            }, false);

            return connectionLog;
        }

        public static void Reset()
        {
            _synchronizationRunning = false;
        }

        public static void SetSyncConnections(List<Connection> list)
        {
            // Clearing first means a null list leaves SyncConnections empty; only
            // Synchronization-type connections are kept.
            SyncConnections.Clear();
            if (list == null)
                return;
            try
            {
                SyncConnections.AddRange(list.Where(p => p.ConnectionType == ConnectionType.Synchronization));
            }
            catch (Exception ex)
            {
                // Exceptions are logged at debug level and not rethrown.
                LogManager.LogDebug(ex);
            }
        }

        public static void Synchronize(Connection connection)
        {
            // Unlike SynchronizeAll, a manual run tells the user why it stops for edition or
            // permission reasons, and allows non-administrators when the data source setting
            // enables it.
            if (!RegistrationManager.IsEnterpriseEdition)
            {
                RegistrationManager.ShowFeatureNotSupported(MsgResources.SynchronizationIsOnlySupportedInTheEnterpriseEdition);
                return;
            }
            if (!SecurityManager.IsAdministrator && ConnectionManager.DataSourceSettings.EnableSynchronizationByNonAdministrators == false)
            {
                UIService.ShowErrorMessage(MsgResources.SynchronizationCanOnlyBeStartedByAnAdministrator);
                return;
            }

            if (SyncConnections.Count == 0 || OfflineManager.IsOffline)
                return;
            // One task per run; the result is shared with the continuation, which reads it only
            // after the task has finished.
            SyncConnectionResult result = new SyncConnectionResult(1, DataSourceManager.DataSourceID, RepositoryManager.RepositoryID);
            var task = new Task(() =>
            {
                // Passing true makes DoSynchronization skip the AutomaticSync check, so a manual
                // run also works for connections not set to run automatically.
                UIService.ShowWaitProgress(MsgResources.Synchronizing, () => DoSynchronization(result, connection, true));
            });
            // ContinueWith runs even when the task faults, so ProcessResult still sees the result
            // and returns null if it was not completed.
            task.ContinueWith(t =>
            {
                SyncConnectionLog log = SyncTypeManager.ProcessResult(result);

                if (AutoOpenManager.CloseOnDisconnnect)
                {
                    // With close-on-disconnect set, the application exits here when no embedded
                    // connections remain open.
                    if (Kernel.EmbeddedViewService.ConnectionCount == 0)
                        UIService.ExitApplication();
                }

                if (log == null)
                    return;

                // An empty log message shows "no new computer" and a non-empty one shows the log,
                // both suppressed for silent connections.
                if (string.IsNullOrEmpty(log.Message))
                {
                    if (!connection.Sync.IsSilent)
                        UIService.ShowMessage(MsgResources.NoNewComputerFound);
                    return;
                }

                if (connection.Sync.IsSilent)
                    return;

                UIService.ShowMessage(log.Message);
            });
            task.Start();
        }

        public static void SynchronizeAll()
        {
            // Runs only for an administrator on the enterprise edition while online, and fails
            // quietly otherwise.
            if (!SecurityManager.IsAdministrator || !RegistrationManager.IsEnterpriseEdition || OfflineManager.IsOffline)
                return;

            Connection[] arr = SyncConnections.ToArray();
            if (arr.Length == 0)
                return;

            // Clones decouple the background work from SyncConnections, which SetSyncConnections
            // may clear or refill meanwhile.
            Connection[] clones = new Connection[arr.Length];
            for (int index = 0; index < clones.Length; index++)
            {
                clones[index] = arr[index].Clone(true);
            }
            Task.Factory.StartNew(() =>
            {
                // IDs are captured once before the loop, so if the repository changes mid-run,
                // ProcessResult drops every later result.
                var dataSourceId = DataSourceManager.DataSourceID;
                var repositoryId = RepositoryManager.RepositoryID;
                foreach (Connection connection in clones)
                {
                    // Create the object that will hold the result of this synchronisation
                    SyncConnectionResult result = new SyncConnectionResult(1, dataSourceId, repositoryId);

                    // Passing false limits this run to connections with AutomaticSync set.
                    DoSynchronization(result, connection, false);
                    SyncConnectionLog log = SyncTypeManager.ProcessResult(result);
                }
            });
        }

        public static void Tick()
        {
            _timerCounter++;

            // Fires on the 31st call after a reset of the counter, then counting restarts from
            // zero.
            if (_timerCounter > 30)
            {
                _timerCounter = 0;
                if (!_synchronizationRunning)
                {
                    _synchronizationRunning = true;
                    SynchronizeAll();
                }
            }
        }

        private static void DoSynchronization(SyncConnectionResult result, Connection connection, bool silent)
        {
            if (connection == null)
                return;

            // Each early return leaves result untouched, which ProcessResult then treats as
            // incomplete or empty.
            if (OptionManager.Options.SynchronizerEnableExecution == false)
                return;

            if (!silent)
            {
                if (!connection.Sync.AutomaticSync)
                    return;
            }

            // Looks up the provider by the subtype stored on connection.Sync, not by the
            // document's subtype used in Find(Connection).
            var descriptor = Find(connection.Sync.SyncType, connection.Sync.ConnectionSubType);

            if (descriptor == null)
                return;

            // Decremented in finally, so the count returns to its prior value even if the provider
            // throws.
            RunningSynchronizerCount++;

            try
            {
                // The run time is recorded before the provider is called, so a failing run still
                // updates the last synchronization date.
                UpdateOrAddLastSynchronisation(connection);
                descriptor.Sync(result, connection);
            }
            finally
            {
                RunningSynchronizerCount--;
            }
        }

        /// <summary>
        /// Seconds counted since the last forced refresh, reset whenever forced refresh is turned
        /// off.
        /// </summary>
        private static int _dwTimerSecond;

        private static void TimerForceRefresh_Elapsed(object sender, EventArgs e)
        {
            if (!OptionManager.Options.SynchronizerForceAutomaticRefresh)
            {
                _dwTimerSecond = 0;
                return;
            }

            _dwTimerSecond++;
            // With SynchronizerAutomaticRefreshTimer at 5, SynchronizeAll fires on the 300th
            // one-second tick, about every five minutes.
            if (_dwTimerSecond >= OptionManager.Options.SynchronizerAutomaticRefreshTimer * 60)
            {
                _dwTimerSecond = 0;
                SynchronizeAll();
            }
        }

        private static void LoadBuiltInSyncProviders()
        {
            // EC2SyncDescriptor is the only provider registered here.
            _descriptors.Add(new EC2SyncDescriptor());
        }

        /// <summary>
        /// Update the last synchronisation time for a connection
        /// </summary>
        /// <param name="connection">Connection to update</param>
        private static void UpdateOrAddLastSynchronisation(Connection connection)
        {
            // Remove the last synchronisation  information then re-add
            foreach (Connection item in SyncConnections)
            {
                // Matches by ID, so clones from SynchronizeAll update the entry of their original;
                // connections not in SyncConnections get no entry.
                if (item.ID == connection.ID)
                {
                    if (_lastSynchronisation.Any(x => x.Key == connection.ID))
                    {
                        _lastSynchronisation.Remove(_lastSynchronisation.FirstOrDefault(x => x.Key == connection.ID));
                    }
                    _lastSynchronisation.Add(new KeyValuePair<Guid, DateTime>(connection.ID, DateTime.Now));
                }
            }
        }
    }
}
