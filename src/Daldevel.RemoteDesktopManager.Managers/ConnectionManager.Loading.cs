/*
 * Loads a data source's connections into the shared static ConnectionManager state, and decides
 * how the closing of a connection session is logged. LoadConnections compares the data source with
 * the recorded loadedDataSourceID and loadedRepositoryID, then handles the offline, cached and
 * custom paths. When a reload is needed it calls LoginAndLoadConnectionsFromDatasource to
 * authenticate, check access and fetch connections. Its finally block records the source as
 * loaded, rebuilds the filtered connection list, syncs offline changes and raises update events,
 * whichever path returned. IsReady, the loaded IDs and isFirstLoad are shared state that these
 * steps set and read in a fixed order.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System.Collections.Generic;
using Daldevel.Utils;
using System.Linq;
using System;
using Daldevel.RemoteDesktopManager.Properties;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Windows.Forms;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.Entities;
using RemoteDesktopManager.AddOn;
using System.Timers;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Returns None for null input or a connection excluded from opened sessions. An embedded
        /// result that is still open uses the type's embedded mode. Any other result uses the
        /// type's external mode, but only when its process is alive and is not the current
        /// application. For example, a closed embedded result with a null Process falls through to
        /// the final None.
        /// </summary>
        private static global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode GetConnectionLogCloseMode(Connection connection, ConnectionResult result)
        {
            if (connection == null || result == null || connection.ExludeFromOpenedSession)
            {
                return global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode.None;
            }

            if (result is EmbeddedConnectionResult embedded)
            {
                if (!embedded.IsClosed)
                {
                    return ConnectionTypeManager.SupportLogCloseEmbedded(connection.ConnectionType, connection.ConnectionSubType);
                }
            }

            //With external Assure that the process is alive and NOT RDM itself
            try
            {
                // Comparing with the current process Id keeps a result whose process is this
                // application from being logged as an external session. Process members can throw
                // once the process is gone; such errors are only logged at debug level, and the
                // method then returns None.
                if (result.Process != null && !BusinessHelper.HasExited(result.Process) && result.Process.Id != AppInfo.CurrentProcess.Id)
                {
                    return ConnectionTypeManager.SupportLogCloseExternal(connection.ConnectionType, connection.ConnectionSubType);
                }

                
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }


            return global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode.None;
        }

        /// <summary>
        /// A null list does nothing, and changes are pushed only while IsReady is true. If the user
        /// cancels the sync, the list is cleared, IsReady drops to false and loadedDataSourceID
        /// becomes null. IsConnectionAvailable then returns false on the next LoadConnections,
        /// which forces a reload.
        /// </summary>
        private static void SyncOfflineChanges(List<OfflineChange> offlineChanges)
        {
            if (offlineChanges != null)
            {
                if (IsReady)
                {
                    try
                    {
                        OfflineManager.SyncOfflineChanges(offlineChanges, true);
                    }
                    catch (UserCancelConnectionException)
                    {
                        // you canceled have to reload anyway, we have stuff in queue
                        ClearConnections(true);

                        IsReady = false;

                        loadedDataSourceID = null;
                    }
                }
            }
        }

        /// <summary>
        /// A connection whose type and subtype pair has no registered descriptor is returned
        /// unchanged; otherwise the descriptor's TransformBeforeConnect result is used.
        /// </summary>
        private static Connection TransformForCurrentHost(Connection conn)
        {
            ConnectionTypeDescriptor desc = ConnectionTypeManager.Find(conn.ConnectionType, conn.ConnectionSubType);
            if (desc == null)
            {
                return conn;
            }
            return desc.TransformBeforeConnect(conn);
        }

        private static bool PerformanceProfilerEnabled()
        {
            return true;
        }

        #region Load

        /// <summary>
        /// Returns false for any data source that is not an RDMOConnectionDataSource. It also
        /// returns false, after showing a feature-not-supported message, for an Enterprise or Pro
        /// subscription outside the enterprise edition. The caller stops logging in whenever this
        /// returns false.
        /// </summary>
        private static bool PromptForRDMOEnterpriseRequired(BaseConnectionDataSource dataSource)
        {
            if (!(dataSource is RDMOConnectionDataSource rdmods))
            {
                return false;
            }

            if (!RegistrationManager.IsEnterpriseEdition && (rdmods.SubscriptionType == RDMOSubscriptionType.Enterprise || rdmods.SubscriptionType == RDMOSubscriptionType.Pro))
            {
                bool result = RegistrationManager.ShowFeatureNotSupported(string.Format(MsgResources.EnterpriseAndProRDMODatabasesAreOnlySupportedInTheXEdition, RegistrationManager.EnterpriseLabel));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empty IDs make IsConnectionAvailable report false, so the next load treats any data
        /// source as a switch.
        /// </summary>
        public static void ClearLoadedDataSource()
        {
            loadedDataSourceID = string.Empty;
            loadedRepositoryID = string.Empty;
        }
        /// <summary>
        /// Returns false when the same source is already loaded and no reload was forced, unless
        /// offline changes were imported or custom overrides were applied; those make it true. In
        /// the catch path, a handled error returns true only when the source was switched, the load
        /// is not ready, or the application is offline.
        /// </summary>
        public static bool LoadConnections(BaseConnectionDataSource dataSource)
        {

            using (DebugStopwatchManager.Create(string.Format("Loading connections from {0} [{1}] with data source [{2}]", dataSource, dataSource.TypeName, GetCurrentLocationPath()), true, ProfilerLevel.Profile))
            {
                // The refresh timer is stopped first so that a periodic refresh cannot run against
                // a half-built list.
                refreshTimer.Enabled = false;

                List<OfflineChange> offlineChanges = null;

                bool unavailableDataSource = false;

                try
                {
                    // "Unavailable" here means "not the source already loaded": a different ID or
                    // repository, or nothing loaded yet. Suggested credentials and the security
                    // provider are reset so that the previous source's credentials do not carry
                    // over.
                    unavailableDataSource = !IsConnectionAvailable(dataSource);
                    if (unavailableDataSource)
                    {
                        CredentialsManager.ResetSuggestedCredentials();
                        DataSourceManager.DataSource.ClearSecurityProvider();
                        suggestedCredentials = null;
                    }

                    // The finally block still runs on this early return and records this source as
                    // loaded.
                    if (UserIsExpired(dataSource))
                    {
                        return unavailableDataSource;
                    }

                    if (OfflineManager.IsOffline)
                    {
                        // Do not load anything if already loaded & offline
                        if (((!isFirstLoad && unavailableDataSource) || rdmConnectionList == null || rdmConnectionList.SelectionChanged == 0))
                        {
                            ClearConnections(true);

                            // The loaded IDs are cleared before the cached load; the finally block
                            // writes them again afterwards.
                            ClearLoadedDataSource();

                            return LoadCachedConnections(dataSource, true);
                        }

                        return false;
                    }



                    
                    //Even if we use the partial caching we clear the cache since it doesn't have sideffects
                    ResetSession();

                    // Everything is cleared on a switch, for a source without intelligent caching,
                    // or for one whose version equals MinVersion. In the other cases the existing
                    // connections are kept for an incremental update.
                    if (unavailableDataSource || !dataSource.SupportIntelligentCaching || dataSource.VersionEqual(BaseConnectionDataSource.MinVersion))
                    {
                        // Clear
                        ClearConnections(true);
                        TemplateManager.SharedTemplates.Clear();
                        SyncTypeManager.SyncConnections.Clear();
                        RootConnectionManager.Clear();
                    }


                    if (dataSource is SQLServerConnectionDataSource)
                    {
                        // With integrated security a message is shown, and the "No" answer (the
                        // details button) opens a web page. Whatever the answer, the load ends
                        // here with IsReady false, UserCancelled set, and a return of true.
                        if (((SQLServerConnectionDataSource)dataSource).IntegratedSecurity)
                        {
                            if (UIService.ShowYesNoCancelMessage(null, string.Format(MsgResources.SecurityFlaw1WithLink, "https://helpcenter.daldevel.net/RDMProductBulletins"), UIResources.butContinue, UIResources.butDetails, null) == DialogResult.No)
                            {
                                var resut = WebBrowserService.OpenBrowser("https://www.daldevel.net/support/technical-bulletins/rdm/");
                            }
                            IsReady = false;
                            DataSource.UserCancelled = true;
                            return true;
                        }
                    }

                    var returnValue = true;
                    bool offlineValue = false;

                    //Enterprise Cloud limitation until we implement RDP cloud reload
                    if (dataSource.IsEnterpriseDataSource && !RegistrationManager.IsEnterpriseEdition)
                    {
                        ClearConnections(true);
                    }
                    else
                    {

                        bool firstDbConnection = IsFirstDbConnection(dataSource);

                        // The non-short-circuit | makes RequiresReload run even when this is the
                        // first database connection.
                        var forceReload = RequiresReload(dataSource) | firstDbConnection;

                        LogManager.LogDebug($"Unavailable Data Source: {unavailableDataSource} - First DB manual connection: {firstDbConnection} - ForceReload: {forceReload}", DebugLevel.Debug);

                        if (unavailableDataSource || forceReload)
                        {
                            // Import before switching to get offline changes
                            offlineChanges = ImportBeforeDataSourceSwitch(dataSource);

                            offlineValue = offlineChanges != null && offlineChanges.Count > 0;

                            if (firstDbConnection)
                            {
                                // On a first database connection, an advanced source also starts
                                // from an empty security context, a fresh offline state and an
                                // empty list.
                                if (dataSource.IsAdvancedDataSource)
                                {
                                    SecurityManager.ResetUserSecurityContextAndCaches();
                                    OfflineManager.Reset(dataSource);
                                    ClearConnections(true);
                                }
                            }

                            // Records whether progress was shown, so the finally block hides it
                            // only in that case.
                            bool showWaitProgress = ShowWaitProgress();

                            try
                            {
                                if (!firstDbConnection)
                                {
                                    // If the security loads but credentials for the source cannot
                                    // be configured, the load stops with IsReady false.
                                    if (OfflineManager.LoadSecurity(dataSource) && !ConfigureCredentialsForDataSource(dataSource))
                                    {
                                        IsReady = false;
                                        return false;
                                    }


                                    // A failed cached load turns into a full reload. The
                                    // connection cache, the security caches and the offline state
                                    // are discarded so that nothing stale mixes in.
                                    if (!LoadCachedConnections(dataSource, false))
                                    {
                                        forceReload = true;

                                        // Clear
                                        dataSource.ResetConnectionCache();
                                        SecurityManager.ResetUserSecurityContextAndCaches();
                                        OfflineManager.Reset(dataSource);
                                    }
                                }
                                ApplyPoliciesForDataSource(dataSource);
                                LoginAndLoadConnectionsFromDatasource(dataSource, forceReload);
                            }
                            finally
                            {
                                if (showWaitProgress)
                                {
                                    UIService.HideWaitProgress();
                                }
                            }
                        }
                        else
                        {
                            // Same source, nothing forced: no load happens, but the finally block
                            // still rebuilds the list and raises events.
                            returnValue = false;
                        }


                        // Custom data sources report a change even when no reload happened.
                        if (ApplyCustomDataSourceOverrides(dataSource))
                        {
                            returnValue = true;
                        }
                    }
                    return returnValue || offlineValue;
                }
                catch (Exception ex)
                {
                    // Errors that ErrorManager does not handle are logged, and the method returns
                    // false.
                    bool handled = ErrorManager.HandleError(ex);

                    if (!handled)
                    {
                        LogManager.HandleException(ex);
                        return false;
                    }
                    else
                    {
                        return unavailableDataSource || IsReady == false || OfflineManager.IsOffline;
                    }
                }
                finally
                {
                    // These IDs are written even after a failure or cancel, so the next call sees
                    // this source as loaded. The repository ID is lowercased, but
                    // IsConnectionAvailable compares without regard to case anyway.
                    loadedDataSourceID = dataSource.ID.ToString();
                    loadedRepositoryID = dataSource.RepositoryID.ToLowerInvariant();

                    RepositoryManager.InvokeRepositoryChanged(null);

                    if (rdmConnectionList != null)
                    {
                        // The list is rebuilt in order: filtered for the offline state, then by
                        // security roles, then by sync handling. It is cleared and refilled only
                        // when the result is non-empty. The sync types are then pointed at the
                        // cached connections.
                        var myConnections = FilterConnections(rdmConnectionList.GetConnections(), OfflineManager.IsOffline);

                        myConnections = SecurityRoleManager.FilterSecurity(myConnections);

                        myConnections = HandleSyncConnections(myConnections);

                        ClearConnections(false);

                        if (!ArrayUtils.IsNullOrEmpty(myConnections))
                        {
                            rdmConnectionList.LoadConnections(myConnections);
                        }

                        SyncTypeManager.SetSyncConnections(rdmConnectionList.CachedLoadedConnections);
                    }

                    // If the user cancels this sync, loadedDataSourceID is set back to null, which
                    // overrides the value written just above.
                    SyncOfflineChanges(offlineChanges);

                    FavoriteManager.LoadFolders(dataSource);

                    // Raise the two events to trigger the GUI refresh
                    TriggerUpdateEvents();

                    SecurityManager.ApplyDataSourceSettings();

                    // Set on every call, whatever the outcome; from now on the offline branch
                    // checks the source-switch condition.
                    isFirstLoad = false;

                    NotificationManager.Refresh();

                    // Offline data processing and old-log cleanup run only when login and loading
                    // succeeded.
                    if (IsReady == true)
                    {
                        OfflineManager.ProcessOfflineData();

                        ClearOldLogs();
                    }
                }
            }
        }

        /// <summary>
        /// True only when a source is recorded and both its ID and repository ID match, ignoring
        /// case. For example, recorded "ABC"/"repo1" against ID "abc" and repository "REPO1" gives
        /// true. A null source or an empty recorded ID gives false.
        /// </summary>
        private static bool IsConnectionAvailable(BaseConnectionDataSource dataSource)
        {
            if (dataSource is null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(loadedDataSourceID))
            {
                return false;
            }

            if (!string.Equals(loadedDataSourceID, dataSource.ID.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (!string.Equals(loadedRepositoryID, dataSource.RepositoryID, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null source returns quietly; every other failing case ends in
        /// UserCancelConnectionException. An offline source with offline mode available goes
        /// offline when AutoGoOffline is set or the user agrees. IsReady is set when going offline
        /// succeeded, and the method still throws so the caller stops loading online. A declined or
        /// unavailable offline mode shows an error and throws, and an online source with an expired
        /// user throws as well.
        /// </summary>
        private static void ValidateDataSourceAvailability(BaseConnectionDataSource dataSource)
        {
            if (dataSource is null)
            {
                return;
            }

            if (!DataSourceManager.IsDataSourceOnline(dataSource))
            {
                if (OfflineManager.OfflineModeAvailable(dataSource))
                {
                    if (dataSource.AutoGoOffline || UIService.ShowYesNoQuestionMessage(MsgResources.TheDataSourceIsOfflineDoYouWantToConnectInOfflineMode) == DialogResult.Yes)
                    {
                        dataSource.HasVerifiedPromptForOfflineMode = true;

                        OfflineManager.GoOffline(dataSource, true);

                        if (OfflineManager.IsOffline)
                        {
                            IsReady = true;
                        }

                        throw new UserCancelConnectionException();
                    }
                }

                UIService.ShowErrorMessage(MsgResources.TheDataSourceIsOffline);
                throw new UserCancelConnectionException();
            }
            else
            {
                if (UserIsExpired(dataSource))
                {
                    throw new UserCancelConnectionException();
                }

            }
        }

        /// <summary>
        /// For custom sources only: loads the override string from the source's security, then
        /// registers each cached connection's exported credentials under "custom|" plus its
        /// exported path. Returns true in that case and false for every other source.
        /// </summary>
        private static bool ApplyCustomDataSourceOverrides(BaseConnectionDataSource dataSource)
        {
            bool returnValue;
            
            if (IsCustomDataSource(dataSource))
            {
                using (DebugStopwatchManager.Create("ApplyPolicies", true, ProfilerLevel.Profile))
                {
                    ConnectionOverrideManager.ConnectionUserOverridesSaverString = dataSource.Security.GetConnectionOverrides();


                    rdmConnectionList.CachedLoadedConnections.ForEach(delegate (Connection conn)
                    {
                        if (conn.ExportedCredentials is object)
                        {
                            CredentialsManager.AddCredential(@"custom|" + conn.ExportedCredentials.ExportedPath, conn.ExportedCredentials);
                        }
                    });

                    returnValue = true;
                }
            }
            else
            {
                return false;
            }

            return returnValue;
        }

        /// <summary>
        /// IsReady is set to false first and stays false on every early return. It turns true only
        /// after all login and access checks pass. With force, the cache is refreshed and the login
        /// saved; the method stops if that leaves the application offline or if credentials cannot
        /// be configured.
        /// </summary>
        private static void LoginAndLoadConnectionsFromDatasource(BaseConnectionDataSource dataSource, bool force)
        {
            using (DebugStopwatchManager.Create("LoadConnectionsInternal", true, ProfilerLevel.Profile))
            {
                IsReady = false;

                if (!PerformanceProfilerEnabled())
                {
                    return;
                }

                if (force)
                {
                    using (DebugStopwatchManager.Create("UpdateConnectionCacheAndSaveLogin", true, ProfilerLevel.Profile))
                    {
                        UpdateConnectionCacheAndSaveLogin(dataSource);
                    }

                    if (OfflineManager.IsOffline)
                    {
                        return;
                    }

                    if (!ConfigureCredentialsForDataSource(dataSource))
                    {
                        return;
                    }
                }
                else
                {
                    using (DebugStopwatchManager.Create("ApplyPolicies", true, ProfilerLevel.Profile))
                    {
                        // Without force, settings are fetched only when none are held yet; a
                        // refusal from the policies throws a cancel.
                        if (DataSourceSettings is null)
                        {
                            DataSourceSettings = dataSource.GetDataSourceSettings();
                        }
                    }

                    if (!DataSourceManager.ApplyPolicies(DataSourceSettings))
                    {
                        throw new UserCancelConnectionException();
                    }
                }

                // We need to do that after the load connections since we potentially need
                // To have a valid user for the 2FA
                if (dataSource.IsTwoFactorLocked)
                {
                    if (!SystemActions.TwoFactorSmsValidation())
                    {
                        return;
                    }
                }

                if (dataSource.IsAdvancedDataSource)
                {
                    if (RegistrationManager.IsTrialExpired)
                    {
                        UIService.ShowValidationMessage(string.Format(MsgResources.TheDataSourceXCantBeLoadedWithAnExpiredTrial, dataSource.Name));
                        return;
                    }
                }

                if (dataSource.DataSourceType == DataSourceType.RemoteDesktopManagerOnline)
                {
                    if (!PromptForRDMOEnterpriseRequired(dataSource))
                    {
                       return;
                    }
                }

                // A failed initialization or database upgrade returns silently, which leaves
                // IsReady false.
                if (!dataSource.Initialize())
                {
                    return;
                }

                //We need this here to remove this check from all the source
                if (!DataSourceManager.UpgradeDatabase())
                {
                    return;
                }

                #region Security

                if (!SecurityManager.LoadSecurity(dataSource))
                {
                    // The message appends the current user name on a new line.
                    throw new UserSecurityConnectionException(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials + $"{Environment.NewLine}{UIResources.lblUserName}: {SecurityManager.SecurityDataSource.CurrentLoggedUserName}");
                }

                // The security provider is initialized only when settings exist; if that fails,
                // the error is logged and loading stops.
                if (DataSourceSettings is object)
                {
                    if (!CredentialsManager.SecurityProvider.Initialize(dataSource, DataSourceSettings.SecurityProviderSettings))
                    {
                        LogManager.LogDebug(MsgResources.UnableToInitializeTheSecurityProvider + ": " + CredentialsManager.SecurityProvider.Name, DebugLevel.Error);
                        return;
                    }
                }
                CheckOfflineMode();


                #endregion

                var user = SecurityManager.GetCurrentLoggedInUser();
                
                if (!SecurityManager.UserHasAccess(user, UserHasAccessMode.UserHasAccess))
                {
                    UIService.ShowMessage(MsgResources.AccessToTheDataSourceRefusedPleaseContactYourAdministrator);
                    return;
                }

                // Validate if user has access to repository
                if (!RepositoryManager.HasAccessToRepository(DataSource.RepositoryID))
                {
                    // Filter Data Source Repository
                    var repositories = RepositoryManager.Repositories;

                    // With no repositories available, an error names the repository. The name
                    // falls back to the default label when the ID is empty, or to "?" when an ID
                    // is set but no repository is found.
                    if (ArrayUtils.IsNullOrEmpty(repositories))
                    {
                        var repository = DataSource.Security.GetRepository(DataSource.RepositoryID);

                        var repositoryName = repository != null ? repository.Name : string.IsNullOrEmpty(DataSource.RepositoryID) ? UIResources.lblDefault : "?";
                        var message = string.Format(MsgResources.UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator, SecurityManager.CurrentLoggedUserName, repositoryName);
                        UIService.ShowErrorMessage(message);
                    }
                    else
                    {
                        // Otherwise the first repository by name is chosen, and a data source
                        // change to it is pushed through ThreadManager with the argument 100. Both
                        // branches then throw a cancel.
                        var repo = repositories.OrderBy(x => x.Name).First();

                        // Capture for thread
                        var repositoryId = repo.ID;
                        var dataSourceId = dataSource.ID;
                        ThreadManager.Push(() =>
                        {
                            UIService.BeginDataSourceChange(repositoryId, dataSourceId);
                        }, 100);
                    }

                    throw new UserCancelConnectionException();
                }

                if (force)
                {
                    Connection[] connections;

                    using (DebugStopwatchManager.Create("GetConnections", true, ProfilerLevel.Profile))
                    {
                        connections = dataSource.GetConnections();

                        // Handled once per data source for XML sources that support a master key.
                        // With no master key stored, a prompt-enabled source with a blank password
                        // asks the user to change the key, and the answer is recorded. With a
                        // stored key, the key is converted into the password and recorded as
                        // prompted.
                        if (!DataSource.HasPromptedForMasterKey)
                        {
                            if (DataSource.SupportMasterKey && DataSource is BaseXmlConnectionDataSource xmlDs)
                            {
                                if (StringUtils.IsNullOrEmpty(xmlDs.MasterKey))
                                {
                                    if (xmlDs.PromptForMasterKeyPassword)
                                    {
                                        if (String.IsNullOrWhiteSpace(xmlDs.MasterKeyPassword))
                                        {
                                            DataSourceManager.DataSource.HasPromptedForMasterKey = ActionService.ChangeMasterKey();
                                        }
                                    }
                                }
                                else
                                {
                                    xmlDs.MasterKeyPassword = StringUtils.FromSecureString(xmlDs.MasterKey);
                                    DataSourceManager.DataSource.HasPromptedForMasterKey = true;
                                }
                            }
                        }

                        // The first root connection found replaces RootConnectionManager's root;
                        // when there is none, the current value is kept.
                        var root = connections.FirstOrDefault(x => x.IsRootConnection());

                        if (root != null)
                        {
                            RootConnectionManager.RootConnection = root;
                        }
                    }

                    IsReady = true;

                    // With caching enabled, the fetched connections replace the cached ones;
                    // otherwise they are loaded into the database.
                    if (dataSource.CachingEnabled)
                    {
                        using (DebugStopwatchManager.Create("OverrideCachedConnections", true, ProfilerLevel.Profile))
                        {
                            OverrideCachedConnections(dataSource, connections, true);
                        }
                    }
                    else
                    {
                        using (DebugStopwatchManager.Create("LoadConnectionsIntoDb", true, ProfilerLevel.Profile))
                        {
                            LoadConnectionsIntoDb(dataSource, connections);
                        }
                    }
                }
                else
                {
                    IsReady = true;
                }

                // The offline state is saved on both the forced and the non-forced path whenever
                // the method reaches this point.
                OfflineManager.Save(dataSource);
            }
        }

        /// <summary>
        /// Logs four offline-mode values at verbose level, and only when the source supports
        /// offline mode; it changes no state.
        /// </summary>
        private static void CheckOfflineMode()
        {
            if (DataSource.SupportOfflineMode)
            {
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("OfflineMode {0}", OfflineManager.OfflineMode), DebugLevel.Verbose);
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("DataSourceLoaded OfflineMode Autogo {0}", DataSource.OfflineMode), DebugLevel.Verbose);
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("DataSourceSettings OfflineMode {0}", DataSourceSettings == null ? String.Empty : DataSourceSettings.OfflineMode.ToString()), DebugLevel.Verbose);
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("CustomSecurity OfflineMode {0}", SecurityManager.CustomSecurity.OfflineMode), DebugLevel.Verbose);
                
            }
        }
        #endregion
    }
}
