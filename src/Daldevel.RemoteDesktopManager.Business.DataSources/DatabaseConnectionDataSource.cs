using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Daldevel.DatabaseUpgrade;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
	{
		#region Variables

		internal const string CREATE_GUID_SQL = "'";
		internal const string END_GUID_SQL = "'";
		internal const string UpdatePermissionToken = "PermissionsChanged";
		protected const string UserNameWorkaroundPattern = "Authentication to host";

		internal const string SQL_SELECT_SEARCH_MULTIVAULT =
			"SELECT ID, RepositoryID, ConnectionTypeID, Name, GroupName AS `group`, Description, UpdateDate, CreationDate FROM {0}Connection WHERE RepositoryID IN ({1}) AND ({2})";

		/// <summary>Set to debug hidden entries: the entries left out are logged, and a row already read is not decrypted again.</summary>
		internal static bool DebugHiddenConnections;

		private static readonly Regex BracketIdentifier = new Regex(@"\[(\w+)\]", RegexOptions.Compiled);
		private static readonly Regex TopClause = new Regex(@"\bTop\s*\(?\s*(\d+)\s*\)?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly Regex NamedMarker = new Regex(@"(?<![@\w])[@?](?=[A-Za-z_])(\w+)", RegexOptions.Compiled);
		protected static readonly Regex PositionalMarker = new Regex(@"\?(?![\w])", RegexOptions.Compiled);

		private Upgrader upgrader;
		private bool schemaChecked;

		#endregion

		#region Properties

		public string Database { get; set; }

		public int CommandTimeout { get; set; }

		public string DBLoginUserName { get; set; }

		public string SafeDBLoginPassword { get; set; }

		[XmlIgnore]
		public string DBLoginPassword
		{
			get { return string.IsNullOrEmpty(SafeDBLoginPassword) ? string.Empty : EncryptionManager.DecryptBasic(SafeDBLoginPassword, ID.ToString()); }
			set { SafeDBLoginPassword = string.IsNullOrEmpty(value) ? string.Empty : EncryptionManager.EncryptBasic(value, ID.ToString()); }
		}

		[XmlIgnore]
		public RepositoryEntity Repository { get; set; }

		[XmlIgnore]
		public override Upgrader Upgrader => upgrader ?? (upgrader = new Upgrader(this, GetUpgradeActions()));

		/// <summary>The schema versions that the program creates in the database; none where the server's own tools keep the schema.</summary>
		protected virtual IEnumerable<DatabaseUpgradeAction> GetUpgradeActions()
		{
			return SchemaScripts.For(this);
		}

		[XmlIgnore]
		public ISecurityProvider SecurityProvider => DefaultSecurityProvider.Instance;

		public virtual int MaxUpgradeRetry => 3;

		/// <summary>Prefix of the table names; empty: the tables are in the data source's own database.</summary>
		public virtual string SQLTablePrefix => string.Empty;

		internal virtual string SQLGetUtcDate => "GETUTCDATE()";

		internal virtual string SQLIsNullSyntax => "ISNULL";

		internal virtual string SQLNewGuid => "NEWID()";

		internal virtual string SQLVariableDeclare => "DECLARE @";

		protected virtual string SQLConcatSeparator => "+";

		protected virtual string SQLServerCurrentVersion => "V1";

		/// <summary>The mark that starts a named parameter in this provider's SQL.</summary>
		protected virtual string SQLParameterPrefix => ServerType == ServerType.MySQL ? "?" : "@";

		/// <summary>True where the SQL that the pieces write in SQL Server's dialect is to be rewritten for this provider.</summary>
		protected virtual bool AdaptSqlServerDialect => ServerType == ServerType.MySQL;

		protected virtual string CacheFieldName => "Cache";

		protected virtual bool SupportStoredDataSourceSettings => true;

		protected virtual bool SupportAttachmentCount => false;

		protected virtual bool SupportHandbookCount => false;

		protected virtual bool SupportTodoOpenCount => false;

		/// <summary>The source can empty its connection history table when the schema check finds it broken (ResetConnectionHistorySQL); none does by default.</summary>
		public virtual bool SupportResetConnectionHistorySQL => false;

		public override bool IsDataSourceSettingsSupported => SupportStoredDataSourceSettings;

		/// <summary>A shared database is an Enterprise data source.</summary>
		public override bool IsEnterpriseDataSource => true;

		/// <summary>The entries last read from the database (the multi-vault search looks through them).</summary>
		[XmlIgnore]
		protected List<Connection> Connections { get; } = new List<Connection>();

		#endregion

		#region Provider plumbing

		/// <summary>A new connection to the data source's database; the schema is created on the first one.</summary>
		public IDbConnection CreateDbConnection()
		{
			var connection = CreateDbConnection(ConnectionString);
			if (connection != null && !schemaChecked)
			{
				schemaChecked = true;
				Upgrader.Upgrade(true);
			}

			return connection;
		}

		public IDbConnection CreateDbConnection(int? overrideTimeout)
		{
			if (overrideTimeout == null)
			{
				return CreateDbConnection();
			}

			return CreateDbConnection(ConvertConnectionStringOfflineToOnline(ConnectionString, null, overrideTimeout));
		}

		public IDbCommand CreateDbCommand(string sql, IDbConnection dbConnection)
		{
			if (dbConnection == null)
			{
				return null;
			}

			var command = dbConnection.CreateCommand();
			command.CommandText = AdaptSql(SQLMappingOrText(sql));
			if (CommandTimeout > 0)
			{
				command.CommandTimeout = CommandTimeout;
			}

			return command;
		}

		/// <summary>A name of a mapped query stands for its text; any other string is the SQL itself.</summary>
		private static string SQLMappingOrText(string sql)
		{
			if (!string.IsNullOrEmpty(sql) && sql.IndexOf(' ') < 0)
			{
				var mapped = SQLMappingManager.Instance.GetMapping(sql);
				if (!string.IsNullOrEmpty(mapped))
				{
					return mapped;
				}
			}

			return sql;
		}

		/// <summary>
		/// Rewrites the SQL into the form the provider and PrepareDbCommand expect: named markers take the provider's
		/// prefix, and a bare "?" becomes "@" so that PrepareDbCommand puts the parameters' names there in order.
		/// Where the provider is not SQL Server, [Name] and Top(n) become `Name` and LIMIT n.
		/// </summary>
		protected virtual string AdaptSql(string sql)
		{
			if (string.IsNullOrEmpty(sql))
			{
				return sql;
			}

			if (AdaptSqlServerDialect)
			{
				sql = BracketIdentifier.Replace(sql.Replace("[]", string.Empty), "`$1`");
				var top = TopClause.Match(sql);
				if (top.Success)
				{
					sql = TopClause.Replace(sql, string.Empty, 1).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value + ";";
				}
			}

			if (SQLParameterPrefix != "@")
			{
				sql = NamedMarker.Replace(sql, SQLParameterPrefix + "$1");
				sql = PositionalMarker.Replace(sql, "@");
			}

			return sql;
		}

		public IDbDataParameter CreateParameter(string name, object value)
		{
			var parameter = CreateParameter();
			parameter.ParameterName = SQLParameterPrefix + (name ?? string.Empty).TrimStart('@', '?', ':');
			parameter.Value = ToParameterValue(value);
			return parameter;
		}

		protected virtual object ToParameterValue(object value)
		{
			if (value == null)
			{
				return DBNull.Value;
			}

			if (value is Enum)
			{
				return Convert.ToInt32(value);
			}

			if (value is Guid guid)
			{
				return guid.ToString();
			}

			return value;
		}

		protected void InitializeDbCommand(IDbCommand command)
		{
			if (command != null && CommandTimeout > 0)
			{
				command.CommandTimeout = CommandTimeout;
			}
		}

		private IDbCommand NewCommand(string sql, IDbConnection connection, IDbTransaction transaction, IDbDataParameter[] parameters, int timeout)
		{
			var command = CreateDbCommand(sql, connection);
			command.Transaction = transaction;
			AddParameters(command, parameters);
			PrepareDbCommand(command);
			if (timeout > 0)
			{
				command.CommandTimeout = timeout;
			}

			return command;
		}

		public int ExecuteNonQuery(string sql, IDbDataParameter[] parameters = null)
		{
			using (var connection = CreateDbConnection())
			{
				OpenConnection(connection);
				using (var command = NewCommand(sql, connection, null, parameters, -1))
				{
					return command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>Runs the statement on a connection the caller opened, outside any transaction.</summary>
		public int ExecuteNonQuery(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters = null)
		{
			using (var command = NewCommand(sql, dbConnection, null, parameters, -1))
			{
				return command.ExecuteNonQuery();
			}
		}

		public int ExecuteNonQuery(string sql, IDbTransaction dbTransaction, IDbDataParameter parameter)
		{
			return ExecuteNonQuery(sql, dbTransaction, new[] { parameter });
		}

		public int ExecuteNonQuery(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters = null, int timeout = -1)
		{
			if (dbTransaction == null)
			{
				return ExecuteNonQuery(sql, parameters);
			}

			using (var command = NewCommand(sql, dbTransaction.Connection, dbTransaction, parameters, timeout))
			{
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>The first column of the first row as a number: a count, or 1 when a row was found, 0 when none.</summary>
		public int ExecuteScalar(string sql, IDbDataParameter[] parameters)
		{
			return ToCount(ExecuteScalar<object>(sql, parameters));
		}

		public int ExecuteScalar(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters)
		{
			return ToCount(ExecuteScalar<object>(sql, dbTransaction, parameters));
		}

		/// <summary>As ExecuteScalar, on a connection the caller opened.</summary>
		public int ExecuteScalar(string sql, IDbConnection dbConnection, params IDbDataParameter[] parameters)
		{
			using (var command = NewCommand(sql, dbConnection, null, parameters, -1))
			{
				return ToCount(command.ExecuteScalar());
			}
		}

		public T ExecuteScalar<T>(string sql)
		{
			return ExecuteScalar<T>(sql, (IDbDataParameter[])null);
		}

		public T ExecuteScalar<T>(string sql, IDbDataParameter[] parameters)
		{
			using (var connection = CreateDbConnection())
			{
				OpenConnection(connection);
				using (var command = NewCommand(sql, connection, null, parameters, -1))
				{
					return ToScalar<T>(command.ExecuteScalar());
				}
			}
		}

		public T ExecuteScalar<T>(string sql, IDbTransaction dbTransaction, params IDbDataParameter[] parameters)
		{
			if (dbTransaction == null)
			{
				return ExecuteScalar<T>(sql, parameters);
			}

			using (var command = NewCommand(sql, dbTransaction.Connection, dbTransaction, parameters, -1))
			{
				return ToScalar<T>(command.ExecuteScalar());
			}
		}

		private static int ToCount(object value)
		{
			if (value == null || value == DBNull.Value)
			{
				return 0;
			}

			if (value is IConvertible && !(value is string))
			{
				return Convert.ToInt32(value);
			}

			return 1;
		}

		private static T ToScalar<T>(object value)
		{
			if (value == null || value == DBNull.Value)
			{
				return default(T);
			}

			if (value is T typed)
			{
				return typed;
			}

			return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
		}

		public virtual IDataReader ExecuteReader(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters = null)
		{
			var command = NewCommand(sql, dbConnection, null, parameters, -1);
			return command.ExecuteReader();
		}

		public virtual IDataReader ExecuteReader(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters = null)
		{
			var command = NewCommand(sql, dbTransaction.Connection, dbTransaction, parameters, -1);
			return command.ExecuteReader();
		}

		/// <summary>Runs a script of statements split by the upgrader's separator; returns the rows they changed.</summary>
		public virtual int ExecuteScript(string script, IDbConnection dbConnection)
		{
			var total = 0;
			foreach (var statement in Upgrader.SplitScript(script))
			{
				using (var command = dbConnection.CreateCommand())
				{
					command.CommandText = statement;
					total += Math.Max(0, command.ExecuteNonQuery());
				}
			}

			return total;
		}

		public virtual int ExecuteScript(string script, IDbTransaction dbTransaction)
		{
			var total = 0;
			foreach (var statement in Upgrader.SplitScript(script))
			{
				using (var command = dbTransaction.Connection.CreateCommand())
				{
					command.Transaction = dbTransaction;
					command.CommandText = statement;
					total += Math.Max(0, command.ExecuteNonQuery());
				}
			}

			return total;
		}

		internal string GetIsDateExpired(bool nullIsExpired)
		{
			return nullIsExpired
				? $"(ExpirationDate IS NULL OR ExpirationDate < {SQLParameterPrefix}CurrentTime)"
				: $"(ExpirationDate IS NOT NULL AND ExpirationDate < {SQLParameterPrefix}CurrentTime)";
		}

		internal string GetIsNotDateExpired(bool nullIsExpired)
		{
			return nullIsExpired
				? $"(ExpirationDate IS NOT NULL AND ExpirationDate >= {SQLParameterPrefix}CurrentTime)"
				: $"(ExpirationDate IS NULL OR ExpirationDate >= {SQLParameterPrefix}CurrentTime)";
		}

		internal virtual string ConvertConnectionStringOfflineToOnline(string offlineConnectionString, string overrideDatabase = null, int? overrideTimeout = null)
		{
			return offlineConnectionString;
		}

		internal virtual string UpdateConnectionUpgradeRetry(int retryValue = 1)
		{
			return $"UPDATE {{0}}DatabaseInfo SET UpgradeRetry = {Math.Max(1, retryValue)}";
		}

		#endregion

		#region Sessions

		private IDbCommand GetConnectionInfoCommand(IDbConnection dbConnection)
		{
			var sql = $"SELECT ID, ConnectionTypeID, GroupName, Data, SecurityGroupID, RepositoryID FROM {SQLTablePrefix}Connection";
			var parameters = new List<IDbDataParameter>();
			if (Security != null && Security.IsRepositorySupported)
			{
				sql += $" WHERE {SQLIsNullSyntax}(RepositoryID, @DefaultRepositoryID) = @RepositoryID";
				parameters.Add(CreateParameter("DefaultRepositoryID", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID)));
				parameters.Add(CreateParameter("RepositoryID", GetGuidValue(RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID)));
			}

			var command = CreateDbCommand(sql, dbConnection);
			AddParameters(command, parameters.ToArray());
			PrepareDbCommand(command);
			return command;
		}

		private IDbCommand CreateConnectionsCommand(IDbConnection dbConnection, Guid repositoryId)
		{
			var command = CreateDbCommand($"SELECT ID, ConnectionTypeID, GroupName, Data, SecurityGroupID, RepositoryID FROM {SQLTablePrefix}Connection WHERE {SQLIsNullSyntax}(RepositoryID, @DefaultRepositoryID) = @RepositoryID", dbConnection);
			AddParameters(command, new[]
			{
				CreateParameter("DefaultRepositoryID", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID)),
				CreateParameter("RepositoryID", GetGuidValue(repositoryId))
			});
			PrepareDbCommand(command);
			return command;
		}

		private List<DatabaseConnectionInformation> GetConnectioInfoFromDBReader(IDbCommand dbCommand, out List<Connection> connections, out byte[] version, out int currentCommandTimeout, out RepositoryEntity repository)
		{
			var found = new List<DatabaseConnectionInformation>();
			currentCommandTimeout = dbCommand.CommandTimeout;
			using (var reader = dbCommand.ExecuteReader())
			{
				ReadConnectionInformations(reader, found);
			}

			connections = new List<Connection>();
			version = GetMaxSessionVersion();
			repository = Security != null && Security.IsRepositorySupported ? Repository : new RepositoryEntity();
			return found;
		}

		private void ReadConnectionInformations(IDataReader reader, List<DatabaseConnectionInformation> found)
		{
			while (reader.Read())
			{
				found.Add(new DatabaseConnectionInformation
				{
					ConnectionID = ReadGuid(reader, 0),
					Value = ReadNullString(reader, 3),
					SecurityGroup = ReadNullGuid(reader, 4)
				});
			}
		}

		private void DecryptAndDeserializeConnectionInfo(List<DatabaseConnectionInformation> found, List<Connection> connections)
		{
			GetConnectionInformationList(found, connections);
			Connections.Clear();
			Connections.AddRange(connections);
		}

		private void FillConnectionObject(List<DatabaseConnectionInformation> found, List<Connection> connections)
		{
			GetConnectionInformationList(found, connections);
		}

		private bool IsProcessableConnection(DatabaseConnectionInformation information)
		{
			return information != null && EnsureConnectionLoaded(information);
		}

		private void CorrectCommandTimeOut(int currentCommandTimeout, List<Connection> connections)
		{
			if (currentCommandTimeout > CommandTimeout)
			{
				CommandTimeout = currentCommandTimeout;
			}
		}

		private byte[] GetMaxSessionVersion()
		{
			var value = ExecuteScalar<object>($"SELECT MaxVersion FROM {SQLTablePrefix}ConnectionVersion", (IDbDataParameter[])null);
			return ConvertVersionToBytes(value);
		}

		protected void BumpVersion(IDbTransaction dbTransaction)
		{
			ExecuteNonQuery($"UPDATE {SQLTablePrefix}ConnectionVersion SET MaxVersion = MaxVersion + 1", dbTransaction);
		}

		internal virtual void InsertConnection(IEnumerable<Connection> connection, IDbTransaction dbTransaction)
		{
		}

		protected virtual void InsertConnection(Connection connection, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID)
		{
			var data = provider.Encrypt(this, connection);
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			var securityGroup = connection.SecurityGroup == Guid.Empty ? DBNull.Value : GetGuidValue(connection.SecurityGroup);
			IDbDataParameter[] parameters =
			{
				CreateParameter("ID", GetGuidValue(connection.ID)),
				CreateParameter("RepositoryID", GetRepositoryID(connection, repositoryID)),
				CreateParameter("ConnectionTypeID", (int)connection.ConnectionType),
				CreateParameter("Name", connection.Name),
				CreateParameter("GroupName", connection.Group),
				CreateParameter("Data", data),
				CreateParameter("SecurityGroupID", securityGroup),
				CreateParameter("CreationDate", DateTime.UtcNow),
				CreateParameter("UpdatedBy", ToDBString(SecurityManager.CurrentWindowsUserName))
			};

			ExecuteNonQuery($"INSERT INTO {SQLTablePrefix}Connection (ID, RepositoryID, ConnectionTypeID, Name, GroupName, Data, SecurityGroupID, CreationDate, UpdatedBy) VALUES (@ID, @RepositoryID, @ConnectionTypeID, @Name, @GroupName, @Data, @SecurityGroupID, @CreationDate, @UpdatedBy)", dbTransaction, parameters);
			BumpVersion(dbTransaction);
			InsertConnection(new[] { connection }, dbTransaction);
		}

		private bool SaveConnections(Connection[] connections, IDbTransaction dbTransaction, SaveConnectionOptions options, Guid? repositoryID)
		{
			return SaveConnections(connections, dbTransaction, SecurityProvider, repositoryID);
		}

		public override bool DeleteConnection(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			using (var dbConnection = CreateDbConnection())
			{
				OpenConnection(dbConnection);
				using (var dbTransaction = dbConnection.BeginTransaction())
				{
					try
					{
						DeleteConnection(connection, dbTransaction);
						BumpVersion(dbTransaction);
						dbTransaction.Commit();
						return true;
					}
					catch (Exception ex)
					{
						Rollback(dbTransaction);
						LogManager.LogError(ex);
						return false;
					}
				}
			}
		}

		private void ValidateRoot(Connection connection, IDbTransaction dbTransaction, Guid? repositoryID, bool exists)
		{
			ValidateUniquenessRoot(connection, dbTransaction, repositoryID, exists);
		}

		protected object GetRepositoryID(Connection connection, Guid? repositoryID)
		{
			if (repositoryID.HasValue)
			{
				return GetGuidValue(repositoryID.Value);
			}

			return GetGuidValue(connection?.RepositoryID ?? RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID);
		}

		protected void SetUnsafePasswordParameter(Connection connection, List<IDbDataParameter> parameters)
		{
		}

		private void SelectRepository(RepositoryEntity repository)
		{
			RepositoryID = repository?.ID.ToString();
			Repository = repository;
		}

		private IEnumerable<Connection> InternalGetConnectionsWithMultiVaultFilter(Guid[] vaultIDs, MultiVaultSearchItemParameters searchParameters)
		{
			return SearchItemsEx(vaultIDs, searchParameters);
		}

		private IEnumerable<Connection> InternalGetPrivateVaultConnectionsWithMultiVaultFilter(MultiVaultSearchItemParameters searchParameters)
		{
			return SearchItemsEx(new[] { ConnectionDefinitionManager.DefaultRepositoryID }, searchParameters);
		}

		private static string BuildPredicates(List<string> predicates)
		{
			return string.Join(" AND ", predicates);
		}

		private static string LikeEscapeString(string value, bool anyBefore, bool anyAfter)
		{
			var escaped = (value ?? string.Empty).Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
			return (anyBefore ? "%" : string.Empty) + escaped + (anyAfter ? "%" : string.Empty);
		}

		private void InjectRepositorySql(IDbCommand command, ref string sql, bool fromBackup, string filterName, bool conditional = false)
		{
			var filter = Security != null && Security.IsRepositorySupported && !fromBackup
				? $"{SQLIsNullSyntax}(RepositoryID, '{ConnectionDefinitionManager.DefaultRepositoryID}') = '{RepositoryID ?? ConnectionDefinitionManager.DefaultRepositoryID.ToString()}'"
				: "1=1";
			command.CommandText = command.CommandText.Replace("{" + filterName + "}", filter);
			sql = sql.Replace("{Predicates}", filter);
		}

		private void InjectPaging(IDbCommand command, ref string sql, bool fromBackup)
		{
			command.CommandText = command.CommandText.Replace("{Paging}", string.Empty);
		}

		private void InjectSecurityProvider(IDbCommand command, bool fromBackup)
		{
			command.CommandText = command.CommandText.Replace("{Predicates}", "1=1").Replace("{SearchPredicate}", "1=1").Replace("{PredicatesApplyToSelectOnly}", string.Empty).Replace("{ConnectionEditablePredicates}", string.Empty);
		}

		private void PrepareCurrentPermissionFilter(IDbCommand command, ref string sql, Guid currentPermissionID)
		{
			command.CommandText = command.CommandText.Replace("{CurrentPermission}", "'" + currentPermissionID + "'");
		}

		#endregion

		#region Settings

		private DataSourceSettings InternalGetDataSourceSettings(IDbTransaction dbTransaction)
		{
			return GetDataSourceSettings(dbTransaction);
		}

		private DataSourceSettings ProcessDataSourceSettings(DataTable table)
		{
			if (table == null || table.Rows.Count == 0 || table.Rows[0][0] == DBNull.Value)
			{
				return new DataSourceSettings { SecurityProviderName = DefaultSecurityProvider.ProviderName };
			}

			var row = table.Rows[0];
			var settings = SerializationManager.LoadObjectFromString<DataSourceSettings>(Convert.ToString(row[0]), true) ?? new DataSourceSettings();
			if (table.Columns.Contains("LicenseDetails"))
			{
				AssignLicenses(settings, row["LicenseDetails"] as string);
			}

			if (table.Columns.Contains(CacheFieldName))
			{
				ConnectionCacheID = Convert.ToString(row[CacheFieldName]);
			}

			return settings;
		}

		private static bool IsMultiSetting(UserRoamingSettingType settingType)
		{
			return false;
		}

		private void DeleteUserRoamingSettings(Guid userInfoId, UserRoamingSettingType settingType)
		{
			ExecuteNonQuery($"DELETE FROM {SQLTablePrefix}UserRoamingSettings WHERE UserInfoID = @UserInfoID AND SettingType = @SettingType", new[]
			{
				CreateParameter("UserInfoID", GetGuidValue(userInfoId)),
				CreateParameter("SettingType", (int)settingType)
			});
		}

		private void SaveSingleUserRoamingSetting(UserRoamingSettingType settingType, string cacheId, string data, Guid userInfoId)
		{
			DeleteUserRoamingSettings(userInfoId, settingType);
			SaveMultiUserRoamingSetting(settingType, cacheId, data, userInfoId);
		}

		private void SaveMultiUserRoamingSetting(UserRoamingSettingType settingType, string cacheId, string data, Guid userInfoId)
		{
			ExecuteNonQuery($"DELETE FROM {SQLTablePrefix}UserRoamingSettings WHERE UserInfoID = @UserInfoID AND SettingType = @SettingType AND CacheID = @CacheID", new[]
			{
				CreateParameter("UserInfoID", GetGuidValue(userInfoId)),
				CreateParameter("SettingType", (int)settingType),
				CreateParameter("CacheID", cacheId)
			});
			ExecuteNonQuery($"INSERT INTO {SQLTablePrefix}UserRoamingSettings (UserInfoID, SettingType, CacheID, Data) VALUES (@UserInfoID, @SettingType, @CacheID, @Data)", new[]
			{
				CreateParameter("UserInfoID", GetGuidValue(userInfoId)),
				CreateParameter("SettingType", (int)settingType),
				CreateParameter("CacheID", cacheId),
				CreateParameter("Data", data)
			});
		}

		private void AddEditUserConfigurationInformation(Guid repositoryID, Guid dataSourceID)
		{
			SaveRoamingSetting(default(UserRoamingSettingType), Name, dataSourceID.ToString(), repositoryID);
		}

		private void WriteConnectionOverrides(string content)
		{
			SaveUserRoamingSettings(UserRoamingSettingType.ConnectionOverrides, null, content);
		}

		#endregion

		#region Upgrade (IDatabaseUpdater)

		public override bool Initialize()
		{
			var result = base.Initialize();
			schemaChecked = true;
			return result && Upgrader.Upgrade(true);
		}

		public IDbConnection OpenUpgradeConnection()
		{
			var connection = CreateDbConnection(ConnectionString);
			OpenConnection(connection);
			return connection;
		}

		#endregion
	}
}
