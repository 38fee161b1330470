/*
 * Takes connections read from a data source and merges them into the static in-memory list held by
 * ConnectionManager, then works on that list and on single connections. PreprocessFulfill drops
 * empty entries and sorts the rest. It sends each one to the shared-template, root or regular
 * merge path, then filters the merged list by deletion state, security roles and user filters
 * before keeping it. Other helpers remove connections or group subtrees, prepare a connection for
 * a retry after an open error, decide whether a VPN must be opened, offer offline mode, and save
 * edited connections and embedded attachments. rdmConnectionList and the ID, name and cached-array
 * caches are shared state, and ResetGlobalConnection clears them together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// The duplicate-ID rule means only the first occurrence of an ID, in sorted order, is
        /// merged with callCustomPreProcess and the true flag. Later entries with the same ID are
        /// merged with both flags false.
        /// </summary>
        internal static void PreprocessFulfill(BaseConnectionDataSource dataSource, Connection[] connections, bool callCustomPreProcess = true)
        {
            try
            {
                // Stays set for the whole run; the finally block clears it after an early return
                // or an exception too.
                Connection.IsLoading = true;

                using (var sw = DebugStopwatchManager.Create("PreProcess", true, ProfilerLevel.Debug))
                {
                    // The result is checked for null as well as for being empty. When nothing is
                    // left, the method returns before any merge or filter, and the loaded list is
                    // untouched.
                    connections = RemoveEmptyConnections(connections, true);
                }

                if (connections == null || connections.Length == 0)
                {
                    return;
                }

                // Sorting by cache action, then ID, then type puts entries with the same action
                // and ID next to each other. This decides which occurrence of an ID comes first
                // and gets the full merge below.
                var orderedConnections = connections.OrderBy(conn => conn.IntelligentCacheAction)
                    .ThenBy(conn => conn.ID)
                    .ThenBy(conn => conn.ConnectionType)
                    .ToArray();

                // Holds IDs that already had their full merge, so repeated IDs in the input take
                // the lighter merge path.
                var mergedIds = new HashSet<Guid>();
                // Each child stopwatch is resumed with Run and paused right after its step, so its
                // time adds up across every loop pass under the parent "FillAndProcessGroup"
                // timer.
                using (var press = DebugStopwatchManager.Create("FillAndProcessGroup", true, ProfilerLevel.Debug))
                using (var worker2 = DebugStopwatchManager.Create("MergeLocalDataSource", press, false, false, ProfilerLevel.Debug))
                using (var doAll = DebugStopwatchManager.Create("MergeData", press, false, false, ProfilerLevel.Debug))
                using (var pre3 = DebugStopwatchManager.Create("AddSharedTemplate", press, false, false, ProfilerLevel.Debug))
                using (var worker1 = DebugStopwatchManager.Create("MigrateConnection", press, false, false, ProfilerLevel.Debug))
                {
                    foreach (var connection in orderedConnections)
                    {
                        if (connection == null)
                        {
                            continue;
                        }

                        // Only created or updated entries are migrated, initialized and given
                        // defaults. Entries with any other cache action go straight to the routing
                        // below.
                        if (connection.IntelligentCacheAction == IntelligentCacheAction.CreatedOrUpdated)
                        {
                            worker1.Run(false);
                            MigrationConnectionManager.MigrateConnection(dataSource, connection);
                            worker1.Pause();
                            connection.Initialize();

                            // Expire is set only when IsDefault reports the current status as the
                            // default one, so any other status already on the connection is kept.
                            if (connection.MetaInformation.IsExpired && ConnectionStatusManager.IsDefault(connection))
                            {
                                connection.Status = ConnectionStatus.Expire;
                            }
                            if (string.IsNullOrEmpty(connection.CreatedBy))
                            {
                                connection.CreatedBy = UIResources.lblUnknown;
                            }
                        }

                        // Shared template takes priority over root. Neither templates nor the root
                        // ever reach MergeLoadedConnection or mergedIds; they are only merged with
                        // the offline cache.
                        if (connection.SharedTemplate)
                        {
                            pre3.Run(false);
                            TemplateManager.AddSharedTemplate(connection, false);
                            OfflineManager.Merge(connection, null);
                            pre3.Pause();
                        }
                        else if (connection.ConnectionType == ConnectionType.Root)
                        {
                            // The global root is replaced only by a created or updated root. A
                            // root with another cache action is still merged with the offline
                            // cache.
                            if (connection.IntelligentCacheAction == IntelligentCacheAction.CreatedOrUpdated)
                            {
                                RootConnectionManager.RootConnection = connection;
                            }

                            pre3.Run(false);
                            OfflineManager.Merge(connection, null);
                            pre3.Pause();
                        }
                        else // Neither a template or a root
                        {
                            // Second and later entries with an ID already merged skip the custom
                            // pre-process and pass false for the last flag.
                            if (mergedIds.Contains(connection.ID))
                            {
                                doAll.Run(false);
                                MergeLoadedConnection(connection, false, false);
                                doAll.Pause();
                            }
                            else
                            {
                                worker2.Run(false);
                                mergedIds.Add(connection.ID);
                                MergeLoadedConnection(connection, callCustomPreProcess, true);
                                worker2.Pause();
                            }
                        }
                    }
                }

                Connection[] requestedPermission;
                using (DebugStopwatchManager.Create("ApplyFilters", true, ProfilerLevel.Debug))
                {
                    // The three filters run in order, each on the output of the previous one.
                    // Deleted entries are removed first, using the current offline state, then
                    // security-role filtering, then the data source's user filter.
                    requestedPermission = RemoveDeletedConnections(rdmConnectionList.ToConnectionArray(), OfflineManager.IsOffline);
                    requestedPermission = SecurityRoleManager.FilterSecurity(requestedPermission);
                    requestedPermission = ApplyFilters(requestedPermission);
                }

                // Passing false clears the list and the caches without disposing the loaded
                // connections. This matters because the filtered array was built from them and is
                // kept on the next line.
                ResetGlobalConnection(false);
                rdmConnectionList.KeepConnections(requestedPermission);

                using (DebugStopwatchManager.Create("LoadMissingAddOns", true, ProfilerLevel.Debug))
                {
                    // Add-ons are checked only against the final, filtered set of loaded
                    // connections.
                    AddOnManager.VerifyMissingAddons(rdmConnectionList.LoadedConnections, false);
                }
            }
            finally
            {
                // Runs on every exit path, so no caller sees IsLoading left set.
                Connection.IsLoading = false;
            }
        }

        /// <summary>
        /// Guid.Empty is ignored. Any other ID removes every matching entry from the loaded list,
        /// so duplicates go too, and null entries are skipped.
        /// </summary>
        internal static void RemoveConnection(Guid id)
        {
            if (id == Guid.Empty)
            {
                return;
            }

            rdmConnectionList.RemoveConnections(conn => conn != null && conn.ID == id);
        }

        /// <summary>
        /// Works on the list passed in, not the global list. Returns false for a null group, a null
        /// list or an empty list, or when nothing matched.
        /// </summary>
        internal static bool RemoveGroupChildren(Connection groupConnection, List<Connection> connections, bool dispose = false)
        {
            if (groupConnection == null || connections == null || connections.Count == 0)
            {
                return false;
            }

            // Adding a trailing slash to both sides makes the prefix test match whole path
            // segments. A group "Servers" then does not claim connections in "Servers2", because
            // "Servers2" plus a slash does not start with "Servers" plus a slash.
            var groupPath = StringUtils.EnsureTraillingSlash(groupConnection.GroupMain);
            var removed = false;

            // Walks from the end so that removing the current item does not shift the items still
            // to be visited.
            for (var index = connections.Count - 1; index > -1; index--)
            {
                var connection = connections[index];
                // Connections already flagged Deleted stay in the list and are not disposed.
                if (connection.IntelligentCacheAction == IntelligentCacheAction.Deleted)
                {
                    continue;
                }

                // Cheap raw prefix test on Group; entries that fail it skip the slash-normalized
                // path comparison.
                if (!connection.GroupMain.StartsWith(groupConnection.Group))
                {
                    continue;
                }

                if (StringUtils.EnsureTraillingSlash(connection.GroupMain).StartsWith(groupPath))
                {
                    connections.Remove(connection);
                    removed = true;
                    // Disposal is left to the caller's choice, because removed connections may
                    // still be in use elsewhere.
                    if (dispose)
                    {
                        connection.Dispose();
                    }
                }
            }

            return removed;
        }

        /// <summary>
        /// With merge set, the appended connection is also merged with the offline cache via
        /// OfflineManager.Merge.
        /// </summary>
        private static void AddConnection(Connection connection, bool merge)
        {
            rdmConnectionList.AppendConnection(connection);

            if (merge)
            {
                OfflineManager.Merge(connection, null);
            }
        }

        /// <summary>
        /// Returns the same array when it is null, empty or there are no active filters. Otherwise
        /// it returns a new array holding only connections that pass the current filter.
        /// </summary>
        private static Connection[] ApplyFilters(Connection[] connections)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return connections;
            }

            if (!DataSource.Filters.HasFilters)
            {
                return connections;
            }

            return connections.Where(connection => connection.PassFilter(DataSource.Filters.CurrentFilter)).ToArray();
        }

        /// <summary>
        /// Adjusts the connection, and possibly the open mode, before another open attempt. Returns
        /// false only when custom preparation fails or the user cancels the login prompt; modes not
        /// listed return true unchanged.
        /// </summary>
        private static bool ManageConnectionOpenError(Connection connection, ref OpenConnectionMode openMode)
        {
            switch (openMode)
            {
                case OpenConnectionMode.RemoteDesktopCopy:
                    connection.AlternateHostMode = AlternateHostMode.AlternateCopy;
                    break;
                case OpenConnectionMode.Custom:
                    if (!ConnectionTypeManager.PrepareCustomOpen(connection))
                    {
                        return false;
                    }

                    break;
                case OpenConnectionMode.RemoteDesktopProcess:
                case OpenConnectionMode.SolutionLaunch:
                case OpenConnectionMode.FileTransferReadWrite:
                    // Clears host credentials and the links to credential and personal
                    // connections, and turns on the prompt flag.
                    connection.HostDomain = string.Empty;
                    connection.HostPassword = string.Empty;
                    connection.HostUserName = string.Empty;
                    connection.CredentialConnectionID = string.Empty;
                    connection.PersonalConnectionID = string.Empty;
                    connection.PromptCredentials = true;

                    // Unless this is an RDPConfigured connection and the option hands the prompt
                    // to the host, the manager prompts itself. The prompt is filled in with the
                    // RDP user name and domain. openMode is switched to Fulfill before the dialog,
                    // so the caller sees Fulfill even after a cancel.
                    if (connection.ConnectionType != ConnectionType.RDPConfigured || !OptionManager.Options.RDPOpenPromptCredentialHandleByHost)
                    {
                        connection.PromptCredentials = false;
                        openMode = OpenConnectionMode.Fulfill;
                        var result = Kernel.UIService.ShowUserLogin(connection.RDP.UserName, connection.RDP.Domain, string.Empty);
                        if (result.Cancel)
                        {
                            return false;
                        }
                        connection.HostUserName = result.UserName;
                        connection.HostDomain = result.Domain;
                        connection.HostPassword = result.Password;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Sets ClearTextPassword according to the data source's mode and records password history.
        /// In Advanced mode the password comes from the parameter data source; in Normal mode it
        /// comes from the connection type's host password.
        /// </summary>
        private static void ManageConnectionValidCustom(BaseConnectionDataSource BaseConnectionDataSource, Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            switch (DataSource.ClearTextPasswordMode)
            {
                case ClearTextPasswordMode.None:
                    connection.ClearTextPassword = string.Empty;
                    break;
                case ClearTextPasswordMode.Normal:
                    connection.ClearTextPassword = StringUtils.NullToEmpty(ConnectionTypeManager.GetHostPassword(connection, true));
                    break;
                case ClearTextPasswordMode.Advanced:
                    connection.ClearTextPassword = StringUtils.NullToEmpty(BaseConnectionDataSource.GetClearTextPassword(connection));
                    break;
            }

            // An empty history is first seeded with OldPassword. The current host password is then
            // recorded on every call.
            if (connection.MetaInformation.PasswordHistory.Length == 0)
            {
                connection.MetaInformation.SavePasswordHistory(connection.OldPassword, true, "", "");
            }

            connection.MetaInformation.SavePasswordHistory(ConnectionTypeManager.GetHostPassword(connection, false), false, "", "");

            GroupConnectionTypeManager.NormalizeGroup(connection);
        }

        /// <summary>
        /// Returns true to let the open go ahead. It skips the check when the warning is off, the
        /// log is unsupported or the app is offline, and only the first log entry is shown.
        /// </summary>
        private static bool ManageWarnIfAlreadyOpener(Connection connection)
        {
            if (connection == null || !connection.Events.WarnIfAlreadyOpened || !DataSource.Log.IsSupported || OfflineManager.IsOffline)
            {
                return true;
            }

            ConnectionLogEntity[] entity = DataSource.Log.GetOpenedConnectionInfo(connection.ID);
            if (entity == null || entity.Length == 0)
            {
                return true;
            }

            var userName = entity[0].Username;
            var loggedUserName = entity[0].LoggedUserName;
            var connectionUserName = entity[0].ConnectionUsername;
            var machineName = entity[0].MachineName;
            // A missing start time is formatted as default(DateTime) rather than failing.
            var startDateTime = entity[0].StartDateTime.GetValueOrDefault().ToString(FormatManager.GetDateTimeFormat(false, false));
            var prompt = entity[0].Prompt;
            var title = "Info";

            if (!Kernel.UIService.ShowConnectionAlreadyOpenedConfirmation(connection, userName, loggedUserName,
                    connectionUserName, machineName, startDateTime, prompt, title))
            {
                return false;
            }

            // Once the user confirms, the earlier session is marked closed manually in the log.
            if (entity[0].ConnectionID.HasValue)
            {
                LogManager.LogConnectionClosedManual(entity[0].ConnectionID.Value);
            }

            return true;
        }

        /// <summary>
        /// Returns true when a VPN should be opened before connecting. A WebBrowser VPN always
        /// returns false. An enabled VPN that is not yet open returns true at once; an enabled VPN
        /// that is already open still goes through the mode checks.
        /// </summary>
        private static bool VPNConnect(Connection connection, ref VpnResult vpnResult)
        {
            if (connection.VPN.Application == VPNApplication.WebBrowser)
            {
                return false;
            }

            if (connection.VPN.Enabled)
            {
                if (!VPNManager.IsOpened(connection))
                {
                    return true;
                }
            }

            switch (connection.VPN.Mode)
            {
                case VPNMode.CiscoTCPDetect:
                    // The VPN is needed only when the host cannot be reached.
                    return !IsHostReachable(connection, ref vpnResult);
                case VPNMode.OpenVPNTCPUserActionStart:
                    return Kernel.UIService.ShowYesNoQuestionMessage(MsgResources.DoYouWantToOpenTheVPN) == DialogResult.Yes;
                case VPNMode.TraceRoute:
                    if (string.IsNullOrEmpty(connection.VPN.DetectNetworkAdapterName))
                    {
                        return false;
                    }

                    // All() ignores non-Ethernet adapters, so the result is true only if every
                    // Ethernet adapter passes DoPingTraceRoute. It is also true when no Ethernet
                    // adapter exists.
                    return NetworkInterface.GetAllNetworkInterfaces().All(adapter =>
                    {
                        if (adapter.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                        {
                            return true;
                        }

                        return FileUtils.DoPingTraceRoute(adapter.Id, connection.VPN.DetectNetworkAdapterName);
                    });
                case VPNMode.PingDetectUserActionStart:
                    if (IsHostReachable(connection, ref vpnResult))
                    {
                        return false;
                    }
                    return Kernel.UIService.ShowYesNoQuestionMessage(MsgResources.DoYouWantToOpenTheVPN) == DialogResult.Yes;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Drops the VPN result and always resets VPN.Mode to None afterwards, even if an exception
        /// is thrown. A later call therefore falls into the default case unless the
        /// enabled-but-closed check returns first.
        /// </summary>
        private static bool VPNConnect(Connection connection)
        {
            try
            {
                VpnResult vpnResult = null;
                return VPNConnect(connection, ref vpnResult);
            }
            finally
            {
                connection.VPN.Mode = VPNMode.None;
            }
        }

        /// <summary>
        /// Asks at most once per data source. The verified flag is set before asking, so a No
        /// answer is not asked again. Returns true and sets IsReady only if going offline actually
        /// left the app offline.
        /// </summary>
        private static bool OfflineCacheSuccess(BaseConnectionDataSource data)
        {
            if (data.PromptForOfflineMode)
            {
                if (!data.HasVerifiedPromptForOfflineMode && OfflineManager.OfflineModeAvailable(data))
                {
                    data.HasVerifiedPromptForOfflineMode = true;
                    if (Kernel.UIService.ShowYesNoQuestionMessage(MsgResources.DoYouWantToConnectInOfflineMode) == DialogResult.Yes)
                    {
                        OfflineManager.GoOffline(data, true);
                        if (OfflineManager.IsOffline)
                        {
                            IsReady = true;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The ID and name lookups and the cached array must be cleared together, or stale lookups
        /// would survive a list reset.
        /// </summary>
        private static void ClearCaches()
        {
            connectionsByID.Clear();
            connectionsByName.Clear();
            cachedConnections = null;
        }

        /// <summary>
        /// With force, the default, every loaded connection is disposed before the list is emptied.
        /// PreprocessFulfill passes false because it keeps some of them.
        /// </summary>
        private static void ResetGlobalConnection(bool force = true)
        {
            using (DebugStopwatchManager.Create("ResetGlobalConnection", true, ProfilerLevel.Debug))
            {
                if (force)
                {
                    rdmConnectionList.LoadedConnections.ForEach(itr => { itr.Dispose(); });
                }

                rdmConnectionList.RemoveAllConnections();
                ClearCaches();
            }
        }

        /// <summary>
        /// Validates and saves an edited connection, then logs the kind of save. A child is saved
        /// through its parent. When no data source is passed or found, the connection is still
        /// normalized but not saved.
        /// </summary>
        private static void ManageConnectionChanged(Connection connection, Connection oldConnection, BaseConnectionDataSource BaseConnectionDataSource)
        {
            if (connection == null)
            {
                return;
            }

            if (BaseConnectionDataSource == null)
            {
                LogManager.LogSilentError("Internal BaseConnectionDataSource is undefined. This should not happen.");
                BaseConnectionDataSource = DataSourceManager.FindDataSource(connection.DataSourceID);
            }

            ManageConnectionValidCustom(BaseConnectionDataSource, connection);

            if (BaseConnectionDataSource == null)
            {
                return;
            }

            // The flag is set only for the duration of the save and logging, and it is reset at
            // the end.
            connection.PermissionChanged = HasPermissionChanged(connection, oldConnection);

            SaveConnectionLogResult logResult = SaveConnectionLogResult.None;
            bool? saved = BaseConnectionDataSource.SaveConnection(connection.IsChild ? connection.Parent : connection);

            // Maps the save result: null logs None, true logs Insert, or Insert_NoActivity when
            // IsSavedFromExisting reports a copy of an existing connection, and false logs Update.
            if (saved != null)
            {
                if (saved.Value)
                {
                    if (IsSavedFromExisting(connection, oldConnection))
                    {
                        logResult = SaveConnectionLogResult.Insert_NoActivity;
                    }
                    else
                    {
                        logResult = SaveConnectionLogResult.Insert;
                    }
                }
                else
                {
                    logResult = SaveConnectionLogResult.Update;
                }
            }

            LogSaveResult(logResult, connection);
            connection.PermissionChanged = false;
        }

        /// <summary>
        /// Compares permission stamps without regard to case. It is false when either side is null,
        /// as with a brand-new connection.
        /// </summary>
        private static bool HasPermissionChanged(Connection connection, Connection oldConnection)
        {
            if (connection == null || oldConnection == null)
            {
                return false;
            }

            return string.Compare(connection.Security.GetPermissionStamp(), oldConnection.Security.GetPermissionStamp(), StringComparison.OrdinalIgnoreCase) != 0;
        }

        /// <summary>
        /// Replaces the stored embedded attachment of the same subtype. Returns false only for a
        /// null connection or null data. It returns true even when no data source is found, and in
        /// that case nothing is saved.
        /// </summary>
        private static bool SaveEmbeddedData(Connection connection, global::RemoteDesktopManager.AddOn.EmbeddedDataInfo embeddedData, BaseConnectionDataSource dataSource)
        {
            if (connection == null)
            {
                return false;
            }

            if (embeddedData == null)
            {
                return false;
            }

            if (dataSource == null)
            {
                LogManager.LogSilentError("Internal BaseConnectionDataSource is undefined. This should not happen.");
                dataSource = DataSourceManager.FindDataSource(connection.DataSourceID);
            }

            var existingAttachment = AttachmentManager.GetEmbeddedAttachment(connection.ID.ToString(), embeddedData.SubType);

            if (existingAttachment != null && dataSource != null)
            {
                dataSource.Attachment.DeleteAttachment(existingAttachment);
            }

            AttachmentItem attachment = new AttachmentItem();
            {
                attachment.IsPrivate = true;
            }

            var tempFilePath = string.Empty;
            string filePath;

            // Raw bytes with no path are written to a fixed temp file and saved with an empty file
            // name. Otherwise the given path is used and its file name is kept.
            if (string.IsNullOrEmpty(embeddedData.Path) && embeddedData.Data != null)
            {
                tempFilePath = FileUtils.Combine(FileManager.TempDirectory, "tmp.tmp");
                File.WriteAllBytes(tempFilePath, embeddedData.Data);
                filePath = tempFilePath;
                attachment.Filename = string.Empty;
            }
            else
            {
                filePath = embeddedData.Path;
                attachment.Filename = Path.GetFileName(filePath);
            }

            attachment.PrivateSubType = StringUtils.NullToEmpty(embeddedData.SubType);
            attachment.ConnectionID = connection.ID;
            GroupConnectionTypeManager.EnsureNonVirtualGroup(connection);

            if (dataSource != null)
            {
                dataSource.Attachment.SaveAttachment(attachment, filePath);
            }

            // tempFilePath stays empty when a real path was used, so only the temp copy is ever
            // deleted here.
            if (File.Exists(tempFilePath))
            {
                File.Delete(tempFilePath);
            }

            return true;
        }
    }
}
