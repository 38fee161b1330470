/*
 * Saves connections, data-source settings and per-user roaming settings to a SQL database, and
 * supplies the reader, parameter and logging helpers the queries use. Each public save method that
 * takes no transaction follows the same steps: create and open a database connection, begin a
 * transaction, call the overload that takes the transaction, then commit. On any exception it
 * rolls back, reports the error and returns a failure value. Connection saves check each row for
 * existence first, copy the current row into history before an update, and end with an overridable
 * hook. Settings are kept in the DataBlob row whose CacheName is 'DataSourceSettings'. Several
 * virtual members return defaults so derived database types can change the SQL or the behaviour.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Exceptions;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        /// <summary>
        /// Returns null when the connection is null, when no database connection can be created, or
        /// when saving fails and is rolled back. Otherwise it returns the core overload's result,
        /// which is true only if the connection was already stored and was updated rather than
        /// inserted.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            using (var debugStopwatch = DebugStopwatchManager.Create($"BaseConnectionsTDS.{nameof(SaveConnection)}"))
            {
                if (connection == null)
                {
                    return null;
                }

                // The using blocks end in the reverse order they start, so the transaction is
                // disposed before the connection that owns it.
                using (IDbConnection dbConnection = CreateDbConnection())
                {
                    if (dbConnection == null)
                    {
                        return null;
                    }
                    OpenConnection(dbConnection);
                    using (var dbTransaction = dbConnection.BeginTransaction())
                    {
                        try
                        {
                            // Wraps the single item in an array so it goes through the same batch
                            // path as SaveConnections. It uses this source's SecurityProvider,
                            // whereas the array overload uses the default provider.
                            bool saved = SaveConnections(new[] { connection }, dbTransaction, SecurityProvider);
                            dbTransaction.Commit();
                            return saved;
                        }
                        catch (Exception ex)
                        {
                            // Rollback runs before logging and before the message box, so the
                            // transaction does not stay open while the message is shown.
                            Rollback(dbTransaction);
                            LogManager.LogError(ex);
                            UIService.ShowMessage(ex.ToString());
                            return null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With no current user info ID, it first creates an internal user info. If that fails, it
        /// returns without writing anything.
        /// </summary>
        public override void SaveConnectionOverrides(string content)
        {
            if (!SecurityManager.UserInfoID.HasValue)
            {
                if (!Security.CreateInternalUserInfo())
                {
                    return;
                }

                var connectionUserOverridesSaver = content; 
                // Security is reloaded before the override string is given to
                // ConnectionOverrideManager, so the newly created user info is in place when the
                // overrides are stored.
                SecurityManager.LoadSecurity(this);
                ConnectionOverrideManager.ConnectionUserOverridesSaverString = connectionUserOverridesSaver;
            }
           
            WriteConnectionOverrides(content);
        }

        /// <summary>
        /// Returns false for a null array, for a missing database connection, or after a rollback.
        /// Otherwise it returns true once the commit succeeds, whether each connection was inserted
        /// or updated.
        /// </summary>
        public override bool SaveConnections(Connection[] connections)
        {

          
                if (connections == null)
                {
                    return false;
                }

                using (var dbConnection = CreateDbConnection())
                {
                    if (dbConnection == null)
                    {
                        return false;
                    }
                    OpenConnection(dbConnection);
                    using (var dbTransaction = dbConnection.BeginTransaction())
                    {
                        try
                        {
                            bool hasValidSaved = SaveConnections(connections, dbTransaction, DefaultSecurityProvider.Instance);
                            dbTransaction.Commit();
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Rollback(dbTransaction);
                            LogManager.LogError(ex);
                            UIService.ShowMessage(ex.ToString());
                            return false;
                        }
                    }
                }
            
        }

        /// <summary>
        /// All saves run inside the caller's transaction and nothing is committed here, so a
        /// failure partway through can be rolled back as a whole by the caller. The result is true
        /// if at least one connection already existed. For example, saving one stored connection
        /// and one new connection returns true.
        /// </summary>
        public bool SaveConnections(IEnumerable<Connection> connections, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID = null)
        {
            bool hasValidSaved = false;
            // The sequence is turned into a list so it is enumerated once, and the same list is
            // passed to OnSaveConnections after the loop.
            var connectionList = connections.ToList();

            foreach (var connection in connectionList)
            {
                // Existence is checked before ValidateRoot, because root validation behaves
                // differently for an update than for an insert.
                var exists = ConnectionExists(connection.ID, dbTransaction);

                if (connection.ConnectionType == ConnectionType.Group)
                {
                    ValidateRoot(connection, dbTransaction, repositoryID, exists);
                }

                if (exists)
                {
                    if (Log.IsVersionHistorySupported)
                    {
                        // The history copy must be taken before UpdateConnection, because it
                        // selects the current Data from the Connection row, which the update then
                        // overwrites.
                        SaveConnectionHistory(connection, dbTransaction);
                    }

                    UpdateConnection(connection, dbTransaction, provider, repositoryID);
                }
                else
                {
                    InsertConnection(connection, dbTransaction, provider, repositoryID);
                }

                hasValidSaved |= exists;
            }

            // The hook runs once, after every row has been written, still inside the same
            // transaction.
            OnSaveConnections(connectionList, dbTransaction);

            return hasValidSaved;
        }

        /// <summary>
        /// Upserts the serialized settings. It tries an UPDATE first, and only when no row was
        /// affected does it INSERT a new DataBlob row with a generated ID.
        /// </summary>
        public virtual void SaveDataSourceSettings(DataSourceSettings dataSourceSettings, IDbTransaction dbTransaction)
        {
      
            // The same parameter list is passed to the UPDATE or INSERT and then to the history
            // insert, which needs the extra user parameters added to it.
            List<IDbDataParameter> parameters = new List<IDbDataParameter>();

            parameters.Add(CreateParameter("DataBlock", SerializationManager.SaveObjectToString(dataSourceSettings)));

            var n = ExecuteNonQuery($"UPDATE {SQLTablePrefix}DataBlob SET DataBlock=@DataBlock WHERE CacheName='DataSourceSettings';", dbTransaction, parameters.ToArray());
            if (n == 0)
            {
                ExecuteNonQuery($"INSERT INTO {SQLTablePrefix}DataBlob (ID, CacheName, DataBlock)" +
                                $" VALUES ({SQLNewGuid},'DataSourceSettings',@DataBlock);", dbTransaction, parameters.ToArray());
            }

            if (DataSourceManager.AllowDataSourceSettingsHistory)
            {
                parameters.Add(CreateParameter("UserName", ToDBString(SecurityManager.CurrentLoggedUserName)));
                parameters.Add(CreateParameter("DatasourceName", ToDBString(SecurityManager.CurrentWindowsUserName)));

                // The history ID is one more than the current maximum. With an empty table the
                // null-coalescing function turns the NULL maximum into 0, so the first row gets ID
                // 1. If the largest ID is 7, the next row gets 8.
                ExecuteNonQuery($"INSERT INTO {SQLTablePrefix}DataSourceSettingHistory (ID, ModifiedDate, ModifiedUserName, ModifiedLoggedUserName, Data)" +
                                $" SELECT {SQLIsNullSyntax}(MAX(ID), 0) + 1, {SQLGetUtcDate}, @DatasourceName, @UserName, @DataBlock FROM {SQLTablePrefix}DataSourceSettingHistory;", dbTransaction, parameters.ToArray());
            }
        }

        /// <summary>
        /// Same transaction pattern as the parameterless overload, but it opens a connection from
        /// the connection string it is given. It returns silently when no connection is created,
        /// and it does not log a failure before showing it.
        /// </summary>
        public void SaveDataSourceSettings(DataSourceSettings dataSourceSettings, string connectionString)
        {
            using (var dbConnection = CreateDbConnection(connectionString))
            {
                if (dbConnection == null)
                {
                    return;
                }
                OpenConnection(dbConnection);
                using (IDbTransaction dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        SaveDataSourceSettings(dataSourceSettings, dbTransaction);
                        dbTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        Rollback(dbTransaction);
                        UIService.ShowMessage(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Saves through this source's own connection. A failure is rolled back and shown to the
        /// user but not returned, so callers cannot tell whether the save succeeded.
        /// </summary>
        public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            using (var dbConnection = CreateDbConnection())
            {
                if (dbConnection == null)
                {
                    return;
                }
                OpenConnection(dbConnection);
                using (IDbTransaction dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        SaveDataSourceSettings(dataSourceSettings, dbTransaction);
                        dbTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        Rollback(dbTransaction);
                        UIService.ShowMessage(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when offline or when no user info ID is known. Null or empty data deletes
        /// the user's settings of this type instead of saving. An empty cacheId is replaced by a
        /// new GUID string before the save.
        /// </summary>
        public override void SaveUserRoamingSettings(UserRoamingSettingType settingType, string cacheId, string data)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }
            var userInfoId = SecurityManager.UserInfoID ?? Guid.Empty;
            if (userInfoId == Guid.Empty)
            {
                return;
            }

            if (string.IsNullOrEmpty(data))
            {
                DeleteUserRoamingSettings(userInfoId, settingType);
                return;
            }

            if (string.IsNullOrEmpty(cacheId))
            {
                cacheId = Guid.NewGuid().ToString();
            }

            // Setting types that hold several entries go to the multi-entry saver. Every other
            // type is stored as a single setting.
            if (IsMultiSetting(settingType))
            {
                SaveMultiUserRoamingSetting(settingType, cacheId, data, userInfoId);
                return;
            }

            SaveSingleUserRoamingSetting(settingType, cacheId, data, userInfoId);
        }

        /// <summary>
        /// The schema is read while the wait cursor is shown. A confirmation appears only when
        /// sending reports success. Any failure, whether reading or sending, is logged silently and
        /// shown with its message.
        /// </summary>
        public void SendSchemaToSupport(string body = null)
        {
            try
            {
                string schema;
                using (new WaitCursor())
                {
                    schema = GetSchemaXml();
                }
                if (RDMOManager.SendSchemaMessage(schema, body))
                {
                    UIService.ShowMessage(MsgResources.YourDatabaseSchemaWasSentToUsForAnalysisThankYou);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                UIService.ShowErrorMessage(String.Format(MsgResources.SchemaDumpFailedWithErrorXXY, Environment.NewLine, ex.Message), false);
            }
        }

        /// <summary>
        /// Follows the ShouldSerialize naming convention that serializers such as Json.NET honour,
        /// so an empty login name is left out of the serialized settings.
        /// </summary>
        public virtual bool ShouldSerializeDBLoginUserName()
        {
            return !string.IsNullOrEmpty(DBLoginUserName);
        }

        public virtual bool ShouldSerializeSafeDBLoginPassword()
        {
            return !string.IsNullOrEmpty(SafeDBLoginPassword);
        }

        /// <summary>
        /// Always returns true, so TwoFactorInfo is written even when it holds default values.
        /// </summary>
        public override bool ShouldSerializeTwoFactorInfo()
        {
            return true;
        }

        /// <summary>
        /// Splits a connection string on semicolons that are not inside single or double quotes.
        /// Quote characters stay in the output. For example, Server=a;Password='x;y';Db=b gives
        /// Server=a, Password='x;y' and Db=b. A trailing semicolon adds no empty part, but two
        /// semicolons in a row do. A null argument throws NullReferenceException.
        /// </summary>
        public string[] SplitConnectionString(string connectionString)
        {
            List<string> parts = new List<string>();
            bool delimiterOn = false;
            char quote = ' ';
            List<char> word = new List<char>();

            for (int i = 0; i < connectionString.Length; i++)
            {
                if (delimiterOn == false)
                {
                    // An opening quote is only recognised outside a quoted run. Inside one, only
                    // the same quote character closes it, so a double quote inside a single-quoted
                    // value is kept as ordinary text.
                    if (connectionString[i] == '\'' || connectionString[i] == '\"')
                    {
                        quote = connectionString[i];
                        word.Add(connectionString[i]);
                        delimiterOn = true;
                        continue;
                    }
                }

                if (delimiterOn)
                {
                    if (connectionString[i] == quote)
                    {
                        quote = ' ';
                        delimiterOn = false;
                        word.Add(connectionString[i]);
                        continue;
                    }
                }

                if (!delimiterOn)
                {
                    if (connectionString[i] == ';')
                    {
                        parts.Add(new string(word.ToArray()));
                        word.Clear();
                        continue;
                    }
                }

                word.Add(connectionString[i]);
            }

            // An unclosed quote leaves delimiterOn set, so the rest of the string, semicolons
            // included, ends up in this final part.
            if (word.Count > 0)
            {
                parts.Add(new string(word.ToArray()));
            }

            return parts.ToArray();
        }

        public virtual string SQLGetDateAdd(string datepart, int number, string dateString)
        {
            return $@"DATEADD({datepart},{number},{dateString})";
        }

        public virtual bool ValidateDatabase(Action<string> logInfo)
        {
            return true;
        }

        /// <summary>
        /// Empty hook, called after a batch of connections is written and before the caller
        /// commits.
        /// </summary>
        internal virtual void OnSaveConnections(IEnumerable<Connection> connections, IDbTransaction dbTransaction)
        {
        }

        /// <summary>
        /// Reads every raw row first, then builds the Connection objects once the reader and
        /// command are closed. The intermediate information objects are disposed only after
        /// FillConnectionObject has used them.
        /// </summary>
        internal Connection[] FetchConnections(Guid repositoryId, IDbTransaction dbTransaction)
        {
            using (var debugStopwatch = DebugStopwatchManager.Create($"Fetch{nameof(Connection)}s"))
            {
                List<Connection> connections = new List<Connection>();


                List<DatabaseConnectionInformation> connInfo = new List<DatabaseConnectionInformation>();
                using (IDbCommand dbCommand = CreateConnectionsCommand(dbTransaction.Connection, repositoryId))
                {
                    // The command is bound to the caller's transaction so the read can see changes
                    // made earlier in the same transaction that are not yet committed.
                    dbCommand.Transaction = dbTransaction;

                    using (var debuglogquery = DebugStopwatchManager.Create(FormatLogSQL(dbCommand.CommandText), true, ProfilerLevel.SQL))

                    using (IDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        ReadConnectionInformations(dataReader, connInfo);
                    }
                }

                FillConnectionObject(connInfo, connections);
                connInfo.ForEach(x => x.Dispose());

                return connections.ToArray();
            }
        }


        /// <summary>
        /// When stored settings are not supported, it returns fresh settings that name the default
        /// security provider, without querying the database.
        /// </summary>
        internal virtual DataSourceSettings GetDataSourceSettings(IDbTransaction dbTransaction)
        {
            if (!SupportStoredDataSourceSettings)
            {
                return new DataSourceSettings { SecurityProviderName = DefaultSecurityProvider.ProviderName };
            }

            // Tries three queries in turn: the first reads the column named by CacheFieldName, the
            // second reads no cache column, and the third reads CacheStatus. Each is sent by a
            // separate GetData call. The LicenseDetails column is added only when licenses are
            // supported.
            DataTable dt;
            try
            {
                dt = GetData($@"SELECT Top(1) DataBlock, {CacheFieldName}{(Security.IsLicensesSupported ? ", LicenseDetails" : string.Empty)} FROM {SQLTablePrefix}DataBlob WHERE CacheName='DataSourceSettings';", null, dbTransaction);
                return ProcessDataSourceSettings(dt);
            }
            catch (Exception ex)
            {
                // A user cancellation is rethrown so it is not mistaken for a schema mismatch. Any
                // other error is swallowed and the next query is tried.
                if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                {
                    throw;
                }
            }

            try
            {
                dt = GetData($@"SELECT Top(1) DataBlock{(Security.IsLicensesSupported ? ", LicenseDetails" : string.Empty)} FROM {SQLTablePrefix}DataBlob WHERE CacheName='DataSourceSettings';", null, dbTransaction);
                return ProcessDataSourceSettings(dt);
            }
            catch (Exception ex)
            {
                if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                {
                    throw;
                }
            }

            // The last attempt is not wrapped in a try block, so its exception reaches the caller.
            dt = GetData($@"SELECT Top(1) DataBlock, CacheStatus{(Security.IsLicensesSupported ? ", LicenseDetails" : string.Empty)} FROM {SQLTablePrefix}DataBlob WHERE CacheName='DataSourceSettings';", null, dbTransaction);
            return ProcessDataSourceSettings(dt);
        }

        /// <summary>
        /// The default returns the schema unchanged, and the license and time-span arguments are
        /// ignored. Derived types can reshape it.
        /// </summary>
        internal virtual string FormatSchemaXml(string schemaXml, string license = null, int? timeSpan = null)
        {
            return schemaXml;
        }

        /// <summary>
        /// The default is the format string "{0} ", which passes the value through with a trailing
        /// space whatever the offset.
        /// </summary>
        internal virtual string FormatImport(int timeZoneOffset = 1)
        {
            return "{0} ";
        }


        internal virtual string FormatExport(int timeZoneOffset = 1)
        {
            return "{0} ";
        }

        /// <summary>
        /// A null or empty parameter array leaves the command unchanged.
        /// </summary>
        protected static void AddParameters(IDbCommand dbCommand, IDbDataParameter[] dbParameters)
        {
            if (ArrayUtils.IsNullOrEmpty(dbParameters))
            {
                return;
            }

            foreach (var dbParameter in dbParameters)
            {
                dbCommand.Parameters.Add(dbParameter);
            }
        }

        /// <summary>
        /// Returns null unless SQL profiling is enabled. Otherwise it appends ";name=value" for
        /// each parameter. For a parameter named ID with value 5, the text ends with ";ID=5".
        /// </summary>
        protected static string FormatLogSQL(IDbCommand command)
        {
            if (!BusinessManager.OptionService.IsProfilerLevel(ProfilerLevel.SQL))
            {
                return null;
            }

            string query = "DEBUG SQL : " + command.CommandText;

            return command.Parameters.Cast<IDataParameter>().Aggregate(query, (current, item) => current + ";" + item.ParameterName + "=" + item.Value);
        }

        protected static string FormatLogSQL(string sql)
        {
            return "DEBUG SQL : " + sql;
        }

        /// <summary>
        /// Turns a NULL column, or a null reader, into Guid.Empty instead of a nullable value.
        /// </summary>
        protected static Guid ReadGuid(IDataReader dataReader, int columnIndex)
        {
            Guid? guid = ReadNullGuid(dataReader, columnIndex);

            if (guid.HasValue)
            {
                return guid.Value;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// A null reader or a DBNull column both give 0, so callers cannot tell them apart from a
        /// stored 0.
        /// </summary>
        protected static int ReadInt(IDataReader dataReader, int columnIndex)
        {
            if (dataReader == null)
            {
                return 0;
            }
            if (dataReader.IsDBNull(columnIndex))
            {
                return 0;
            }
            return dataReader.GetInt32(columnIndex);
        }

        /// <summary>
        /// Works for columns the provider returns as Guid and for columns returned as text. Text
        /// that is not a GUID makes the Guid constructor throw FormatException.
        /// </summary>
        protected static Guid? ReadNullGuid(IDataReader dataReader, int columnIndex)
        {
            if (dataReader == null)
            {
                return null;
            }
            if (dataReader.IsDBNull(columnIndex))
            {
                return null;
            }
            object val = dataReader.GetValue(columnIndex);
            if (val is Guid)
            {
                return (Guid) val;
            }
            return new Guid(val.ToString());
        }

        protected static string ReadNullString(IDataReader dataReader, int columnIndex)
        {
            if (dataReader == null)
            {
                return null;
            }
            if (dataReader.IsDBNull(columnIndex))
            {
                return null;
            }
            return dataReader.GetString(columnIndex);
        }

        /// <summary>
        /// A null string is replaced with DBNull.Value so the parameter carries a database NULL.
        /// </summary>
        protected static object ToDBString(string value)
        {
            return value ?? (object) DBNull.Value;
        }

        /// <summary>
        /// Does nothing when the command is null. Otherwise it creates the parameter through the
        /// command, so it has the provider's own parameter type.
        /// </summary>
        protected void AddParameter(IDbCommand dbCommand, string name, object value)
        {
            if (dbCommand == null)
            {
                return;
            }

            var dbParameter = dbCommand.CreateParameter();
            dbParameter.ParameterName = name;
            dbParameter.Value = value;
            dbCommand.Parameters.Add(dbParameter);
        }

        /// <summary>
        /// A silent upgrade shows no success message.
        /// </summary>
        public virtual void AfterUpgrade(bool silent)
        {
            if (silent)
            {
                return;
            }

            UIService.ShowMessage(MsgResources.DatabaseUpgradeSuccessful);
        }

        /// <summary>
        /// Empty hooks that derived types can override to run work before an upgrade or before each
        /// upgrade action.
        /// </summary>
        protected virtual void BeforeExecuteUpgrade(DatabaseUpgradeAction action)
        { }

        public virtual void BeforeUpgrade(bool silent)
        {
        }

        protected virtual bool ConnectionExists(Guid connectionID, IDbTransaction transaction)
        {
            IDbDataParameter[] parameters =
            {
                CreateParameter("ID", GetGuidValue(connectionID))
            };

            // The row counts as existing when the scalar result is greater than zero.
            return ExecuteScalar($"SELECT * FROM {SQLTablePrefix}Connection WHERE ID=@ID", transaction, parameters) > 0;
        }

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new DatabaseSecuritySubDataSource();
        }

        /// <summary>
        /// When version history is supported, a history row marked IsDeleted=1 is copied from the
        /// live row first. That copy has no Data column, and it must come before the DELETE,
        /// because it selects from the row being removed.
        /// </summary>
        protected virtual void DeleteConnection(Connection connection, IDbTransaction dbTransaction)
        {
            if (Log.IsVersionHistorySupported)
            {
                string versionQuery = $@"INSERT INTO {SQLTablePrefix}ConnectionHistory (VHTechnology, IsDeleted, UpdateTime, WindowsUser, DataSourceUser, ID)
                                SELECT t.Technology, 1 as IsDeleted , @DateTime , @WinUser , @NAME, t.ID FROM {SQLTablePrefix}Connection t WHERE ID = @ID;";
                List<IDbDataParameter> versionParameters = new List<IDbDataParameter>();
                versionParameters.Add(CreateParameter("DateTime", DateTime.UtcNow));
                versionParameters.Add(CreateParameter("WinUser", ToDBString(SecurityManager.CurrentWindowsUserName)));
                versionParameters.Add(CreateParameter("NAME", ToDBString(SecurityManager.CurrentLoggedUserName)));
                versionParameters.Add(CreateParameter("ID", GetGuidValue(connection.ID)));
                int qr = ExecuteNonQuery(versionQuery, dbTransaction, versionParameters.ToArray());
            }

            IDbDataParameter[] parameters =
            {
                CreateParameter("ID", GetGuidValue(connection.ID))
            };

            ExecuteNonQuery($@"DELETE FROM {SQLTablePrefix}Connection WHERE ID=@ID;", dbTransaction, parameters);
        }

        // The version that the update replaces goes to the history of the entry.
        protected virtual void SaveConnectionHistory(Connection connection, IDbTransaction dbTransaction)
        {
            // A new HistoryID is generated for every snapshot, so repeated updates of one
            // connection add separate history rows.
            string versionQuery = $@"INSERT INTO {SQLTablePrefix}ConnectionHistory (HistoryID, VHTechnology, IsDeleted, UpdateTime, WindowsUser, DataSourceUser, ID, Data)
                            SELECT @HistoryID, t.Technology, 0 as IsDeleted , @DateTime , @WinUser , @NAME, t.ID, t.Data FROM {SQLTablePrefix}Connection t WHERE ID = @ID;";
            List<IDbDataParameter> versionParameters = new List<IDbDataParameter>();
            versionParameters.Add(CreateParameter("HistoryID", Guid.NewGuid()));
            versionParameters.Add(CreateParameter("DateTime", DateTime.UtcNow));
            versionParameters.Add(CreateParameter("WinUser", ToDBString(SecurityManager.CurrentWindowsUserName)));
            versionParameters.Add(CreateParameter("NAME", ToDBString(SecurityManager.CurrentLoggedUserName)));
            versionParameters.Add(CreateParameter("ID", GetGuidValue(connection.ID)));
            ExecuteNonQuery(versionQuery, dbTransaction, versionParameters.ToArray());
        }

        /// <summary>
        /// Looks for another top-level group, meaning a group-type row with no GroupID, and
        /// excludes the root itself by ID. When repositories are supported, the match is also
        /// limited by comparing repository columns through the null-coalescing function. If none is
        /// found it returns. If one is found while inserting, it throws RootException. If one is
        /// found while updating, every other matching root is deleted.
        /// </summary>
        protected virtual void DetectDuplicateRoots(Connection root, IDbTransaction dbTransaction, string repositoryId, bool update)
        {
            if (root == null)
            {
                return;
            }
            if (dbTransaction == null)
            {
                return;
            }

            string queryString = @"SELECT ID FROM {0}Connection WHERE ID!=@ID {1} AND GroupID IS NULL AND Technology=@Technology";
            bool repository = Security != null && Security.IsRepositorySupported;
            string repoSyntax = repository ? string.Format(@" AND {0}(DefaultDefinitionID,@DefaultRepositoryID) = {0}(RepositoryDefinitionID,@RepositoryID)", SQLIsNullSyntax) : string.Empty;

            queryString = string.Format(queryString, SQLTablePrefix, repoSyntax);

            List<IDbDataParameter> parameters = new List<IDbDataParameter>();

            parameters.Add(CreateParameter("ID", GetGuidValue(root.ID)));
            parameters.Add(CreateParameter("Technology", (int)ConnectionType.Group));
            if (repository)
            {
                parameters.Add(CreateParameter("DefaultRepositoryID", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID)));
                parameters.Add(CreateParameter("RepositoryID", GetGuidValue(repositoryId, ConnectionDefinitionManager.DefaultRepositoryID)));
            }
            // A missing row can come back as null or as DBNull, depending on the provider, so both
            // are treated as no duplicate.
            var otherRootID = ExecuteScalar<object>(queryString, dbTransaction, parameters.ToArray());
            if (otherRootID == null || otherRootID == DBNull.Value)
            {
                return;
            }

            if (!update)
            {
                throw new RootException("There is already another root with the same name, please rename your root.");
            }

            // The DELETE uses the same filter and parameters as the SELECT above, so it removes
            // exactly the roots that were detected.
            queryString = @"DELETE FROM {0}Connection WHERE ID!=@ID {1} AND GroupID IS NULL AND Technology=@Technology";
            repoSyntax = repository ? string.Format(@" AND {0}(DefaultDefinitionID,@DefaultRepositoryID) = {0}(RepositoryDefinitionID,@RepositoryID)", SQLIsNullSyntax) : string.Empty;

            queryString = string.Format(queryString, SQLTablePrefix, repoSyntax);

            parameters = new List<IDbDataParameter>();

            parameters.Add(CreateParameter("ID", GetGuidValue(root.ID)));
            parameters.Add(CreateParameter("Technology", (int)ConnectionType.Group));
            if (repository)
            {
                parameters.Add(CreateParameter("DefaultRepositoryID", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID)));
                parameters.Add(CreateParameter("RepositoryID", GetGuidValue(repositoryId, ConnectionDefinitionManager.DefaultRepositoryID)));
            }
            ExecuteNonQuery(queryString, dbTransaction, parameters.ToArray());
        }

        /// <summary>
        /// Reads the column named by CacheFieldName from the settings row. The cast to a parameter
        /// array selects the overload with no parameters and no transaction.
        /// </summary>
        protected virtual string GetConnectionCacheID()
        {
            return this.ExecuteScalar<string>(string.Format(@"SELECT {1} Cache FROM {0}DataBlob WHERE CacheName='DataSourceSettings'", SQLTablePrefix, CacheFieldName), (IDbDataParameter[])null);
        }
    }
}
