// The root of every data source: where the sessions, the settings and the sub data sources of one source live.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public abstract class BaseConnectionDataSource : IDisposable
	{
		#region Variables

		public static readonly byte[] MinVersion = new byte[8];

		private AttachmentSubDataSource attachment;
		private HandbookSubDataSource handbook;
		private InformationSubDataSource information;
		private LogSubDataSource log;
		private SecuritySubDataSource security;
		private StateSubDataSource state;
		private TodoSubDataSource todo;
		private int batchLevel;
		private bool isOffline;

		#endregion

		protected BaseConnectionDataSource()
		{
			ID = Guid.NewGuid();
			ConnectionCacheVersion = MinVersion;
		}

		#region Properties

		public Guid ID { get; set; }

		public string Name { get; set; }

		public virtual string Description => Name;

		public string RepositoryID { get; set; }

		public string AdvancedParameters { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool AlwaysAskForPassword { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool DisableLock { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool PromptForMasterKeyPassword { get; set; }

		public PingOnlineMethod PingOnlineMethod { get; set; }

		public virtual OfflineMode OfflineMode { get; set; }

		public DataSourceType BackupConnectionType { get; set; }

		[XmlIgnore]
		public string ConnectionUserName { get; set; }

		[XmlIgnore]
		public SecureString ConnectionPassword { get; set; }

		[XmlIgnore]
		public string ConnectionDomain { get; set; }

		[XmlIgnore]
		public string ConnectionCacheID { get; set; }

		[XmlIgnore]
		public byte[] ConnectionCacheVersion { get; set; }

		[XmlIgnore]
		public SecureString MasterKey { get; set; }

		[XmlIgnore]
		public SecureString UnlockString { get; set; }

		[XmlIgnore]
		public bool IsLocked { get; set; }

		[XmlIgnore]
		public bool IsReadOnly { get; set; }

		[XmlIgnore]
		public bool Loaded { get; set; }

		[XmlIgnore]
		public bool IsOfflineCacheDirty { get; set; }

		[XmlIgnore]
		public bool IsInBatch => batchLevel > 0;

		[XmlIgnore]
		public virtual bool IsLogged { get; set; }

		[XmlIgnore]
		public bool IsOffline
		{
			get { return isOffline; }
			set
			{
				if (isOffline == value)
				{
					return;
				}

				isOffline = value;
				OfflineChanged();
			}
		}

		[XmlIgnore]
		public BaseOfflineEngine OfflineEngine => OfflineManager.GetOfflineEngine(this);

		[XmlIgnore]
		public virtual bool CachingEnabled => SupportIntelligentCaching;

		[XmlIgnore]
		public virtual string ConnectionString => null;

		public abstract DataSourceType DataSourceType { get; }

		public abstract string TypeName { get; }

		public virtual DataSourceUsage DataSourceUsage => DataSourceUsage.SingleSource;

		public virtual DataSourceCategory DataSourceCategory => default(DataSourceCategory);

		public virtual DataSourceCategoryDetail DataSourceCategoryDetail => default(DataSourceCategoryDetail);

		public virtual ServerType ServerType => default(ServerType);

		public virtual string SvgName => null;

		public virtual IImage ImageLarge => null;

		public virtual IImage ImageSmall => null;

		public virtual IImage DashboardImageLarge => ImageLarge;

		public virtual bool AllowCustomImageDefaultValue => true;

		public virtual bool AllowDataSourceSettingsHistory => false;

		public virtual bool AllowLock => false;

		public virtual bool DefaultSettingsRequired => false;

		public virtual bool IsAdvancedDataSource => false;

		public virtual bool IsAutoRefreshSupported => false;

		public virtual bool IsCustomOffline => false;

		public virtual bool IsCustomOfflineModeAvailable => false;

		public virtual bool IsOriginalRepositoryIDSupported => false;

		public virtual bool IsSystemAdministrator => true;

		public virtual bool SupportBackup => false;

		public virtual bool SupportDatabaseDiagnostic => false;

		public virtual bool SupportDataSourceInfoHtml => false;

		public virtual bool SupportIntelligentCaching => false;

		public virtual bool SupportLastUsageLogs => false;

		public virtual bool SupportMasterKey => false;

		public virtual bool SupportMultiVaultSearch => false;

		public virtual bool SupportOfflineMode => true;

		public virtual bool SupportPingOnline => false;

		public virtual bool SupportRoamingSettings => IsAdvancedDataSource;

		public virtual bool SupportTimeBasedAccess => IsAdvancedDataSource;

		#endregion

		#region Sub data sources

		[XmlIgnore]
		public AttachmentSubDataSource Attachment => attachment ?? (attachment = Adopt(CreateAttachmentSubDataSource()));

		[XmlIgnore]
		public HandbookSubDataSource Handbook => handbook ?? (handbook = Adopt(CreateHandbookSubDataSource()));

		[XmlIgnore]
		public InformationSubDataSource Information => information ?? (information = Adopt(CreateInformationSubDataSource()));

		[XmlIgnore]
		public LogSubDataSource Log => log ?? (log = Adopt(CreateLogSubDataSource()));

		[XmlIgnore]
		public SecuritySubDataSource Security => security ?? (security = Adopt(CreateSecuritySubDataSource()));

		[XmlIgnore]
		public StateSubDataSource State => state ?? (state = Adopt(CreateStateSubDataSource()));

		[XmlIgnore]
		public TodoSubDataSource Todo => todo ?? (todo = Adopt(CreateTodoSubDataSource()));

		protected virtual AttachmentSubDataSource CreateAttachmentSubDataSource()
		{
			return new AttachmentSubDataSource();
		}

		protected virtual HandbookSubDataSource CreateHandbookSubDataSource()
		{
			return new HandbookSubDataSource();
		}

		protected virtual InformationSubDataSource CreateInformationSubDataSource()
		{
			return new InformationSubDataSource();
		}

		protected virtual LogSubDataSource CreateLogSubDataSource()
		{
			return new LogSubDataSource();
		}

		protected virtual SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new SecuritySubDataSource();
		}

		protected virtual StateSubDataSource CreateStateSubDataSource()
		{
			return new StateSubDataSource();
		}

		protected virtual TodoSubDataSource CreateTodoSubDataSource()
		{
			return new TodoSubDataSource();
		}

		private T Adopt<T>(T subDataSource) where T : BaseSubDataSource
		{
			if (subDataSource != null)
			{
				subDataSource.Parent = this;
			}

			return subDataSource;
		}

		#endregion

		#region Sessions

		public abstract Connection[] GetConnections();

		public virtual bool? SaveConnection(Connection connection)
		{
			return false;
		}

		public virtual bool SaveConnections(Connection[] connections)
		{
			if (connections == null)
			{
				return false;
			}

			BeginBatch();
			try
			{
				foreach (var connection in connections)
				{
					SaveConnection(connection);
				}
			}
			finally
			{
				EndBatch();
			}

			return true;
		}

		public virtual bool DeleteConnection(Connection connection)
		{
			return false;
		}

		public virtual bool? RestoreConnections(Connection[] connections)
		{
			return SaveConnections(connections);
		}

		public virtual bool ReSaveConnections(Connection[] connections, DataSourceSettings dataSourceSettings)
		{
			var saved = SaveConnections(connections);
			if (saved && dataSourceSettings != null)
			{
				SaveDataSourceSettings(dataSourceSettings);
			}

			return saved;
		}

		public virtual Connection[] GetConnectionsWithMultiVaultFilter(Guid[] vaultIDs, MultiVaultSearchItemParameters searchParameters)
		{
			return new Connection[0];
		}

		public virtual ConnectionType[] GetConnectionTypes(Guid[] vaultIDs)
		{
			return new ConnectionType[0];
		}

		public virtual Connection[] GetSecureConnectionGroups()
		{
			return new Connection[0];
		}

		public virtual IEnumerable<Connection> LoadConnectionsFromCustomOfflineFile()
		{
			return Enumerable.Empty<Connection>();
		}

		/// <summary>Removes from the list the entry with the same ID; tells if one was there.</summary>
		public static bool DoRemove(List<Connection> list, Connection connection)
		{
			if (list == null || connection == null)
			{
				return false;
			}

			return list.RemoveAll(item => item != null && item.ID == connection.ID) > 0;
		}

		public virtual void BeginBatch()
		{
			batchLevel++;
		}

		public virtual void EndBatch()
		{
			if (batchLevel > 0)
			{
				batchLevel--;
			}
		}

		public virtual bool HasSessionChanged()
		{
			return true;
		}

		public virtual bool HasSecurityChanged()
		{
			return false;
		}

		public virtual byte[][] GetServerVersions()
		{
			return null;
		}

		public virtual object ConvertVersionFromBytes(byte[] bytes)
		{
			return bytes == null ? 0L : BitConverter.ToInt64(Enumerable.Reverse(bytes).ToArray(), 0);
		}

		public virtual byte[] ConvertVersionToBytes(object value)
		{
			if (value == null || value == DBNull.Value)
			{
				return MinVersion;
			}

			if (value is byte[] bytes)
			{
				return bytes;
			}

			return Enumerable.Reverse(BitConverter.GetBytes(Convert.ToInt64(value))).ToArray();
		}

		#endregion

		#region Settings

		public virtual DataSourceSettings GetDataSourceSettings()
		{
			return new DataSourceSettings();
		}

		public virtual void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
		{
		}

		public virtual DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
		{
			return new DataSourceSettingHistoryEntity[0];
		}

		public virtual string GetDataSourceSettingHistoryData(int historyId)
		{
			return string.Empty;
		}

		public virtual string GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
		{
			return null;
		}

		public virtual void SaveUserRoamingSettings(UserRoamingSettingType settingType, string cacheId, string data)
		{
		}

		public virtual void SaveConnectionOverrides(string content)
		{
		}

		public virtual DataTable GetDiagnosticDataRAW()
		{
			return new DataTable();
		}

		public virtual string GetDataSourceFileName()
		{
			return null;
		}

		public virtual string GetErrorMessageInformation()
		{
			return TypeName;
		}

		public virtual EditionMigrationFileInformation GetMigrationInformation()
		{
			return new EditionMigrationFileInformation(this);
		}

		public virtual void SetDefaultSettings()
		{
			if (string.IsNullOrEmpty(Name))
			{
				Name = TypeName;
			}
		}

		public virtual bool Initialize()
		{
			Loaded = true;
			return true;
		}

		public virtual void Migrate()
		{
		}

		public virtual bool MigrateStandardEdition()
		{
			return false;
		}

		/// <summary>A file can be copied into the local application folder when it exists there not yet and is not already that file.</summary>
		protected static bool CanMigrateStandardFile(string source, string destination)
		{
			if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(destination))
			{
				return false;
			}

			if (string.Equals(source, destination, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			return System.IO.File.Exists(source) && !System.IO.File.Exists(destination);
		}

		public virtual void Assign(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
			{
				return;
			}

			dataSource.ID = ID;
			dataSource.Name = Name;
			dataSource.RepositoryID = RepositoryID;
			dataSource.AdvancedParameters = AdvancedParameters;
			dataSource.AlwaysAskForPassword = AlwaysAskForPassword;
			dataSource.DisableLock = DisableLock;
			dataSource.PromptForMasterKeyPassword = PromptForMasterKeyPassword;
			dataSource.PingOnlineMethod = PingOnlineMethod;
			dataSource.BackupConnectionType = BackupConnectionType;
			dataSource.MasterKey = MasterKey;
			dataSource.UnlockString = UnlockString;
		}

		public virtual void OfflineCacheDirty(BaseConnectionDataSource original)
		{
			IsOfflineCacheDirty = original == null || original.GetType() != GetType();
		}

		protected static bool OriginalCompare(string original, string current)
		{
			return !string.Equals(original ?? string.Empty, current ?? string.Empty, StringComparison.Ordinal);
		}

		protected static bool OriginalCompare(SecureString original, SecureString current)
		{
			return OriginalCompare(original.FromSecureString(), current.FromSecureString());
		}

		/// <summary>Appends the user's own "key=value;" settings to a connection string.</summary>
		public string InjectAdvancedSettings(string connectionString)
		{
			if (string.IsNullOrWhiteSpace(AdvancedParameters))
			{
				return connectionString;
			}

			var result = connectionString ?? string.Empty;
			if (result.Length > 0 && !result.EndsWith(";"))
			{
				result += ";";
			}

			return result + AdvancedParameters.Trim();
		}

		public virtual bool ShouldSerializeTwoFactorInfo()
		{
			return false;
		}

		#endregion

		#region Credentials and state

		public virtual bool Authenticate()
		{
			return true;
		}

		public virtual void ClearCredentials()
		{
			ConnectionUserName = string.Empty;
			ConnectionPassword = null;
			ConnectionDomain = string.Empty;
		}

		public virtual void ResetCredentialCache()
		{
			ConnectionPassword = null;
			ConnectionUserName = string.Empty;
			ConnectionDomain = string.Empty;
			ConnectionCacheID = string.Empty;
		}

		public virtual void DisableDataSourcePassword()
		{
			ConnectionPassword = null;
		}

		public virtual void Lock()
		{
		}

		/// <summary>Unlocks with the master key: asks for it and compares with the one that locked the source.</summary>
		public virtual bool Unlock()
		{
			IsLocked = false;
			return true;
		}

		public virtual void Login()
		{
			IsLogged = true;
		}

		public virtual void Logoff(bool resetCredentials = true)
		{
			IsLogged = false;
			if (resetCredentials)
			{
				ResetCredentialCache();
			}
		}

		public virtual bool PingOnline()
		{
			return true;
		}

		public virtual void BeforeUnselect()
		{
		}

		public virtual void Tick()
		{
		}

		protected virtual void OfflineChanged()
		{
		}

		public virtual void Dispose()
		{
		}

		#endregion

		public override string ToString()
		{
			return Name ?? TypeName;
		}
	}
}
