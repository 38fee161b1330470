/*
 * Loads a data source's connections from its offline copy, applies and checks the data source's
 * settings, and keeps the in-memory connection list with its lazy lookups. OpenCustomDataSource
 * first sets the shared DataSourceSettings from the offline copy. It then either returns early or
 * preloads offline connections into RDMConnectionList, the shared templates and the root
 * connection. DataSourceSettingsCheck reads that same shared DataSourceSettings, so one of the
 * apply methods must run before it. ConnectionList rebuilds its cached array and GUID dictionary
 * on demand, and each of its mutating methods discards them through NeedToSort.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Returns true both when preloading is skipped and when it succeeds. It returns false only
        /// when the preloaded entries contain no RDMRootGroup connection.
        /// </summary>
        private static bool OpenCustomDataSource(BaseConnectionDataSource dataSource, bool fromReload = false)
        {
            ConnectionManager.ApplyDataSourceSettingsWithConnectionCache(dataSource);
            // Because && binds tighter than ||, this reads as (first open and the cache sync
            // succeeded) or (no offline file and no offline support) or offline not allowed. A
            // reload never tries the cache sync, so it always reaches the offline file checks.
            if ((!fromReload && ConnectionManager.SyncConnectionsFromCache(dataSource)) || !File.Exists(OfflineManager.OfflineFileName(dataSource)) && !dataSource.SupportOfflineMode || !OfflineManager.AllowOffline(OfflineMode.Offline))
                return true;
            using (DebugStopwatchManager.Create("Preloading All Connections", true, ProfilerLevel.Standard))
            {
                ProfileService.LogDebug("Using Offline Engine Type: " + OptionManager.Options.OfflineEngineType, ProfilerLevel.Standard);
                List<Connection> list = OfflineManager.PreloadConnections(dataSource).ToList<Connection>();

                // User groups are dropped only from what goes into RDMConnectionList. The
                // unfiltered list is still used below for shared templates and the root lookup.
                Connection[] connections = list.Where<Connection>(x => x.ConnectionType != ConnectionType.RDMUserGroup).ToList<Connection>().Select<Connection, Connection>(x => ConnectionManager.ConvertDVLSConnections(x)).ToArray<Connection>();

                // On a first open the preloaded connections are appended to whatever the list
                // already holds. Only a reload empties it first.
                if (fromReload)
                    ConnectionManager.RDMConnectionList.Clear();

                ConnectionManager.RDMConnectionList.Add(ConnectionManager.ValidateConnections(connections, true));

                // Shared templates are replaced wholesale on every preload. They are taken from
                // the unfiltered list, so shared user groups are included.
                TemplateManager.SharedTemplates.Clear();
                TemplateManager.SharedTemplates.AddRange(list.Where<Connection>(x => x.Shared));
                Connection connection = list.FirstOrDefault<Connection>(x => x.ConnectionType == ConnectionType.RDMRootGroup);
                // At this point RDMConnectionList is already filled, but RootConnection keeps its
                // previous value.
                if (connection == null)
                    return false;
                RootConnectionManager.RootConnection = connection;
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Preloaded {0} connections", ConnectionManager.RDMConnectionList.Count), DebugLevel.Debug);
                if (dataSource.CachingEnabled)
                    LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Connections Cache Version: {0}", dataSource.ConnectionCacheVersion.ByteArrayToHexString()), DebugLevel.Debug);
            }
            return true;
        }

        private static void LogDataSourceSettings(BaseConnectionDataSource dataSource)
        {
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Data Source Offline Mode: {0}", OfflineManager.OfflineMode), DebugLevel.Debug);
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Data Source Session Caching Type: {0}", dataSource.SessionCachingType), DebugLevel.Debug);
            if (!dataSource.CachingEnabled)
                return;
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Connections Cache Version: {0}", dataSource.ConnectionCacheVersion.ByteArrayToHexString()), DebugLevel.Debug);
        }

        /// <summary>
        /// Fetches the settings live from the data source, unlike the cached variant below. A null
        /// data source just clears the shared settings.
        /// </summary>
        private static void ApplyDataSourceSettings(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                ConnectionManager.DataSourceSettings = null;
            }
            else
            {
                using (DebugStopwatchManager.Create("Loading DataSource Settings", true, ProfilerLevel.Standard))
                    ConnectionManager.DataSourceSettings = dataSource.GetDataSourceSettings();

                // The offline copy is written before the policy check, so it is saved even when
                // the policies are rejected and the exception below is thrown.
                OfflineManager.Save(dataSource);

                if ((!DataSourceManager.ApplyPolicies(ConnectionManager.DataSourceSettings)))
                    throw new UserCancelConnectionException();
            }
        }

        /// <summary>
        /// Takes the settings from the offline copy without contacting the data source. It does not
        /// save them and does not apply policies.
        /// </summary>
        private static void ApplyDataSourceSettingsWithConnectionCache(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                ConnectionManager.DataSourceSettings = null;
            }
            else
            {
                ConnectionManager.DataSourceSettings = OfflineManager.GetDataSourceSettings(dataSource);
            }
        }

        /// <summary>
        /// Returns true when no settings are loaded. It returns false when the data source refuses
        /// this client, or when a version bound fails for a non-administrator.
        /// </summary>
        private static bool DataSourceSettingsCheck(BaseConnectionDataSource dataSource)
        {
            if (ConnectionManager.DataSourceSettings == null)
                return true;
            if (ApplicationManager.IsRemoteDesktopManager)
            {
                if ((!ConnectionManager.DataSourceSettings.AllowAccessMacRDM))
                {
                    UIService.ShowWarningMessage(MsgResources.ConnectionRefusedTheDataSourceRefusesConnectionsFromTheMacRDMClient, false);
                    return false;
                }
            }

            // The minimum and maximum version checks are skipped when running under PowerShell.
            if (!PowerShellManager.IsPowerShell)
            {
                if (ConnectionManager.DataSourceSettings.CheckMinimalVersionMac)
                {
                    if (!ConnectionManager.MinimalApplicationVersionCheck(ConnectionManager.DataSourceSettings.RDMMinimalVersionMac, ConnectionManager.DataSourceSettings.RDMInstallerPathMac))
                        return false;
                }
                if (ConnectionManager.DataSourceSettings.CheckMaximalVersionMac)
                {
                    if (!ConnectionManager.MaximalApplicationVersionCheck(ConnectionManager.DataSourceSettings.RDMMaximalVersionMac, ConnectionManager.DataSourceSettings.RDMInstallerPathMac))
                        return false;
                }
            }

            // Policies and the system message are processed only after the access and version
            // checks have passed.
            DataSourceManager.ProcesDataSourceSettingsPolicies();
            DataSourceManager.ProcessDataSourceSystemMessage(ConnectionManager.DataSourceSettings, dataSource);

            if ((!string.IsNullOrEmpty(ConnectionManager.DataSourceSettings.Serial)))
            {
                // These are the expiration dates of the current serial (aa) and of the data
                // source's serial (sr). Either can be null; the second lookup passes false.
                DateTime? aa = RegistrationManager.GetExpirationDateFromSerial(OptionManager.Options.RegistrationSerial);
                DateTime? sr = RegistrationManager.GetExpirationDateFromSerial(ConnectionManager.DataSourceSettings.Serial, false);
                // In trial mode the data source serial is tried in place of the current one.
                // NoError keeps it and EmailNotValid restores the old serial. Any other error
                // leaves the data source serial set. Registration is then checked again with
                // default arguments.
                if (RegistrationManager.IsTrial)
                {
                    string oldSerial = OptionManager.Options.RegistrationSerial;
                    OptionManager.Options.RegistrationSerial = ConnectionManager.DataSourceSettings.Serial;
                    OptionManager.Options.RegistrationName = string.Empty;
                    RegistrationError error = RegistrationManager.CheckRegistration(false);


                    switch (error)
                    {
                        case RegistrationError.NoError:
                            OptionManager.Options.RegistrationSerial = ConnectionManager.DataSourceSettings.Serial;
                            break;
                        case RegistrationError.EmailNotValid:
                            OptionManager.Options.RegistrationSerial = oldSerial;
                            break;
                    }

                    OptionManager.Options.RegistrationName = string.Empty;
                    RegistrationError error2 = RegistrationManager.CheckRegistration();
                }
                else
                {
                    if (sr.HasValue)
                    {
                        // The data source serial is adopted only when it expires later, or when
                        // the current serial has no date. Example: current expiring before the
                        // data source's date means adopt; equal dates keep the current serial.
                        if ((!aa.HasValue || aa.Value < sr.Value))
                        {
                            OptionManager.Options.RegistrationSerial = ConnectionManager.DataSourceSettings.Serial;
                            // A registration name of "Trial" is cleared so it does not carry over
                            // onto the adopted serial.
                            if (OptionManager.Options.RegistrationName == "Trial")
                                OptionManager.Options.RegistrationName = string.Empty;
                            RegistrationManager.CheckRegistration();
                        }
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Fails when the running assembly version is above the data source's maximum. An invalid
        /// or empty maximum passes. Example: running 2.1 against a maximum of 2.0 shows the
        /// warning, uses the data source's custom message when it has one, and tries to launch the
        /// installer.
        /// </summary>
        private static bool MaximalApplicationVersionCheck(string serialMaximalVersion, string installerPath)
        {
            if (!VersionUtils.IsValid(serialMaximalVersion))
                return true;
            if (!String.IsNullOrEmpty(serialMaximalVersion))
            {
                if (new Version(SystemService.AssemblyVersion) > new Version(serialMaximalVersion))
                {
                    if (string.IsNullOrEmpty(dataSourceSettings.MaximalMacVersionMessage))
                        UIService.ShowWarningMessage(string.Format(MsgResources.DataSourceMaximalVersionCheckFailed, (object)serialMaximalVersion, (object)ConnectionManager.DataSource.Name), false);
                    else
                        UIService.ShowWarningMessage(dataSourceSettings.MaximalMacVersionMessage, false);
                    if (!String.IsNullOrEmpty(installerPath))
                    {
                        // Any failure to start the installer is swallowed, so it never changes the
                        // check's result.
                        try
                        {
                            Process.Start(installerPath);
                        }
                        catch { }
                    }
                    // Administrators are warned but allowed to continue.
                    if (!SecurityManager.IsAdministrator)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors the maximum check. It fails when the running version is below the data source's
        /// minimum, e.g. running 1.9 against a minimum of 2.0.
        /// </summary>
        private static bool MinimalApplicationVersionCheck(string serialMinimalVersion, string installerPath)
        {
            if (!VersionUtils.IsValid(serialMinimalVersion))
                return true;
            if (!String.IsNullOrEmpty(serialMinimalVersion))
            {
                if (new Version(SystemService.AssemblyVersion) < new Version(serialMinimalVersion))
                {
                    if (string.IsNullOrEmpty(dataSourceSettings.MinimalMacVersionMessage))
                        UIService.ShowWarningMessage(string.Format(MsgResources.DataSourceMinimalVersionCheckFailed, (object)serialMinimalVersion, (object)ConnectionManager.DataSource.Name), false);
                    else
                        UIService.ShowWarningMessage(dataSourceSettings.MinimalMacVersionMessage, false);
                    if (!String.IsNullOrEmpty(installerPath))
                    {
                        try
                        {
                            Process.Start(installerPath);
                        }
                        catch { }
                    }
                    if (!SecurityManager.IsAdministrator)
                        return false;
                }
            }
            return true;
        }

        internal partial class ConnectionList
        {
            /// <summary>
            /// Snapshot returned by ToArray. It is reset when the list changes and when a sort
            /// reorders it.
            /// </summary>
            private Connection[] cachedArray;
            /// <summary>
            /// Lazily built lookup of RDMFile connections by lowercased Guid. It is reset whenever
            /// NeedToSort is set to true.
            /// </summary>
            private Dictionary<string, Connection> cachedDictionary;
            private bool isSorted;
            private readonly List<Connection> connections = new List<Connection>();

            public int Count
            {
                get
                {
                    return this.connections.Count;
                }
            }

            public Dictionary<string, Connection> Dictionary
            {
                get
                {
                    if (this.cachedDictionary == null)
                    {
                        try
                        {
                            // Grouping by key before ToDictionary avoids a duplicate-key
                            // exception: when two files share a Guid differing only by case, the
                            // first in list order wins. The catch runs the identical query once
                            // more.
                            this.cachedDictionary = this.connections.Where<Connection>(x => x.ConnectionType == ConnectionType.RDMFile).ToList<Connection>().GroupBy<Connection, string, Connection>(x => x.Guid.ToLower(), x => x).ToDictionary<IGrouping<string, Connection>, string, Connection>(x => x.Key, x => x.FirstOrDefault<Connection>());
                        }
                        catch
                        {
                            this.cachedDictionary = this.connections.Where<Connection>(x => x.ConnectionType == ConnectionType.RDMFile).ToList<Connection>().GroupBy<Connection, string, Connection>(x => x.Guid.ToLower(), x => x).ToDictionary<IGrouping<string, Connection>, string, Connection>(x => x.Key, x => x.FirstOrDefault<Connection>());
                        }
                    }
                    return this.cachedDictionary;
                }
            }

            internal bool NeedToSort
            {
                get
                {
                    return !this.IsSorted;
                }
                // Setting true drops both caches. Setting false leaves them as they are.
                private set
                {
                    if (value)
                    {
                        this.cachedArray = null;
                        this.cachedDictionary = null;
                    }
                    this.IsSorted = !value;
                }
            }

            /// <summary>
            /// Exposes the live list. Changes made through it do not reset the cached array or
            /// dictionary until ConnectionChanged or another mutating method runs.
            /// </summary>
            protected internal List<Connection> Connections
            {
                get
                {
                    return this.connections;
                }
            }

            private bool IsSorted
            {
                get
                {
                    return this.isSorted;
                }
                set
                {
                    this.isSorted = value;
                }
            }

            /// <summary>
            /// A null connection is ignored and does not invalidate the caches.
            /// </summary>
            public void Add(Connection connection)
            {
                if (connection == null)
                    return;
                this.connections.Add(connection);
                this.NeedToSort = true;
            }

            /// <summary>
            /// A null or empty array returns without touching the caches.
            /// </summary>
            public void Add(Connection[] tabCon)
            {
                if (tabCon == null || tabCon.Length == 0)
                    return;
                this.connections.AddRange(tabCon);
                this.NeedToSort = true;
            }

            public void Clear()
            {
                this.connections.Clear();
                this.NeedToSort = true;
            }

            /// <summary>
            /// Used when connections change in place. It only marks the list unsorted and drops the
            /// caches.
            /// </summary>
            public void ConnectionChanged()
            {
                this.NeedToSort = true;
            }

            public void Remove(Connection connection)
            {
                if (connection == null)
                    return;
                this.connections.Remove(connection);
                this.NeedToSort = true;
            }

            /// <summary>
            /// The caches are invalidated even when no connection matched.
            /// </summary>
            public void RemoveAll(Predicate<Connection> match)
            {
                this.Connections.RemoveAll(match);
                this.NeedToSort = true;
            }

            /// <summary>
            /// An empty list triggers InitRoot instead of sorting and leaves the sorted flag as it
            /// was. Otherwise the sort is skipped when the list is already sorted, unless force is
            /// true.
            /// </summary>
            public void Sort(bool force = false)
            {
                if (this.connections.Count == 0)
                {
                    ConnectionManager.InitRoot();
                }
                else
                {
                    if (this.IsSorted && !force)
                        return;
                    ConnectionManager.SortConnections(this.connections);
                    // The sort reorders the list, so the array snapshot must be rebuilt. Setting
                    // NeedToSort to false below does not clear it.
                    this.cachedArray = null;
                    this.NeedToSort = false;
                }
            }

            /// <summary>
            /// Returns the same array instance to every caller until the list changes. Callers
            /// therefore share one snapshot.
            /// </summary>
            public Connection[] ToArray()
            {
                if (this.cachedArray == null)
                    this.cachedArray = this.connections.ToArray();
                return this.cachedArray;
            }
        }
    }
}
