using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		/// <summary>The data source is being left (the user logs off): a refresh only empties the caches.</summary>
		public static bool IsInLogOffState { get; set; }

		/// <summary>The entries loaded from the data source.</summary>
		public static IEnumerable<Connection> ConnectionsCache
		{
			get { return rdmConnectionList.Items; }
		}

		#region Opening

		// The mode asks for something of the entry first (credentials typed by the user, a custom open, a copy).
		private static bool ResolveOpenConnectionMode(Connection connection, ref OpenConnectionMode mode)
		{
			return ManageConnectionOpenError(connection, ref mode);
		}

		// A shortcut opens the entry it points to, as loaded from the data source.
		private static Connection ResolveConnection(Connection connection)
		{
			if (connection == null || !connection.IsShortcut)
			{
				return connection;
			}

			var target = FindConnection(connection.ID);
			return target != null && !ReferenceEquals(target, connection) ? target.Clone(false, true) : connection;
		}

		// Another user may already have the session open: the entry asks to be warned.
		private static bool CheckOpenConnection(Connection connection)
		{
			return ManageWarnIfAlreadyOpener(connection);
		}

		// In these modes the user typed the credentials: the overrides don't replace them.
		private static bool SkipOverrideCredentials(OpenConnectionMode mode)
		{
			switch (mode)
			{
				case OpenConnectionMode.Fulfill:
				case OpenConnectionMode.RemoteDesktopProcess:
				case OpenConnectionMode.SolutionLaunch:
				case OpenConnectionMode.FileTransferReadWrite:
					return true;
				default:
					return false;
			}
		}

		// Opened as a tab while the entry already has an embedded session: that session's tab is shown instead.
		private static bool CheckNewTabOverNotebook(Connection connection, OpenConnectionParameter parameter, out ConnectionResult connectionResult)
		{
			connectionResult = null;

			if (connection == null || parameter == null || parameter.Mode != OpenConnectionMode.Tab)
			{
				return false;
			}

			var watcher = OpenedConnectionManager.Find(connection.ID);
			if (watcher == null || !watcher.IsEmbedded || watcher.IsClosed)
			{
				return false;
			}

			connectionResult = watcher.ConnectionResult;
			return true;
		}

		private static void OpenNewTabOverNotebook(OpenConnectionParameter parameter, ConnectionResult connectionResult)
		{
			var embedded = connectionResult as EmbeddedConnectionResult;
			if (embedded == null || embedded.EmbeddedContainer == null || Kernel.UIService == null || Kernel.UIService.FrmMain == null)
			{
				return;
			}

			Kernel.UIService.FrmMain.SelectConnections(embedded.Connection);
		}

		// The message the entry shows before it opens, and the comment it asks for (kept in the log); cancel when the
		// user declines or leaves a required comment empty.
		public static string GetMessageOpenSession(Connection connection, out bool cancel)
		{
			cancel = false;

			if (connection == null || connection.Events == null || Kernel.UIService == null)
			{
				return null;
			}

			var message = connection.Events.BeforeConnectionPromptMessage;
			if (!string.IsNullOrEmpty(message) && !Kernel.UIService.ShowConfirmationMessage(message, false, MessageBoxIcon.Question))
			{
				cancel = true;
				return null;
			}

			if (string.IsNullOrEmpty(connection.Events.OpenCommentPrompt) && !connection.Events.OpenCommentIsRequired)
			{
				return null;
			}

			var title = string.IsNullOrEmpty(connection.Events.OpenCommentPrompt) ? connection.Name : connection.Events.OpenCommentPrompt;
			var comment = Kernel.UIService.ShowTextFieldDialog(title);

			if (comment == null || (connection.Events.OpenCommentIsRequired && string.IsNullOrWhiteSpace(comment)))
			{
				cancel = true;
				return null;
			}

			return comment;
		}

		private static bool NeedToOpenVPN(Connection connection, ref VpnResult vpnResult)
		{
			return VPNConnect(connection, ref vpnResult);
		}

		// The host the session opens on, among the entry's alternate hosts: the one the user picks, or the first that
		// answers; false when the user cancels or none answers.
		private static bool GetAlternateHost(Connection connection)
		{
			if (connection == null || connection.AlternateHostList == null || connection.AlternateHostList.Length == 0)
			{
				return true;
			}

			var hosts = new[] { connection.Host }.Concat(connection.AlternateHostList).Where(h => !string.IsNullOrWhiteSpace(h)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

			switch (connection.AlternateHostMode)
			{
				case AlternateHostMode.Dialog:
				{
					var selected = Kernel.UIService.ShowSelectFromStringList(connection.Name, connection.Name, hosts);
					if (string.IsNullOrEmpty(selected))
					{
						return false;
					}

					connection.Host = selected;
					return true;
				}
				case AlternateHostMode.AutoDetect:
				case AlternateHostMode.FirstOnline:
				{
					foreach (var host in hosts)
					{
						var address = PingManager.ResolveHostIP(host);
						if (address != null && PingManager.ExecutePing(address))
						{
							connection.Host = host;
							return true;
						}
					}

					LogManager.LogInfo("No host of " + connection.Name + " answers.");
					return false;
				}
				default:
					return true;
			}
		}

		// The %VARIABLES% of the system in the host, the user name and the address of the entry.
		private static void ApplyEnvironmentVariables(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			connection.Host = VariableManager.ExpandEnvironmentVariables(connection.Host);
			connection.HostUserName = VariableManager.ExpandEnvironmentVariables(connection.HostUserName);
			connection.HostDomain = VariableManager.ExpandEnvironmentVariables(connection.HostDomain);
			connection.Url = VariableManager.ExpandEnvironmentVariables(connection.Url);
		}

		// The program can tell a session ended when it runs in a tab or in a process it started.
		private static AllowedClosePopup SupportClose(Connection connection, ConnectionResult connectionResult)
		{
			if (connection == null || connectionResult == null)
			{
				return AllowedClosePopup.None;
			}

			if (!(connectionResult is EmbeddedConnectionResult) && connectionResult.Process == null && !(connectionResult is CustomConnectionResult))
			{
				return AllowedClosePopup.None;
			}

			return connection.Events != null && !string.IsNullOrEmpty(connection.Events.CloseCommentPrompt) ? AllowedClosePopup.CloseWithComment : AllowedClosePopup.Close;
		}

		// Each entry opened in an external window of its own; null when none remains.
		private static Connection[] ResolveMultiExternalWindow(Connection[] connectionList)
		{
			if (connectionList == null)
			{
				return null;
			}

			var list = connectionList.Where(c => c != null && c.ConnectionType != ConnectionType.Group).Select(c =>
			{
				var copy = c.Clone(false, true);
				copy.DisplayMode = ConnectionDisplayMode.External;
				copy.OpenEmbedded = false;
				return copy;
			}).ToArray();

			return list.Length == 0 ? null : list;
		}

		// A host written "host:port" gives its port to the entry.
		private static void PrepareHost(Connection connection)
		{
			var host = StringUtils.NullToEmpty(connection.Host).Trim();
			var colon = host.LastIndexOf(':');
			int port;

			if (colon > 0 && host.IndexOf(':') == colon && int.TryParse(host.Substring(colon + 1), out port) && port > 0 && port <= PortManager.LastPort)
			{
				connection.HostPort = port;
				host = host.Substring(0, colon);
			}

			connection.Host = host;
		}

		// The credentials of the prepared copy are never null.
		private static void PrepareSecurity(Connection connection)
		{
			connection.HostUserName = StringUtils.NullToEmpty(connection.HostUserName);
			connection.HostDomain = StringUtils.NullToEmpty(connection.HostDomain);
			connection.HostPassword = StringUtils.NullToEmpty(connection.HostPassword);
		}

		// A gateway that is not used leaves no host behind.
		private static void PrepareGateway(Connection connection)
		{
			if (connection.RDP == null)
			{
				return;
			}

			if (connection.RDP.GatewayUsageMethod == RDPGatewayUsageMethod.DontUseGateway || connection.RDP.GatewayUsageMethod == RDPGatewayUsageMethod.NoneDirect)
			{
				connection.RDP.GatewayHostname = string.Empty;
			}
			else
			{
				connection.RDP.GatewayHostname = VariableManager.ExpandEnvironmentVariables(connection.RDP.GatewayHostname);
			}
		}

		// The tools that run on the session take its resolved credentials.
		private static void PrepareTools(Connection connection)
		{
			SessionToolManager.PrepareCredentials(connection);
		}

		#endregion

		#region Saving

		// While offline, the entry goes into the offline cache and is marked as an edit to send once online.
		private static void SaveOffline(BaseConnectionDataSource dataSource, Connection connection, bool refreshTree)
		{
			if (!OfflineManager.AllowOfflineEdit)
			{
				Kernel.UIService.ShowErrorMessage(Properties.MsgResources.ThisDataSourceIsReadOnlyAndCannotBeModified);
				return;
			}

			var engine = OfflineManager.GetOfflineEngine(dataSource ?? DataSource);
			if (engine == null)
			{
				return;
			}

			engine.Cache.Connections.RemoveAll(c => c != null && c.ID == connection.ID);
			engine.Cache.Connections.Add(connection);

			if (!engine.Cache.Edits.Contains(connection.ID))
			{
				engine.Cache.Edits.Add(connection.ID);
			}

			engine.Save();

			rdmConnectionList.RemoveAll(c => c != null && c.ID == connection.ID);
			rdmConnectionList.Add(connection);
			ClearCaches();

			OpenedConnectionManager.UpdateConnectionInfo(connection);

			if (refreshTree && Kernel.UIService != null)
			{
				Kernel.UIService.RefreshView();
			}
		}

		// The data source keeps the former password in the history of the entry when its settings ask for it.
		private static void ApplyPolicies(Connection connection, Connection original, BaseConnectionDataSource dataSource)
		{
			var settings = DataSourceSettings;
			if (connection == null || original == null || settings == null || settings.PasswordHistory == PasswordHistoryHandlingMode.Disabled)
			{
				return;
			}

			var oldPassword = ConnectionTypeManager.GetHostPassword(original, false);
			var newPassword = ConnectionTypeManager.GetHostPassword(connection, false);

			if (!string.IsNullOrEmpty(oldPassword) && oldPassword != newPassword)
			{
				connection.MetaInformation.SavePasswordHistory(oldPassword, true, SecurityManager.CurrentWindowsUserName, string.Empty);
			}
		}

		private static void RefreshAfterSave()
		{
			ReloadDataSourcesAndRefreshView();
		}

		#endregion

		#region Caches and settings

		public static void ResetCache(bool clearConnections)
		{
			if (clearConnections)
			{
				ResetGlobalConnection(false);
			}

			loadedDataSourceID = null;

			if (DataSource != null)
			{
				DataSource.ResetConnectionCache();
			}

			GroupInfoManager.ResetCache();
			RoleManager.ResetCache();
		}

		private static void RefreshDataSourceCounts()
		{
			SubConnectionCount = rdmConnectionList.Items.Count(c => c != null && c.Parent != null);
		}

		// The settings in force when the restored entries were saved go back to the data source with them.
		private static void SaveRestoredDataSourceSettings(BaseConnectionDataSource dataSource, Connection[] newConnections)
		{
			if (dataSource == null || !dataSource.IsDataSourceSettingsSupported || DataSourceSettings == null)
			{
				return;
			}

			dataSource.SaveDataSourceSettings(DataSourceSettings);
		}

		private static void ResetDataSourceCache(BaseConnectionDataSource dataSource)
		{
			if (dataSource != null)
			{
				dataSource.ResetConnectionCache();
			}

			ClearCaches();
		}

		private static void LoadDataSourceSettings(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
			{
				return;
			}

			DataSourceSettings = dataSource.IsDataSourceSettingsSupported ? dataSource.GetDataSourceSettings() ?? new DataSourceSettings() : new DataSourceSettings();
		}

		#endregion

		#region Loading

		/// <summary>The entries of the data source are being loaded.</summary>
		public static bool IsLoading { get; private set; }

		private static void SetLoadingState(bool loading)
		{
			IsLoading = loading;
		}

		private static bool HasHost(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(ConnectionTypeManager.GetHost(connection));
		}

		// The entries under a folder whose security group the user is not in go away (keep false); with keep, they take
		// the folder's security group as inherited.
		private static void UpdateInherited(Connection group, List<Connection> list, bool keep)
		{
			if (group == null || list == null || string.IsNullOrEmpty(group.Group))
			{
				return;
			}

			var path = group.Group;
			Func<Connection, bool> under = c => c != null && c.ID != group.ID && !string.IsNullOrEmpty(c.Group)
				&& (string.Equals(c.Group, path, StringComparison.OrdinalIgnoreCase) || c.Group.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase));

			if (!keep)
			{
				list.RemoveAll(c => under(c));
				return;
			}

			foreach (var connection in list.Where(under).Where(c => c.SecurityGroupInherited))
			{
				connection.SecurityGroup = group.SecurityGroup;
			}
		}

		private static void UpdateInherited(Connection group, ConnectionList list, bool keep)
		{
			UpdateInherited(group, list.Connections, keep);
		}

		private static bool PingVPNHost(Connection connection, ref VpnResult vpnResult)
		{
			return IsHostReachable(connection, ref vpnResult);
		}

		private static Connection[] RemoveInvalidConnections(Connection[] connections)
		{
			return ValidateConnections(connections, true);
		}

		// The entries of the types the data source settings leave out are not shown.
		private static Connection[] RemoveHiddenConnections(Connection[] connections)
		{
			var excluded = DataSourceSettings != null && DataSourceSettings.ExcludedTypes != null ? DataSourceSettings.ExcludedTypes : new string[0];
			if (connections == null || excluded.Length == 0)
			{
				return connections;
			}

			return connections.Where(c =>
			{
				var descriptor = ConnectionTypeManager.Find(c.ConnectionType, c.ConnectionSubType);
				return descriptor == null || !excluded.Contains(descriptor.TypeID, StringComparer.OrdinalIgnoreCase);
			}).ToArray();
		}

		#endregion

		#region Credentials

		// The entry with the credentials of the credential entry it names (a copy); the entry itself when it names none
		// or already carries them. Null when the credential entry can't give them and asking is allowed to stop.
		private static Connection ApplyCredentialEntry(Connection connection, bool prompt, bool resolveHost)
		{
			if (connection == null || string.IsNullOrEmpty(connection.CredentialConnectionID))
			{
				return connection;
			}

			var prepared = connection.Clone(true, true);
			CredentialTypeManager.PrepareCredentials(prepared, connection.CredentialConnectionID, CredentialRepositoryDestination.Default, null,
				prompt ? CredentialResolveMode.Ask : (resolveHost ? CredentialResolveMode.FullHost : CredentialResolveMode.Default));

			return prepared;
		}

		#endregion

		#region Loading a data source

		private const int LogRetentionDays = 30;

		// Where the data source keeps its files on this computer.
		private static string GetCurrentLocationPath()
		{
			return FileManager.GetDataSourceDirectory(DataSource);
		}

		// The entries kept in the offline cache of the data source become the loaded ones; false when it has none.
		private static bool LoadCachedConnections(BaseConnectionDataSource dataSource, bool offline)
		{
			if (dataSource == null || !System.IO.File.Exists(OfflineManager.OfflineFileName(dataSource)))
			{
				return false;
			}

			ApplyDataSourceSettingsWithConnectionCache(dataSource);

			var cached = OfflineManager.PreloadConnections(dataSource).Where(c => c != null).ToList();
			if (cached.Count == 0)
			{
				return false;
			}

			LoadConnections(dataSource, ValidateConnections(cached.Select(ConvertDVLSConnections).ToArray(), true));

			if (offline)
			{
				IsReady = true;
			}

			return true;
		}

		// What was read for the former session of the data source (users, roles, groups, lookups) is read again.
		private static void ResetSession()
		{
			ClearCaches();
			GroupInfoManager.ResetCache();
			UserManager.ResetCache();
			RoleManager.ResetCache();
		}

		// The first load of a database data source in this run (its user and security are read for the first time).
		private static bool IsFirstDbConnection(BaseConnectionDataSource dataSource)
		{
			return isFirstLoad && dataSource != null && dataSource.IsAdvancedDataSource;
		}

		// The entries must be read again: no cache is kept, the cache version is unknown, or the overrides changed.
		private static bool RequiresReload(BaseConnectionDataSource dataSource)
		{
			return dataSource != null
				&& (!dataSource.CachingEnabled || dataSource.VersionEqual(BaseConnectionDataSource.MinVersion) || dataSource.HasConnectionOverridesChanged());
		}

		// The changes made offline are taken before the entries of the data source are read again.
		private static List<OfflineChange> ImportBeforeDataSourceSwitch(BaseConnectionDataSource dataSource)
		{
			return GetOfflineChanges(dataSource);
		}

		// The wait window while the entries load (not in console mode); true when it is shown.
		private static bool ShowWaitProgress()
		{
			if (ConsoleManager.ConsoleMode || Kernel.UIService == null)
			{
				return false;
			}

			Kernel.UIService.ShowWaitProgress(Properties.MsgResources.PleaseWaitWhileTheClientsAndPasswordsAreLoading);
			return true;
		}

		// The settings the cache keeps for the data source, and whether this program may open it with them.
		private static bool ConfigureCredentialsForDataSource(BaseConnectionDataSource dataSource)
		{
			ApplyDataSourceSettingsWithConnectionCache(dataSource);
			return DataSourceSettingsCheck(dataSource);
		}

		private static void ApplyPoliciesForDataSource(BaseConnectionDataSource dataSource)
		{
			ApplyDataSourceSettings(dataSource);
		}

		// The synchronizers stay only for those who may run them (administrators, or all users when the settings allow).
		private static Connection[] HandleSyncConnections(Connection[] connections)
		{
			if (connections == null || SecurityManager.IsAdministrator || (DataSourceSettings != null && DataSourceSettings.EnableSynchronizationByNonAdministrators))
			{
				return connections;
			}

			return connections.Where(c => c.ConnectionType != ConnectionType.Synchronization).ToArray();
		}

		// The views show the entries just loaded.
		private static void TriggerUpdateEvents()
		{
			if (Kernel.UIService != null)
			{
				ThreadManager.Invoke(() => Kernel.UIService.RefreshView(), true);
			}
		}

		// The session logs older than the retention go.
		private static void ClearOldLogs()
		{
			try
			{
				var directory = FileManager.CurrentDataSourceSessionLogsDirectory;
				var limit = DateTime.Now.AddDays(-LogRetentionDays);

				foreach (var file in System.IO.Directory.GetFiles(directory).Where(f => System.IO.File.GetLastWriteTime(f) < limit))
				{
					System.IO.File.Delete(file);
				}
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
			}
		}

		// A data source whose offline cache it manages itself.
		private static bool IsCustomDataSource(BaseConnectionDataSource dataSource)
		{
			return dataSource != null && dataSource.IsCustomOffline;
		}

		// The cache is read again in full on this load, and the login of the data source is kept for the next start.
		private static void UpdateConnectionCacheAndSaveLogin(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
			{
				return;
			}

			dataSource.ResetConnectionCache();
			DataSourceManager.SaveUserSettings();
		}

		// The entries read from a caching data source: all of them replace the loaded ones, or each is merged in.
		private static void OverrideCachedConnections(BaseConnectionDataSource dataSource, Connection[] connections, bool replace)
		{
			if (replace)
			{
				LoadConnections(dataSource, connections ?? new Connection[0]);
				return;
			}

			foreach (var connection in connections ?? new Connection[0])
			{
				if (connection != null)
				{
					MergeLoadedConnection(connection, false, FindConnection(connection.ID) == null);
				}
			}
		}

		private static void LoadConnectionsIntoDb(BaseConnectionDataSource dataSource, Connection[] connections)
		{
			LoadConnections(dataSource, connections ?? new Connection[0]);
		}

		#endregion

		#region Lists and features for the views

		/// <summary>The credential entries, and the data entries of the credential kind.</summary>
		public static Connection[] CredentialsAndCredentialDataEntries
		{
			get
			{
				return Connections.Where(c => c != null && (c.ConnectionType == ConnectionType.Credential
					|| (c.ConnectionType == ConnectionType.DataEntry && c.DataEntry != null && c.DataEntry.HasType(DataEntryConnectionType.Credential)))).ToArray();
			}
		}

		/// <summary>
		/// The credentials of the current system session are never offered: this program does not run in a Windows session.
		/// </summary>
		public static bool FeatureIgnoreCurrentSession
		{
			get { return true; }
		}

		/// <summary>The private vault can be offered as a source of credentials.</summary>
		public static bool EnablePrivateSession
		{
			get { return PrivateConnectionManager.IsSupported; }
		}

		/// <summary>The entries whose session is open in a tab (and so could be moved to a window of its own).</summary>
		public static Connection[] OpenedUndockableEmbeddedConnections
		{
			get { return Connections.Where(OpenedConnectionManager.IsOpenedEmbedded).ToArray(); }
		}

		#endregion
	}
}
