using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class OfflineManager
	{
		private static readonly Dictionary<Guid, BaseOfflineEngine> engines = new Dictionary<Guid, BaseOfflineEngine>();
		private static SecureString password;

		#region Properties

		private static BaseConnectionDataSource Current
		{
			get { return ConnectionManager.DataSource; }
		}

		public static bool IsOffline
		{
			get { return Current != null && Current.IsOffline; }
		}

		public static OfflineMode OfflineMode
		{
			get { return Current != null ? Current.OfflineMode : OfflineMode.Disabled; }
		}

		/// <summary>
		/// The kind of local cache the offline mode uses, as the options choose it.
		/// </summary>
		public static OfflineEngineType OfflineEngineType
		{
			get { return OptionManager.Options.OfflineEngineType; }
		}

		/// <summary>
		/// Offline edits are kept only by the sources whose entries live on this computer.
		/// </summary>
		public static bool AllowOfflineEdit
		{
			get { return OfflineMode == OfflineMode.Local; }
		}

		public static bool IsOnlineOrWritableOffline
		{
			get { return !IsOffline || AllowOfflineEdit; }
		}

		public static bool AllowExport
		{
			get { return !IsOffline; }
		}

		public static bool HasOfflineChanges
		{
			get { return CurrentOfflineEngine != null && CurrentOfflineEngine.HasEdits; }
		}

		public static bool IsSyncingChanges { get; private set; }

		public static SecureString Password
		{
			get { return password; }
		}

		public static BaseOfflineEngine CurrentOfflineEngine
		{
			get { return Current != null ? GetOfflineEngine(Current) : null; }
		}

		#endregion

		#region Mode

		public static bool AllowOffline()
		{
			return Current != null && AllowOffline(Current);
		}

		/// <summary>
		/// The current data source allows this offline mode: any cache for the read-only modes, a writable cache
		/// (its entries kept on this computer) for Local.
		/// </summary>
		public static bool AllowOffline(OfflineMode mode)
		{
			if (!AllowOffline())
			{
				return false;
			}

			var settings = ConnectionManager.DataSourceSettings;
			if (settings != null && !settings.AllowOfflineMode)
			{
				return false;
			}

			return mode != OfflineMode.Local || Current.OfflineMode == OfflineMode.Local;
		}

		private static bool AllowOffline(BaseConnectionDataSource dataSource)
		{
			return dataSource.SupportOfflineMode && dataSource.OfflineMode != OfflineMode.Disabled && dataSource.OfflineMode != OfflineMode.OfflineNotSupported;
		}

		public static bool OfflineModeAvailable(BaseConnectionDataSource connectionDataSource)
		{
			return connectionDataSource != null && AllowOffline(connectionDataSource) && File.Exists(OfflineFileName(connectionDataSource));
		}

		/// <summary>
		/// Switches the data source to its cache: the entries and settings are read from the offline file.
		/// </summary>
		public static void GoOffline(BaseConnectionDataSource connectionDataSource, bool showMessage)
		{
			if (connectionDataSource == null || !OfflineModeAvailable(connectionDataSource))
			{
				return;
			}

			var engine = GetOfflineEngine(connectionDataSource);
			connectionDataSource.IsOffline = true;

			if (connectionDataSource == Current)
			{
				ConnectionManager.Connections = engine.Cache.Connections.ToArray();
				ConnectionManager.DataSourceSettings = engine.Cache.DataSourceSettings ?? ConnectionManager.DataSourceSettings;
			}

			LogManager.LogInfo("The data source " + connectionDataSource.Name + " is offline.");

			if (showMessage && Kernel.UIService != null)
			{
				Kernel.UIService.RefreshView();
			}
		}

		/// <summary>
		/// After a failure to reach the data source: offline when its cache allows it.
		/// </summary>
		public static bool GoOfflineFromException()
		{
			if (Current == null || IsOffline || !OfflineModeAvailable(Current))
			{
				return false;
			}

			GoOffline(Current, true);
			return true;
		}

		/// <summary>
		/// Back online: the edits made offline are saved to the data source, then its entries are read again.
		/// </summary>
		public static void GoOnline()
		{
			if (Current == null || !Current.IsOffline)
			{
				return;
			}

			Current.IsOffline = false;
			MergeOfflineChanges();
			ConnectionManager.Connections = Current.GetConnections();
		}

		public static void Reset(BaseConnectionDataSource dataSource)
		{
			if (dataSource != null)
			{
				dataSource.IsOffline = false;
			}
		}

		#endregion

		#region Cache

		public static string OfflineFileName(BaseConnectionDataSource dataSource)
		{
			return Path.Combine(FileManager.LocalApplicationDirectory, "Offline", dataSource.ID.ToString("N") + ".offline");
		}

		public static long OfflineFileSize(BaseConnectionDataSource dataSource)
		{
			var fileName = OfflineFileName(dataSource);
			return File.Exists(fileName) ? new FileInfo(fileName).Length : 0;
		}

		public static string ConnectionString(BaseConnectionDataSource dataSource)
		{
			return "Data Source=" + OfflineFileName(dataSource);
		}

		public static BaseOfflineEngine GetOfflineEngine(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
			{
				return null;
			}

			lock (engines)
			{
				BaseOfflineEngine engine;
				if (!engines.TryGetValue(dataSource.ID, out engine))
				{
					engine = new BaseOfflineEngine(dataSource, OfflineFileName(dataSource)) { Password = ToPlainText(password) };
					engines[dataSource.ID] = engine;
				}

				return engine;
			}
		}

		/// <summary>
		/// Keeps in the cache the entries and settings just read from or saved to the online data source.
		/// </summary>
		public static void Save(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null || dataSource.IsOffline || !AllowOffline(dataSource))
			{
				return;
			}

			var engine = GetOfflineEngine(dataSource);

			if (dataSource == Current)
			{
				engine.Cache.Connections = ConnectionManager.Connections.ToList();
				engine.Cache.DataSourceSettings = ConnectionManager.DataSourceSettings;
			}

			engine.OfflineUserName = dataSource.ConnectionUserName;
			engine.Save();
		}

		public static IEnumerable<Connection> PreloadConnections(BaseConnectionDataSource dataSource)
		{
			return OfflineModeAvailable(dataSource) ? GetOfflineEngine(dataSource).Cache.Connections : Enumerable.Empty<Connection>();
		}

		public static void AddOrUpdate(Connection connection, BaseConnectionDataSource connectionDataSource)
		{
			var dataSource = connectionDataSource ?? Current;

			if (connection == null || dataSource == null || !AllowOffline(dataSource))
			{
				return;
			}

			var engine = GetOfflineEngine(dataSource);
			engine.AddOrUpdate(connection, dataSource.IsOffline);
			engine.Save();
		}

		public static void Merge(Connection connection)
		{
			AddOrUpdate(connection, Current);
		}

		public static void Merge(Connection connection, BaseConnectionDataSource connectionDataSource)
		{
			AddOrUpdate(connection, connectionDataSource);
		}

		/// <summary>
		/// The entries added, edited or deleted while offline, as the synchronization lists them.
		/// </summary>
		public static List<OfflineChange> GetOfflineEdits(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
			{
				return new List<OfflineChange>();
			}

			return GetOfflineEngine(dataSource).GetEdits().Where(c => c != null).Select(c => new OfflineChange
			{
				ConnectionID = c.ID,
				Name = c.Name,
				Group = c.Group,
				ModifiedDate = c.UpdateDateTime ?? c.CreationDateTime ?? DateTime.Now,
				IsDeleted = c.OfflineAction == OfflineAction.Delete,
			}).ToList();
		}

		/// <summary>
		/// Saves to the online data source the entries of these offline changes (deletes the deleted ones).
		/// </summary>
		public static void SyncOfflineChanges(List<OfflineChange> offlineChanges, bool clear)
		{
			if (Current == null || Current.IsOffline || offlineChanges == null)
			{
				return;
			}

			IsSyncingChanges = true;

			try
			{
				var engine = GetOfflineEngine(Current);
				var edits = engine.GetEdits().Where(c => c != null).ToDictionary(c => c.ID);

				foreach (var change in offlineChanges)
				{
					Connection connection;
					if (!edits.TryGetValue(change.ConnectionID, out connection))
					{
						continue;
					}

					if (change.IsDeleted)
					{
						Current.DeleteConnection(connection);
					}
					else
					{
						Current.SaveConnection(connection);
					}
				}

				if (clear)
				{
					engine.ClearEdits();
					engine.Save();
				}
			}
			finally
			{
				IsSyncingChanges = false;
			}
		}

		public static void MergeOfflineChanges()
		{
			if (Current != null && HasOfflineChanges)
			{
				SyncOfflineChanges(GetOfflineEdits(Current), true);
			}
		}

		public static DataSourceSettings GetDataSourceSettings(IDataSource dataSource)
		{
			var connectionDataSource = dataSource as BaseConnectionDataSource;

			if (connectionDataSource != null && connectionDataSource.IsOffline)
			{
				return GetOfflineEngine(connectionDataSource).Cache.DataSourceSettings ?? new DataSourceSettings();
			}

			return dataSource != null ? dataSource.GetDataSourceSettings() : null;
		}

		public static RepositoryEntity[] GetOfflineRepositories()
		{
			return CurrentOfflineEngine != null ? CurrentOfflineEngine.Cache.Repositories.ToArray() : new RepositoryEntity[0];
		}

		public static void SaveOfflineRepositories(RepositoryEntity[] entities)
		{
			var engine = CurrentOfflineEngine;

			if (engine == null || entities == null || !AllowOffline())
			{
				return;
			}

			engine.Cache.Repositories = entities.ToList();
			engine.Save();
		}

		public static void SetUserOverrides(string content)
		{
			var engine = CurrentOfflineEngine;

			if (engine == null || !AllowOffline())
			{
				return;
			}

			engine.Cache.UserOverrides = content;
			engine.Save();
		}

		/// <summary>
		/// The security of the data source is usable offline when its cache can be read.
		/// </summary>
		public static bool LoadSecurity(BaseConnectionDataSource dataSource)
		{
			return dataSource != null && (!dataSource.IsOffline || GetOfflineEngine(dataSource).Load() != null);
		}

		public static bool DiagnoseOfflineCache(BaseConnectionDataSource dataSource)
		{
			return dataSource != null && GetOfflineEngine(dataSource).Load() != null;
		}

		public static void Clear(BaseConnectionDataSource dataSource, bool all)
		{
			if (all)
			{
				ClearAllOfflineFiles();
			}
			else
			{
				ClearOfflineFile(dataSource);
			}
		}

		public static bool ClearCache(BaseConnectionDataSource dataSource, Action<string> report = null)
		{
			if (dataSource == null || dataSource.IsOffline)
			{
				return false;
			}

			try
			{
				ClearOfflineFile(dataSource);

				if (report != null)
				{
					report(OfflineFileName(dataSource));
				}

				return true;
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				return false;
			}
		}

		public static void ClearOfflineFile(BaseConnectionDataSource connectionDataSource)
		{
			if (connectionDataSource != null)
			{
				GetOfflineEngine(connectionDataSource).Delete();
			}
		}

		public static void ClearAllOfflineFiles()
		{
			lock (engines)
			{
				foreach (var engine in engines.Values)
				{
					engine.Delete();
				}
			}

			var directory = Path.Combine(FileManager.LocalApplicationDirectory, "Offline");

			if (Directory.Exists(directory))
			{
				foreach (var file in Directory.GetFiles(directory, "*.offline"))
				{
					File.Delete(file);
				}
			}
		}

		#endregion

		#region Security

		/// <summary>
		/// Changes how the cache is protected: enhanced security encrypts it with the offline password.
		/// </summary>
		public static void ChangeOfflineSecurity(OfflineSecurity offlineSecurity, string offlinePassword, bool promptForPassword)
		{
			var engine = CurrentOfflineEngine;
			var useful = offlineSecurity == OfflineSecurity.EnhancedSecurity && !promptForPassword ? offlinePassword : null;

			password = ToSecureString(useful);

			if (engine == null)
			{
				return;
			}

			var content = engine.Cache;
			engine.Delete();
			engine.OfflineSecurity = offlineSecurity;
			engine.Password = useful;
			engine.Cache.Connections = content.Connections;
			engine.Cache.DataSourceSettings = content.DataSourceSettings;
			engine.Cache.Repositories = content.Repositories;
			engine.Cache.UserOverrides = content.UserOverrides;
			engine.Save();
		}

		public static void SetOfflinePasswordHash(string newPassword)
		{
			var engine = CurrentOfflineEngine;

			if (engine != null)
			{
				engine.Cache.PasswordHash = string.IsNullOrEmpty(newPassword) ? null : EncryptionManager.CreateHash(newPassword);
				engine.Save();
			}
		}

		public static void SetOfflinePasswordHash(SecureString newPassword)
		{
			SetOfflinePasswordHash(newPassword == null ? null : Daldevel.Utils.StringUtils.FromSecureString(newPassword));
		}

		#endregion

		#region Logs

		public static void LogConnectionInformation(Connection connection, string dataSourceID, string message)
		{
			LogManager.LogConnectionInformation(connection, message);
		}

		public static void LogConnectionOpened(LogConnectionOpenedInfo logConnectionOpenedInfo)
		{
			LogManager.LogConnectionOpened(logConnectionOpenedInfo);
		}

		#endregion

		private static SecureString ToSecureString(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			var secure = new SecureString();
			foreach (var c in value)
			{
				secure.AppendChar(c);
			}

			secure.MakeReadOnly();
			return secure;
		}

		private static string ToPlainText(SecureString value)
		{
			if (value == null)
			{
				return null;
			}

			var pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
			try
			{
				return Marshal.PtrToStringUni(pointer);
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(pointer);
			}
		}
	}
}
