/*
 * Filters and loads connection entries into the static ConnectionManager, and resolves
 * per-connection details used when sessions are opened. On load, the raw array passes through
 * FilterConnections, which drops unrecognised merged entries and invalid ones. Unless security is
 * skipped, it also applies entry permissions, session permissions, role security and hidden-entry
 * removal. LoadConnections then clears offline, shared-template, sync and root state and re-adds
 * each surviving entry. Other helpers walk inherited groups to find a jump host, pick an alternate
 * host by ping, port or dialog, probe data-source change flags and look up connections in a
 * weak-reference cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Core;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Replaces the loaded connection state with the given array; Connection.IsLoading is reset
        /// in the finally block even when filtering or initialization throws, while
        /// SetLoadingState(true) is called before the try and is not undone here.
        /// </summary>
        private static void LoadConnections(BaseConnectionDataSource dataSource, Connection[] connections)
        {
            SetLoadingState(true);

            try
            {
                Connection.IsLoading = true;

                // Passing false for skipSecurity applies the full permission and role filtering;
                // FilterConnections hands back a null input unchanged, which is why the null check
                // below follows.
                connections = FilterConnections(connections, false);

                if (connections == null)
                {
                    connections = new Connection[0];
                }

                // Shared templates, sync entries, offline state and the root entry are cleared
                // before the loop so nothing from a previous load survives; each kept entry is
                // re-registered below.
                OfflineManager.Clear(dataSource, false);
                TemplateManager.SharedTemplates.Clear();
                SyncTypeManager.SyncConnections.Clear();

                RootConnectionManager.Clear();

                foreach (var connection in connections)
                {
                    // Null slots and entries the intelligent cache marked for deletion are
                    // skipped, so they are neither initialized nor added.
                    if (connection != null && connection.IntelligentCacheAction != IntelligentCacheAction.Delete)
                    {
                        // Migration runs before Initialize so initialization works on the migrated
                        // data.
                        MigrationConnectionManager.MigrateConnection(dataSource, connection);
                        connection.Initialize();

                        if (connection.ConnectionType == ConnectionType.Root)
                        {
                            // The root entry is stored apart from the regular list and not passed
                            // to AddConnection; if the array held several root entries, the last
                            // one wins.
                            RootConnectionManager.RootConnection = connection;
                        }
                        else
                        {
                            // An expired entry is marked Expire only while its status is still the
                            // default, so a status set explicitly is not overwritten.
                            if (connection.MetaInformation.IsExpired && ConnectionStatusManager.IsDefault(connection))
                            {
                                connection.Status = ConnectionStatus.Expire;
                            }

                            if (string.IsNullOrEmpty(connection.CreatedBy))
                            {
                                connection.CreatedBy = UIResources.lblUnknown;
                            }

                            if (connection.SharedTemplate)
                            {
                                // Shared templates go to TemplateManager instead of the regular
                                // connection list.
                                TemplateManager.AddSharedTemplate(connection, false);
                            }
                            else if (connection.Groups.Length > 1)
                            {
                                // For entries in several groups, the flag passed to AddConnection
                                // is true only when GroupMain equals the first group; e.g. Groups
                                // ["A","B"] with GroupMain "B" gives false.
                                string firstGroup = connection.Groups[0];

                                AddConnection(connection, connection.GroupMain == firstGroup);
                            }
                            else
                            {
                                AddConnection(connection, true);
                            }
                        }
                    }
                }

                // Runs over the whole filtered array, including entries skipped above because they
                // were null-checked or marked for deletion.
                AddOnManager.VerifyMissingAddons(connections, false);
            }
            finally
            {
                Connection.IsLoading = false;
            }
        }

        private static void InitConfig()
        {
            // The delay applies only on the first load and never in console mode; StartupDelay is
            // passed to Thread.Sleep, so it is in milliseconds and blocks while the wait progress
            // is shown.
            if (isFirstLoad)
            {
                if (!ConsoleManager.ConsoleMode)
                {
                    if (OptionManager.Options.StartupDelay > 0)
                    {
                        UIService.ShowWaitProgress(MsgResources.InitialStartupDelay, () => Thread.Sleep(OptionManager.Options.StartupDelay), null);
                    }
                }
            }
        }

        private static Connection PrepareConnection(Connection connection, bool excludeConnectionWithoutHostname,
            bool excludeConnectionNoType)
        {
            // Returns null for a null entry, an entry whose type and subtype pair
            // ConnectionTypeManager does not know, or, when requested, an entry without a host;
            // anything else goes to Prepare with FullHost credential resolution.
            if (connection == null)
            {
                return null;
            }

            if (ConnectionTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType) == null)
            {
                return null;
            }

            if (excludeConnectionWithoutHostname)
            {
                if (!HasHost(connection))
                {
                    return null;
                }
            }

            return Prepare(connection, excludeConnectionNoType, false, false, true, true, CredentialResolveMode.FullHost);
        }

        private static Connection[] RemoveDisconnectedMergedConnections(Connection[] connections)
        {
            // Returns an empty array rather than null for null or empty input, so callers can
            // chain filters.
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Connection[0];
            }

            // The Remote Desktop Manager application keeps every entry; other applications keep
            // non-merged entries plus merged ones that ConnectionTypeManager.IsMerged accepts.
            if (ApplicationService.IsRemoteDesktopManager)
            {
                return connections;
            }
            
            return connections.Where(x => !x.Merged || ConnectionTypeManager.IsMerged(x)).ToArray();
        }

        private static Connection[] RemovedBySessionPermission(Connection[] connections, bool offlineMode)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Connection[0];
            }

            // Administrators bypass session permission filtering entirely.
            if (SecurityManager.IsAdministrator)
            {
                return connections;
            }

            // Without a current user id the group list stays empty, and each entry is judged by
            // HasPermissionOpenSession with no groups; in offline mode the groups come from the
            // offline cache instead of SecurityManager.
            Guid[] userGroupInfos = new Guid[0];
            if (SecurityManager.UserInfoID != null)
            {
                if (offlineMode)
                {
                    userGroupInfos = GroupInfoManager.GetOfflineUserGroupInfos();
                }
                else
                {
                    userGroupInfos = SecurityManager.GetUserGroupInfos((Guid) SecurityManager.UserInfoID, true);
                }
            }
            
            return connections.Where(x => SecurityManager.HasPermissionOpenSession(x.SecurityGroup, userGroupInfos, true)).ToArray();
        }

        private static Connection[] RemoveByEntryPermissions(Connection[] connections, bool offlineMode)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Connection[0];
            }

            if (SecurityManager.IsAdministrator)
            {
                return connections;
            }

            // Works on a list copy because UpdateInherited receives and changes this list, while
            // the input array is left as given.
            var list = connections.ToList();

            Connection[] groupSecurityOfflineGroups;

            if (offlineMode)
            {
                groupSecurityOfflineGroups = OfflineManager.GetSecureConnectionGroups();
            }
            else
            {
                // Online, the secure groups come from the data source, falling back to the offline
                // cache when it returns none; if neither has any, no entry filtering takes place.
                groupSecurityOfflineGroups = DataSource.GetSecureConnectionGroups();
                if (ArrayUtils.IsNullOrEmpty(groupSecurityOfflineGroups))
                {
                    groupSecurityOfflineGroups = OfflineManager.GetSecureConnectionGroups();
                }
            }

            if (ArrayUtils.IsNullOrEmpty(groupSecurityOfflineGroups))
            {
                return connections;
            }

            Guid[] userGroupInfos = new Guid[0];
            if (SecurityManager.UserInfoID != null)
            {
                if (offlineMode)
                {
                    userGroupInfos = GroupInfoManager.GetOfflineUserGroupInfos();
                }
                else
                {
                    userGroupInfos = SecurityManager.GetUserGroupInfos((Guid) SecurityManager.UserInfoID, true);
                }
            }

            // Only groups with inherited security whose SecurityGroup the user cannot access are
            // passed to UpdateInherited with the working list; the other groups leave the list as
            // it is.
            foreach (Connection c in groupSecurityOfflineGroups)
            {
                if (c.SecurityGroupInherited)
                {
                    if (!SecurityManager.HasAccess(c.SecurityGroup, userGroupInfos))
                    {
                        UpdateInherited(c, list, false);
                    }
                }
            }

            return list.ToArray();
        }

        private static Connection[] PrepareConnections(Connection[] connections, bool offlineMode = false)
        {
            // An offline workspace outside offline mode is only logged; filtering still goes
            // ahead.
            if (OfflineManager.IsOffline)
            {
                if (!offlineMode)
                {
                    LogManager.LogSilentError(MsgResources.TheWorkSpaceIsOffline);
                }
            }

            try
            {
                // A null array throws here and lands in the catch, so null input yields an empty
                // array.
                if (connections.Length == 0)
                {
                    return new Connection[0];
                }

                // Entry permissions run before session permissions; any exception from either is
                // logged silently and results in no entries at all.
                connections = RemoveByEntryPermissions(connections, offlineMode);
                connections = RemovedBySessionPermission(connections, offlineMode);

                return connections;
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return new Connection[0];
            }
        }

        private static Connection FindConnectionForJump(Connection connection)
        {
            // An existing VPN session takes precedence over the jump settings.
            if (connection.VPN.Application == VPNApplication.ExistingSession)
            {
                return FindConnection(connection.VPN.ExistingSessionID);
            }
            var jumpType = connection.Jump.JumpType;
            switch (jumpType)
            {
                case JumpType.Inherited:
                    // The inherited groups are walked in reversed order; each has its jump-host
                    // override applied before it is checked, and the first group flagged as a jump
                    // host is returned.
                    List<Connection> group = GroupConnectionTypeManager.GetInheritedGroups(connection, true, false).ToList();
                    group.Reverse();

                    foreach (Connection c in group)
                    {
                        ConnectionOverrideManager.ApplyOverride(c, OverrideMode.JumpHost);
                        if (c.MetaInformation.IsJumpHost)
                        {
                            return c;
                        }
                        jumpType = c.Jump.JumpType;
                        
                        switch (jumpType)
                        {
                            // A group that also inherits keeps the walk going to the next group.
                            case JumpType.Inherited:
                                break;
                            case JumpType.ConnectionID:
                                // A group whose jump points back at the starting connection
                                // returns null instead of resolving that connection as its own
                                // jump host.
                                if (c.Jump.ConnectionID == connection.ID) //prevent loop
                                {
                                    return null;
                                }
                                return FindConnection(c.Jump.ConnectionID);
                            // Any other jump type in a group stops the search with null, as does
                            // running out of groups.
                            default:
                                return null;
                        }
                    }
                    return null;
                case JumpType.ConnectionID:
                    return FindConnection(connection.Jump.ConnectionID);
                default:
                    return null;
            }
        }

        private static string LFRemoveEmbedPassword(string userName)
        {
            // Truncates the user name at the first occurrence of the embedded-password mark, using
            // ordinal comparison; e.g. "admin" + mark + "secret" becomes "admin". Names without
            // the mark are returned unchanged.
            if (string.IsNullOrEmpty(userName) || !userName.Contains(AppConstants.LFEmbeddedPasswordMark))
            {
                return userName;
            }

            int startIndex = userName.IndexOf(AppConstants.LFEmbeddedPasswordMark, StringComparison.Ordinal);
            return userName.Substring(0, startIndex);
        }

        private static string GetLegacyFolderLocationForSaving()
        {
            // Prefixes the legacy folder location with "Legacy\", e.g. "Old" becomes "Legacy\Old";
            // with no location set it returns an empty string.
            if (!string.IsNullOrEmpty(SessionOptions.LegacyFolderLocation))
            {
                return $"{@"Legacy\"}{SessionOptions.LegacyFolderLocation}";
            }
            else
            {
                return string.Empty;
            }
        }

        private static Connection FindInCacheList(Dictionary<string, WeakReference> cacheList, string id)
        {
            if (cacheList == null)
            {
                return null;
            }

            // Locks on the dictionary itself, so other code using the same cache must lock that
            // same object for the lookup and removal to stay consistent.
            lock (cacheList)
            {
                try
                {
                    WeakReference weakReference;
                    if (cacheList.TryGetValue(id, out weakReference))
                    {
                        if (weakReference != null)
                        {
                            if (weakReference.IsAlive)
                            {
                                return weakReference.Target as Connection;
                            }
                        }
                        // Keys whose reference is null or whose target was collected are removed,
                        // so the cache does not keep dead entries.
                        cacheList.Remove(id);
                    }
                }
                catch (KeyNotFoundException)
                {
                    // YES THIS HAPPENS
                }
            }

            return null;
        }

        private static List<OfflineChange> GetOfflineChanges(BaseConnectionDataSource dataSource)
        {
            List<OfflineChange> offlineChanges = null;
            // Returns null, not an empty list, when there are no offline changes; callers must
            // check for null.
            if (OfflineManager.HasOfflineChanges)
            {
                string message = DebugStopwatchManager.IndentMessage(MsgResources.SynchronizingOffLineChanges, DebugLevel.Notice);

                offlineChanges = OfflineManager.GetOfflineEdits(dataSource);
            }
            return offlineChanges;
        }

        private static bool DataSourceHasSessionChanged(BaseConnectionDataSource source)
        {
            try
            {
                return source.HasSessionChanged();
            }
            catch (UserCancelConnectionException)
            {
                // User cancellation propagates; any other failure is reported as a changed
                // session, so the caller goes down its changed-session path rather than relying on
                // a failed check.
                throw;
            }
            catch
            {
                return true;
            }
        }

        private static bool DataSourceHasOverridesChanged(BaseConnectionDataSource source)
        {
            if (source == null)
                return false;
            try
            {
                // Unlike the session check, failures here are logged at debug level and reported
                // as unchanged; a null source is also reported as unchanged.
                return source.HasConnectionOverridesChanged();
            }
            catch (UserCancelConnectionException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                LogManager.LogDebug(ex, false);
                return false;
            }
        }

        private static bool DataSourceHasSecurityChanged(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
                return false;

            // Besides returning true, this resets ConnectionCacheVersion to MinVersion when
            // security changed or the data source is going online; exceptions from
            // HasSecurityChanged are not caught.
            if (dataSource.HasSecurityChanged() || dataSource.IsGoingOnline)
            {
                dataSource.ConnectionCacheVersion = BaseConnectionDataSource.MinVersion;
                return true;
            }

            return false;
        }

        private static bool IsLocalJumpFolder(OpenConnectionMode mode)
        {
            // Only Normal, JumpNoFocus and Embedded modes count; every other mode returns false.
            return (mode == OpenConnectionMode.Normal || mode == OpenConnectionMode.JumpNoFocus ||
                    mode == OpenConnectionMode.Embedded);
        }

        private static void LogOpenConnection(OpenConnectionParameter connection, ConnectionResult result)
        {
            // Returns early unless there is a parameter with a jump, a result, jump support is not
            // disabled and the result is embedded.
            if (connection == null)
                return;

            if (connection.Jump == null)
                return;

            if (result == null)
                return;

            if (DataSourceSettings.DisableRdmAgentAndJump)
                return;

            EmbeddedConnectionResult ecr = result as EmbeddedConnectionResult;

            if (ecr == null)
                return;

            // Unless the entry forces a new session, focus first moves to the existing session
            // when it can be focused.
            if (!ecr.Connection.MetaInformation.JumpForceNewSession)
            {
                if (CanFocusConnection(ecr.Connection))
                {
                    FocusConnection(ecr.Connection);
                }
            }

            IJumpView jumpView = Kernel.EmbeddedViewService.GetEmbeddedView(ecr) as IJumpView;
            if (jumpView != null)
            {
                // SSH shell jumps are handed to the view but not registered as opened connections.
                if (connection.Jump.ConnectionType != ConnectionType.SSHShell)
                {
                    OpenedConnectionManager.AddOpenedConnection(
                        new ConnectionWatcher(
                            new JumpedConnectionResult(connection.Jump.JumpCommand.ID, connection.Jump.ConnectionType,
                                connection.Jump, connection.Mode, result), null));
                }

                jumpView.Jump(connection.Jump);
            }
            else
            {
                // An embedded view that does not implement IJumpView only gets a warning; no jump
                // is performed.
                UIService.ShowWarningMessage(MsgResources.CantJumpThroughRDPLegacyEngineSession);
            }
        }

        private static void MergeConnection(Connection connection, bool merging, bool fallback = false)
        {
            if (connection == null)
                return;

            // Captured before the Add below, so the list holds the entries already present with
            // the same ID, which are then taken out of the root group.
            List<Connection> offlineConnection = rdmConnectionList.Connections.Where(x => x.ID == connection.ID).ToList();

            // Entries with no cache action are added; group-type entries with a cache action
            // instead go through UpdateInherited against the list.
            if (connection.IntelligentCacheAction == IntelligentCacheAction.Unspecified)
            {
                rdmConnectionList.Add(connection);
            }
            else if (ConnectionDefinitionManager.IsGroupType(connection, false))
            {
                UpdateInherited(connection, rdmConnectionList, true);
            }

            offlineConnection.ForEach(x => x.RemoveFromRootGroup());

            if (merging)
            {
                OfflineManager.Merge(connection);
            }


            if (connection.IntelligentCacheAction == IntelligentCacheAction.Delete)
            {
                // Deleted entries are disposed only after merging into the offline store, so Merge
                // still sees a live object.
                connection.Dispose();
            }
        }

        private static bool HasPasswordChanged(Connection connection, Connection originalConnection)
        {
            if (connection == null || originalConnection == null)
            {
                return false;
            }

            // Null and empty passwords are compared as equal, e.g. null against "" gives false; a
            // null connection on either side also gives false.
            string originalPassword = StringUtils.NullToEmpty(ExtractPassword(originalConnection, false));
            string password = StringUtils.NullToEmpty(ExtractPassword(connection, false));
            return originalPassword != password;
        }

        private static bool IsAvailableForVPN(Connection connection, ref VpnResult vpnResult)
        {
            // Without a resolvable host, availability cannot be checked, so the method logs this
            // and returns false without pinging.
            if (string.IsNullOrEmpty(ConnectionTypeManager.GetHost(connection)))
            {
                LogManager.LogInfo(MsgResources.UnableToDetectTheHostAvailability);
                return false;
            }

            bool available = false;
            // A ref parameter cannot be captured by a lambda, so the result is copied into a
            // local, filled by the ping and copied back afterwards.
            VpnResult result = vpnResult;
            UIService.ShowWaitProgress(MsgResources.PingForVPN, () => available = PingVPNHost(connection, ref result), null);
            vpnResult = result;
            return available;
        }

        /// <summary>
        /// Verify if we have alternate host with ping
        /// </summary>
        private static bool IsOnlineAlternateHostList(Connection connection)
        {
            // No alternate hosts means nothing to choose, so the connection counts as online
            // without any ping and HostFull is left unchanged.
            if (ArrayUtils.IsNullOrEmpty(connection.AlternateHostList))
            {
                return true;
            }

            // Candidates are the main host first, then each alternate, all after variable
            // replacement; values that come out empty are dropped.
            List<string> alternateHostList = new List<string>();

            string mainHost = VariableManager.ReplaceVariables(connection.HostFull, connection);
            if (!string.IsNullOrEmpty(mainHost))
            {
                alternateHostList.Add(mainHost);
            }

            foreach (string host in connection.AlternateHostList)
            {
                string alternateHost = VariableManager.ReplaceVariables(host, connection);
                if (!string.IsNullOrEmpty(alternateHost))
                {
                    alternateHostList.Add(alternateHost);
                }
            }


            // With fewer than two candidates there is no choice, e.g. an empty main host plus one
            // alternate gives one candidate and returns true unchanged.
            if (alternateHostList.Count < 2)
            {
                return true;
            }

            switch (connection.AlternateHostMode)
            {
                case AlternateHostMode.FirstOnline:
                case AlternateHostMode.AutoDetect:
                    // FirstOnline checks by ping and AutoDetect by port; when no candidate
                    // answers, HostFull keeps its value and the method still returns true.
                    PingConnectionMethod pingMoyen = PingConnectionMethod.Ping;
                    if (connection.AlternateHostMode == AlternateHostMode.AutoDetect)
                    {
                        pingMoyen = PingConnectionMethod.Port;
                    }
                    string goodHost = PingManager.IsOnlineAlternateHostList(connection, alternateHostList,
                        pingMoyen);
                    if (!string.IsNullOrEmpty(goodHost))
                    {
                        connection.HostFull = goodHost;
                    }
                    break;
                case AlternateHostMode.Dialog:
                    string selectedHost = UIService.ShowSelectFromStringList(
                        string.Empty, UIResources.lblHost, alternateHostList.ToArray());

                    // An empty selection from the dialog, such as a cancel, is the only path that
                    // returns false.
                    if (string.IsNullOrEmpty(selectedHost))
                    {
                        return false;
                    }

                    connection.HostFull = selectedHost;
                    break;
                default:
                    break;
            }
            
            return true;
        }

        private static Connection[] FilterConnections(Connection[] connections, bool skipSecurity = true)
        {
            // Null or empty input is returned as is, so the result may be null.
            if (connections == null || connections.Length == 0)
            {
                return connections;
            }

            // Merged and invalid entries are dropped first; the permission, role and hidden
            // filters run only when skipSecurity is false, and the default of true skips them.
            connections = RemoveDisconnectedMergedConnections(connections);
            connections = RemoveInvalidConnections(connections);

            if (!skipSecurity)
            {
                connections = PrepareConnections(connections, false);
                connections = SecurityRoleManager.FilterSecurity(connections);
                connections = RemoveHiddenConnections(connections);
            }

            return connections;
        }
    }
}
