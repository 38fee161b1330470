/*
 * Serves offline-mode state and actions by forwarding each property and method to OfflineManager:
 * whether the app is offline or has pending changes, switching between online and offline,
 * managing a data source's offline cache files and security, and logging connection, VPN,
 * credential and tool events. It keeps no fields, so what it reports is whatever the manager
 * currently holds, and going offline, merging changes and going online all act on that shared
 * state.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class OfflineService : IOfflineService
    {
        #region Properties 

        public bool AllowExport => OfflineManager.AllowExport;
        public bool HasOfflineChanges => OfflineManager.HasOfflineChanges; 
        public bool IsOffline => OfflineManager.IsOffline; 
        public bool IsOnlineOrWritableOffline => OfflineManager.IsOnlineOrWritableOffline;
        public OfflineMode OfflineMode => OfflineManager.OfflineMode; 
        /// <summary>
        /// The password comes back as a SecureString straight from the manager; a caller needing
        /// its plain text has to unpack it through the marshalling APIs.
        /// </summary>
        public SecureString Password => OfflineManager.Password;
        public string ServiceName => "Offline";

        #endregion Properties
        #region Methods
        public bool AllowOffline(OfflineMode mode = OfflineMode.Online) => OfflineManager.AllowOffline();
        public void ChangeOfflineSecurity(OfflineSecurity offlineSecurity, string offlinePassword, bool promptForPassword) => OfflineManager.ChangeOfflineSecurity(offlineSecurity, offlinePassword, promptForPassword);
        public void ClearAllOfflineFiles() => OfflineManager.ClearAllOfflineFiles();
        /// <summary>
        /// The report callback is optional and passed through as null when omitted; the bool result
        /// comes from the manager unchanged.
        /// </summary>
        public bool ClearCache(BaseConnectionDataSource dataSource, Action<string> report = null) => OfflineManager.ClearCache(dataSource, report);
        public void ClearOfflineFile(BaseConnectionDataSource connectionDataSource) => OfflineManager.ClearOfflineFile(connectionDataSource);
        public string ConnectionString(BaseConnectionDataSource dataSource) => OfflineManager.ConnectionString(dataSource);
        public bool DiagnoseOfflineCache(BaseConnectionDataSource dataSource) => OfflineManager.DiagnoseOfflineCache(dataSource);
        public BaseOfflineEngine GetOfflineEngine(BaseConnectionDataSource dataSource) => OfflineManager.GetOfflineEngine(dataSource);
        public RepositoryEntity[] GetOfflineRepositories() => OfflineManager.GetOfflineRepositories();
        /// <summary>
        /// Always passes true as the manager's second argument, so callers of this service cannot
        /// choose the other value.
        /// </summary>
        public void GoOffline(BaseConnectionDataSource connectionDataSource) => OfflineManager.GoOffline(connectionDataSource, true);
        public bool GoOfflineFromException() => OfflineManager.GoOfflineFromException();
        public void GoOnline() => OfflineManager.GoOnline();
        public bool LoadSecurity(BaseConnectionDataSource dataSource) => OfflineManager.LoadSecurity(dataSource);
        /// <summary>
        /// Each logging method hands its info object or arguments to the manager as given, with no
        /// filtering here.
        /// </summary>
        public void LogConnectionClosed(LogConnectionClosedInfo logConnectionClosedInfo) => OfflineManager.LogConnectionClosed(logConnectionClosedInfo);
        public void LogConnectionInformation(Connection connection, string dataSourceID, string message) => OfflineManager.LogConnectionInformation(connection, dataSourceID, message);
        public void LogConnectionOpened(LogConnectionOpenedInfo logConnectionOpenedInfo) => OfflineManager.LogConnectionOpened(logConnectionOpenedInfo);
        public void LogCredentialsSentToPlugin(LogCredentialsSentToPluginInfo logCredentialsSentToPluginInfo) => OfflineManager.LogCredentialsSentToPlugin(logCredentialsSentToPluginInfo);
        public void LogMacroScriptToolExecution(LogMacroScriptToolExecutionInfo logMacroScriptToolExecutionInfo) => OfflineManager.LogMacroScriptToolExecution(logMacroScriptToolExecutionInfo);
        public void LogVPNClosed(LogVPNClosedInfo logVpnClosedInfo) => OfflineManager.LogVPNClosed(logVpnClosedInfo);
        public void LogVPNOpened(LogVPNOpenedInfo logVpnOpenedInfo) => OfflineManager.LogVPNOpened(logVpnOpenedInfo);
        public void MergeOfflineChanges() => OfflineManager.MergeOfflineChanges();
        public void SetUserOverrides(string content) => OfflineManager.SetUserOverrides(content);
        /// <summary>
        /// File name and size are both looked up per data source, so a caller with several data
        /// sources has to query each one.
        /// </summary>
        public string OfflineFileName(BaseConnectionDataSource dataSource) => OfflineManager.OfflineFileName(dataSource);
        public long OfflineFileSize(BaseConnectionDataSource dataSource) => OfflineManager.OfflineFileSize(dataSource);
        public bool OfflineModeAvailable(BaseConnectionDataSource connectionDataSource) => OfflineManager.OfflineModeAvailable(connectionDataSource);
        /// <summary>
        /// Takes the whole repository array in one call; GetOfflineRepositories returns the same
        /// element type, so entities read there can be edited and passed back here.
        /// </summary>
        public void SaveOfflineRepositories(RepositoryEntity[] entities) => OfflineManager.SaveOfflineRepositories(entities);


        #endregion Methods
    }
}
