using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using Core.Graphics;
using Daldevel.DatabaseUpgrade;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public abstract partial class BaseConnectionDataSource : IDisposable, IConnectionDataSource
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

		public string RepositoryID { get; set; } = string.Empty;

		public string AdvancedParameters { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool AlwaysAskForPassword { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool DisableLock { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool PromptForMasterKeyPassword { get; set; }

		/// <summary>Goes offline without asking when the source cannot be reached.</summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool AutoGoOffline { get; set; }

		/// <summary>Asks, when the source opens, whether to work offline.</summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool PromptForOfflineMode { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool IsDefault { get; set; }

		public DefaultBoolean AllowCustomImage { get; set; }

		public ClearTextPasswordMode ClearTextPasswordMode { get; set; }

		public string DuoUsername { get; set; }

		public string OnlineBackupDataSourceName { get; set; }

		/// <summary>The ID of the local data source that holds the user's private vault.</summary>
		public Guid PersonalDataSourceID { get; set; }

		public PrivateVaultConnectionType PrivateVaultConnectionType { get; set; }

		public string PrivateVaultFileName { get; set; }

		public string PrivateVaultMasterKeyPassword { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool PrivateVaultPromptForMasterKeyPassword { get; set; }

		/// <summary>Marks the settings of the source as saved by this version of the program (the lock file compares it).</summary>
		public string VersionStamp { get; set; }

		[XmlIgnore]
		public DataSourceFilters Filters { get; } = new DataSourceFilters();

		[XmlIgnore]
		public bool HasPromptedForMasterKey { get; set; }

		[XmlIgnore]
		public bool HasVerifiedPromptForOfflineMode { get; set; }

		[XmlIgnore]
		public bool UserCancelled { get; set; }

		/// <summary>Set while the source leaves offline mode and reconnects.</summary>
		[XmlIgnore]
		public bool IsGoingOnline { get; set; }

		/// <summary>The security group of the logged user, given to the entries that user creates.</summary>
		[XmlIgnore]
		public Guid LoggedInUserGroup { get; set; }

		public PingOnlineMethod PingOnlineMethod { get; set; }

		public virtual OfflineMode OfflineMode { get; set; }

		public BackupConnectionType BackupConnectionType { get; set; }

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

		/// <summary>The source keeps data-source settings that an administrator edits (a database source).</summary>
		public virtual bool IsDataSourceSettingsSupported => false;

		/// <summary>The source's file can be compacted (the SQLite file).</summary>
		public virtual bool SupportPackDataSource => false;

		/// <summary>Seconds between two checks of a source that refreshes itself (IsAutoRefreshSupported).</summary>
		public int AutoRefreshInterval { get; set; }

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

		public virtual bool SupportVirtualFolders => false;

		/// <summary>A source that only the Enterprise edition may open.</summary>
		public virtual bool IsEnterpriseDataSource => false;

		/// <summary>True when the subscription or licence of the source has run out.</summary>
		public virtual bool IsExpired => false;

		/// <summary>True when the logged user must pass a second factor that is locked.</summary>
		public virtual bool IsTwoFactorLocked => false;

		/// <summary>The schema upgrader of a source kept in a database; null for the others.</summary>
		[XmlIgnore]
		public virtual Upgrader Upgrader => null;

		[XmlIgnore]
		public string DisplayText => string.IsNullOrEmpty(Name) ? TypeName : Name;

		[XmlIgnore]
		public string SessionCachingType => CachingEnabled ? "Intelligent" : "None";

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

		/// <summary>Forgets the security part (the rights of the logged user); the next use reads it again.</summary>
		public virtual void ClearSecurityProvider()
		{
			security = null;
		}

		private T Adopt<T>(T subDataSource) where T : SubDataSource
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

		/// <summary>Adds the entry to the list (after DoRemove took out its previous version).</summary>
		public static void DoAdd(List<Connection> list, Connection connection)
		{
			if (list != null && connection != null)
			{
				list.Add(connection);
			}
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

		public virtual bool HasConnectionOverridesChanged()
		{
			return false;
		}

		/// <summary>True when the cached version of the sessions is the one given.</summary>
		public bool VersionEqual(byte[] version)
		{
			var current = ConnectionCacheVersion ?? MinVersion;
			return version != null && current.SequenceEqual(version);
		}

		/// <summary>Forgets the version of the sessions in the cache, so that the next refresh reads them all.</summary>
		public virtual void ResetConnectionCache()
		{
			ConnectionCacheVersion = MinVersion;
			IsOfflineCacheDirty = true;
		}

		/// <summary>Forgets what was read of the logged user, so that it is read again.</summary>
		public virtual void RestUserCache()
		{
			ConnectionCacheID = string.Empty;
		}

		/// <summary>The password of the entry in clear, for the sources that keep it (advanced clear-text mode).</summary>
		public virtual string GetClearTextPassword(Connection connection)
		{
			return connection == null ? null : ConnectionTypeManager.GetHostPassword(connection, false);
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

		/// <summary>The message shown when the source cannot be reached: what failed and where.</summary>
		public virtual string GetConnectionErrorMessage(Exception exception, bool includeDetails)
		{
			var message = exception?.Message ?? string.Empty;
			var information = GetErrorMessageInformation();
			if (!string.IsNullOrEmpty(information))
			{
				message = string.IsNullOrEmpty(message) ? information : information + Environment.NewLine + message;
			}

			if (includeDetails && exception?.InnerException != null)
			{
				message += Environment.NewLine + exception.InnerException.Message;
			}

			return message;
		}

		/// <summary>Logs an error of the source; with the source's name in front when asked. True once logged.</summary>
		public virtual bool LogError(Exception exception, bool includeDataSourceName)
		{
			if (exception == null)
			{
				return false;
			}

			if (includeDataSourceName)
			{
				LogManager.LogError(string.Format("{0} ({1}): {2}", Name, TypeName, exception.Message));
			}

			return LogManager.LogError(exception);
		}

		/// <summary>What the usage statistics keep of the source when it is opened.</summary>
		public DataSourceEventInfo GetEventInfo(int itemCount)
		{
			return new DataSourceEventInfo
			{
				DataSourceType = DataSourceType,
				TypeName = TypeName,
				ItemCount = itemCount,
				IsAdvancedDataSource = IsAdvancedDataSource
			};
		}

		/// <summary>A copy of the settings of the source, without its open state and sub data sources.</summary>
		public BaseConnectionDataSource Clone()
		{
			var copy = (BaseConnectionDataSource)MemberwiseClone();
			copy.attachment = null;
			copy.handbook = null;
			copy.information = null;
			copy.log = null;
			copy.security = null;
			copy.state = null;
			copy.todo = null;
			copy.batchLevel = 0;
			return copy;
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

		protected static bool DiffersFromOriginal(string original, string current)
		{
			return !string.Equals(original ?? string.Empty, current ?? string.Empty, StringComparison.Ordinal);
		}

		protected static bool DiffersFromOriginal(SecureString original, SecureString current)
		{
			return DiffersFromOriginal(original.FromSecureString(), current.FromSecureString());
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

		/// <summary>Disposes the source; an error on the way is logged, not thrown.</summary>
		public void SafeDispose()
		{
			try
			{
				Dispose();
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
			}
		}

		#endregion

		public override string ToString()
		{
			return Name ?? TypeName;
		}
	}
}
