/*
 * Loads and queries data from a database-backed connection data source, and saves connections back
 * to it. Most methods take the same path: create a connection, open it, build a command, add
 * parameters, call PrepareDbCommand, then read the result through a data adapter or a reader.
 * GetConnections also sets the shared Repository and ConnectionCacheVersion state, and other
 * methods read RepositoryID and CommandTimeout. Decryption of connection data happens only after
 * the database connection has been disposed. ReSaveConnections runs its writes inside one
 * transaction and uses Rollback to undo them on failure.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security;
using SecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        public override Connection[] GetConnections()
        {
            // The whole load runs inside a profiling scope, and the SQL of the info command gets
            // its own nested scope at verbose level.
            using (DebugStopwatchManager.Create(Messages.GetConnectionsMethodName + " Start", true, ProfilerLevel.Normal))
            {
                int currentCommandTimeout;
                List<Connection> connections;
                byte[] version;
                List<DatabaseConnectionInformation> foundConnections;
                RepositoryEntity repository;

                using (IDbConnection dbConnection = CreateDbConnection())
                {
                    // A null connection means this source cannot produce one, so the result is an
                    // empty array instead of an exception.
                    if (dbConnection == null)
                    {
                        return new Connection[0];
                    }

                    OpenConnection(dbConnection);

                    using (IDbCommand dbCommand = GetConnectionInfoCommand(dbConnection))
                    using (DebugStopwatchManager.Create(FormatLogSQL(dbCommand), true, ProfilerLevel.Verbose))
                    {
                        // One reader pass fills all of these through out parameters: the
                        // connection list, the cache version bytes, the timeout the reader saw,
                        // and the repository row.
                        foundConnections = GetConnectioInfoFromDBReader(dbCommand, out connections, out version, out currentCommandTimeout, out repository);
                    }
                }

                // Repository and ConnectionCacheVersion are assigned only after the database
                // connection is closed, and the null check on Repository below depends on this
                // assignment.
                Repository = repository;
                ConnectionCacheVersion = version;

                // Decryption runs on the raw rows after the connection has been released, so no
                // database connection stays open during the work.
                DecryptAndDeserializeConnectionInfo(foundConnections, connections);

                CorrectCommandTimeOut(currentCommandTimeout, connections);

                // The raw info rows are disposed only after decryption and the timeout correction
                // have used them.
                foundConnections.ForEach(f => f.Dispose());
                
                // A null Repository with repository support means the current vault could not be
                // resolved. The code either reports that the user has no repositories or switches
                // to the first one by name, and in both cases it throws
                // UserCancelConnectionException. HandleCancelError recognizes that exception.
                if (Repository == null)
                {
                    if (Security.IsRepositorySupported)
                    {
                        RepositoryManager.Refresh(true);
                        var repositoryFromDB = RepositoryManager.Repositories;
                        if (ArrayUtils.IsNullOrEmpty(repositoryFromDB))
                        {
                            var otherVaultName = Messages.MyPersonalVault;
                            var message = string.Format(MsgResources.UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator, SecurityManager.CurrentLoggedUserName, otherVaultName);
                            UIService.ShowErrorMessage(message);
                        }
                        else
                        {
                            // Repositories are sorted by Name, so with "Beta" and "Alpha" the code
                            // selects "Alpha".
                            var firstRepository = repositoryFromDB.OrderBy(a => a.Name).First();
                            SelectRepository(firstRepository);
                        }

                        //prevent opening this vault
                        throw new UserCancelConnectionException();
                    }
                }

                //we need a copy to avoid deleted item
                return connections != null ? connections.ToArray() : new Connection[0];
            }
        }

        public override Daldevel.RemoteDesktopManager.Business.Connection[] GetConnectionsWithMultiVaultFilter(Guid[] vaultIDs, MultiVaultSearchItemParameters searchParameters)
        {
            // Sources without multi-vault search return an empty array instead of querying.
            if (!SupportMultiVaultSearch)
            {
                return new Business.Connection[0];
            }

            List<Connection> connections = new List<Business.Connection>();
            connections.AddRange(InternalGetConnectionsWithMultiVaultFilter(vaultIDs, searchParameters));

            // Private vault results are added after the vault-filtered ones, and only when
            // IncludePrivateVault is set.
            if (searchParameters.IncludePrivateVault)
            {
                connections.AddRange(InternalGetPrivateVaultConnectionsWithMultiVaultFilter(searchParameters));
            }

            return connections.ToArray();
        }

        public override ConnectionType[] GetConnectionTypes(Guid[] vaultIDs)
        {
            if (!SupportMultiVaultSearch)
            {
                return new ConnectionType[0];
            }

            // Vault IDs are joined with OR. With IDs a and b the clause becomes " WHERE
            // [Connection].[VaultID] = 'a' OR [Connection].[VaultID] = 'b'".
            string vaults = string.Empty;
            if (vaultIDs != null && vaultIDs.Any())
            {
                foreach (var vaultID in vaultIDs)
                {
                    if (string.IsNullOrWhiteSpace(vaults))
                    {
                        vaults = $" WHERE [Connection].[VaultID] = '{vaultID}'";
                    }
                    else
                    {
                        vaults = $"{vaults} OR [Connection].[VaultID] = '{vaultID}'";
                    }
                }
            }

            // A null or empty ID array leaves the clause blank, so the method returns nothing
            // instead of listing types from every vault.
            if (string.IsNullOrWhiteSpace(vaults))
            {
                return new ConnectionType[0];
            }

            var tableData = GetData(
                $"SELECT DISTINCT [Connection].[ConnectionTypeID] FROM {SQLTablePrefix}Connection [Connection] {vaults}");
            List<ConnectionType> connectionTypes = new List<Business.ConnectionType>();
            foreach (DataRow tableDataRow in tableData.Rows)
            {
                // A missing type ID reads as 0 and is cast to ConnectionType like any other value.
                ConnectionType connectionType =
                    (ConnectionType)DataRowHelper.GetIntField(tableDataRow, "ConnectionTypeID", 0);
                connectionTypes.Add(connectionType);
            }

            return connectionTypes.ToArray();
        }

        /// <summary>
        /// This overload opens its own connection and disposes it when done. Like every GetData
        /// overload, it returns only the first table of the filled DataSet.
        /// </summary>
        public DataTable GetData(string sql, IDbDataParameter[] parameters = null)
        {
            using (DebugStopwatchManager.Create(FormatLogSQL(sql), true, ProfilerLevel.Verbose))
            using (IDbConnection dbConnection = CreateDbConnection())
            {
                OpenConnection(dbConnection);

                using (IDbCommand dbCommand = CreateDbCommand(sql, dbConnection))
                {
                    // Parameters are added before PrepareDbCommand, because that step walks
                    // dbCommand.Parameters.
                    AddParameters(dbCommand, parameters);
                    PrepareDbCommand(dbCommand);
                    var result = new DataSet();
                    CreateDbDataAdapter(dbCommand).Fill(result);
                    return result.Tables[0];
                }
            }
        }

        /// <summary>
        /// The connection is built from the given connection string instead of this source's
        /// settings, and OpenConnection is not called here.
        /// </summary>
        public DataTable GetData(string sql, IDbDataParameter[] parameters, string connectionString)
        {
            using (DebugStopwatchManager.Create(FormatLogSQL(sql), true, ProfilerLevel.Verbose))
            using (IDbConnection dbConnection = CreateDbConnection(connectionString))
            {       
                using (IDbCommand dbCommand = CreateDbCommand(sql, dbConnection))
                {
                    AddParameters(dbCommand, parameters);
                    PrepareDbCommand(dbCommand);
                    var result = new DataSet();
                    CreateDbDataAdapter(dbCommand).Fill(result);
                    return result.Tables[0];
                }
            }
        }

        /// <summary>
        /// The caller owns dbConnection: it is not opened or disposed here. A null connection gives
        /// a null table.
        /// </summary>
        public DataTable GetData(string sql, IDbDataParameter[] parameters, IDbConnection dbConnection)
        {
            if (dbConnection == null)
            {
                return null;
            }

            using (DebugStopwatchManager.Create(FormatLogSQL(sql), true, ProfilerLevel.Verbose))
            using (IDbCommand dbCommand = CreateDbCommand(sql, dbConnection))
            {
                AddParameters(dbCommand, parameters);
                PrepareDbCommand(dbCommand);
                var result = new DataSet();
                CreateDbDataAdapter(dbCommand).Fill(result);
                return result.Tables[0];
            }
        }

        /// <summary>
        /// Without a transaction the call falls back to the first overload, which opens a separate
        /// connection. With one, the command runs on the transaction's connection and joins the
        /// transaction.
        /// </summary>
        public DataTable GetData(string sql, IDbDataParameter[] parameters, IDbTransaction dbTransaction)
        {
            if (dbTransaction == null)
            {
                return GetData(sql, parameters);
            }

            using (DebugStopwatchManager.Create(FormatLogSQL(sql), true, ProfilerLevel.Verbose))
            using (IDbCommand dbCommand = CreateDbCommand(sql, dbTransaction.Connection))
            {
                dbCommand.Transaction = dbTransaction;

                AddParameters(dbCommand, parameters);
                PrepareDbCommand(dbCommand);
                var result = new DataSet();
                CreateDbDataAdapter(dbCommand).Fill(result);
                return result.Tables[0];
            }
        }

        public override DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
        {
            // Rows are returned newest first because they are ordered by descending Id.
            var sql = string.Format(
                "SELECT [ID], [ModifiedDate], [ModifiedUserName], [ModifiedLoggedUserName], [Data], [EventProcessed] FROM {0}DataSourceSettingHistory ORDER BY Id DESC"
                , SQLTablePrefix);

            var dt = GetData(sql);
            dt.TableName = "DataSourceSettingHistory";

            var result = new List<DataSourceSettingHistoryEntity>();

            foreach (DataRow row in dt.Rows)
            {
                // These direct casts expect non-null ID, ModifiedDate and EventProcessed values in
                // every row.
                result.Add(new DataSourceSettingHistoryEntity()
                {
                    ID = (int)row["ID"],
                    ModifiedDate = (DateTime)row["ModifiedDate"],
                    ModifiedUserName = row["ModifiedUserName"].ToString(),
                    ModifiedLoggedUserName = row["ModifiedLoggedUserName"].ToString(),
                    Data = row["Data"].ToString(),
                    EventProcessed = (bool)row["EventProcessed"]
                });
            }

            return result.ToArray();
        }

        public override string GetDataSourceSettingHistoryData(int historyId)
        {
            string sql = 
                string.Format("SELECT [Data] FROM {0}DataSourceSettingHistory WHERE [ID] = @ID", SQLTablePrefix);

            IDbDataParameter[] parameters = {
                    this.CreateParameter("ID", historyId)
                };

            var table = GetData(sql, parameters);
            // Zero rows, or more than one, both give an empty string instead of an error.
            if (table.Rows.Count != 1)
               return string.Empty;

            return table.Rows[0][0].ToString();
        }

        public override DataSourceSettings GetDataSourceSettings()
        {
            return InternalGetDataSourceSettings(null);
        }

        /// <summary>
        /// Only the first column is read. Null and empty strings are skipped, so three rows "a",
        /// NULL and "" give ["a"].
        /// </summary>
        public string[] GetDataStrings(string sql, IDbDataParameter[] parameters)
        {
            using (DebugStopwatchManager.Create(FormatLogSQL(sql), true, ProfilerLevel.Verbose))
            using (IDbConnection conn = CreateDbConnection())
            {
                OpenConnection(conn);

                using (IDbCommand dbCommand = CreateDbCommand(sql, conn))
                {
                    AddParameters(dbCommand, parameters);
                    PrepareDbCommand(dbCommand);

                    var values = new List<string>();
                    using (var reader = dbCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (!reader.IsDBNull(0))
                            {
                                string value = reader.GetString(0);
                                if (!string.IsNullOrEmpty(value))
                                {
                                    values.Add(value);
                                }
                            }
                        }

                    }

                    return values.ToArray();
                }
            }
        }

        public override DataTable GetDiagnosticDataRAW()
        {
            // Without repository support, VaultID is read for every connection. Otherwise the
            // query is limited to the current repository, rows matching SQLIsNullSyntax, and the
            // default private vault.
            if (Security == null || !Security.IsRepositorySupported)
            {
                return GetData(string.Format("SELECT [VaultID] FROM {0}Connection", SQLTablePrefix));
            }
            else
            {
                // A blank RepositoryID falls back to the default repository ID, so both parameters
                // then hold the same value.
                var repositoryID = string.IsNullOrWhiteSpace(RepositoryID) ? ConnectionDefinitionManager.DefaultRepositoryID.ToString() : RepositoryID;
                var myVaultParam = this.CreateParameter("repositoryID", repositoryID);
                var privateVaultParam = this.CreateParameter("privateVault", ConnectionDefinitionManager.DefaultRepositoryID.ToString());
                IDbDataParameter[] parameters = {
                    myVaultParam,
                    privateVaultParam
                };

                return GetData(string.Format("SELECT [VaultID] FROM {0}Connection WHERE [VaultID] = @repositoryID OR {1} OR [VaultID] = @privateVault", SQLTablePrefix, SQLIsNullSyntax), parameters);
            }
        }

        /// <summary>
        /// Turns an ID into something usable as a parameter value. A Guid is returned as is and a
        /// parseable string becomes a Guid. Null, blank, unparseable strings and any non-string
        /// object (for example an int, whose `as string` gives null) give defaultValue, or
        /// DBNull.Value if no default is given.
        /// </summary>
        public virtual object GetGuidValue(object id, object defaultValue = null)
        {
            if (id == null)
                return defaultValue ?? DBNull.Value;

            if (id is Guid)
                return id;

            var s = id as string;
            if (string.IsNullOrWhiteSpace(s))
                return defaultValue ?? DBNull.Value;

            Guid guid;
            if (Guid.TryParse(s, out guid))
                return guid;

            return defaultValue ?? DBNull.Value;
        }

        /// <summary>
        /// Returns null by default; derived sources may override it to supply their schema.
        /// </summary>
        public virtual string GetSchemaXml()
        {
            return null;
        }

        public override Connection[] GetSecureConnectionGroups()
        {
            // Rows come back in ConnectionIndex order, but only the ID, the encrypted data and the
            // security group are read.
            string sql = string.Format("SELECT [ConnectionID], [ConnectionIndex], [EncryptedDataInfo], [SecurityGroupID] FROM {0}ConnectionCachedInfo ORDER BY [ConnectionIndex]",
                SQLTablePrefix);

            var foundConnections = new List<DatabaseConnectionInformation>();

            using (IDbConnection dbConnection = CreateDbConnection())
            {
                if (dbConnection == null)
                {
                    return new Connection[0];
                }

                OpenConnection(dbConnection);
                using (IDbCommand dbCommand = CreateDbCommand(sql, dbConnection))
                {
                    PrepareDbCommand(dbCommand);

                    using (IDataReader dr = dbCommand.ExecuteReader())
                    {
                        int connectionIDIndex = dr.GetOrdinal("ConnectionID");
                        int encryptedDataInfoIndex = dr.GetOrdinal("EncryptedDataInfo");
                        int securityGroupIndex = dr.GetOrdinal("SecurityGroupID");

                        while (dr.Read())
                        {
                            // A row that fails to read is logged at debug level and skipped, so
                            // one bad row does not stop the others from loading.
                            try
                            {
                                foundConnections.Add(new DatabaseConnectionInformation
                                {
                                    ConnectionID = ReadGuid(dr, connectionIDIndex),
                                    Value = dr.GetString(encryptedDataInfoIndex),
                                    SecurityGroup = ReadNullGuid(dr, securityGroupIndex)
                                });
                            }
                            catch (Exception ex)
                            {
                                LogManager.LogDebug(ex);
                            }
                        }
                    }
                }
            }

            // Decryption runs after the connection is disposed, on whatever rows were read
            // successfully.
            return DatabaseConnectionInformation.DecryptAndDeserializeData(this, foundConnections);
        }

        public override byte[][] GetServerVersions()
        {
            // {0} takes the table prefix and {1} takes an optional vault filter, which is empty
            // when repositories are not supported.
            string sql = "SELECT {0}ConnectionVersion.[MaxVersion] AS [ConnectionVersion], {0}ConnectionHistoryVersion.[MaxVersion] AS [ConnectionHistoryVersion] FROM {0}ConnectionVersion, {0}ConnectionHistoryVersion{1}";

            IDbDataParameter[] parameters = new IDbDataParameter[0];
            if (Security.IsRepositorySupported)
            {
                string repositoryFilter = string.Format(" WHERE ([VaultID] = @repositoryID OR {0})", SQLIsNullSyntax);

                // A blank or unparseable RepositoryID falls back to the default repository ID
                // through GetGuidValue.
                parameters = new IDbDataParameter[]{
                CreateParameter("privateVault", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID)),
                CreateParameter("repositoryID", GetGuidValue(RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID))
            };
                sql = string.Format(sql, SQLTablePrefix, repositoryFilter);
            }
            else
            {
                sql = string.Format(sql, SQLTablePrefix, string.Empty);
            }

            var dt = GetData(sql, parameters);
            // Anything other than exactly two columns, or an empty result, gives null instead of a
            // partial array.
            if (dt.Columns.Count != 2)
                return null;

            if (dt.Rows.Count <= 0)
                return null;

            var row = dt.Rows[0];

            // Index 0 holds the connection version and index 1 holds the connection history
            // version.
            List<byte[]> result = new List<byte[]>();
            result.Add(ConvertVersionToBytes(row[0]));
            result.Add(ConvertVersionToBytes(row[1]));

            return result.ToArray();
        }

        public override string GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
            // While offline, no query is made and the result is null.
            if (OfflineManager.IsOffline)
                return null;

            using (IDbConnection con = CreateDbConnection())
            {
                OpenConnection(con);
                string sql = "SELECT [Data] FROM {0}UserRoamingSettings WHERE [UserInfoID] = @UserInfoID AND [SettingType] = @SettingType AND [CacheID] = @cacheId";
                List<IDbDataParameter> parameters = new List<IDbDataParameter>();

                // A blank cacheId is replaced with a new GUID, so the lookup can only match a row
                // stored under that new value.
                if (string.IsNullOrEmpty(cacheId))
                {
                    cacheId = Guid.NewGuid().ToString();
                }

                parameters.Add(CreateParameter("UserInfoID", GetGuidValue(SecurityManager.UserInfoID)));
                parameters.Add(CreateParameter("SettingType", (int)settingType));
                parameters.Add(CreateParameter("cacheId", cacheId));

                return this.ExecuteScalar<string>(string.Format(sql, SQLTablePrefix),
                    parameters.ToArray());
            }
        }

        public bool HandleCancelError(Exception ex)
        {
            // True when ex is, or per ErrorManager contains, the UserCancelConnectionException
            // that GetConnections throws when the repository is missing.
            return ErrorManager.IsException<UserCancelConnectionException>(ex);
        }

        public override bool HasSessionChanged()
        {
            // With caching, a session counts as changed when the database's max session version
            // differs from the one held locally. Without caching, the base class decides.
            if (CachingEnabled)
            {
                var newMaxSessionVersion = GetMaxSessionVersion();
                return !VersionEqual(newMaxSessionVersion);
            }

            return base.HasSessionChanged();
        }

        /// <summary>
        /// These pass-throughs let code that holds this data source log through LogManager. The
        /// debug overload discards the value LogManager returns.
        /// </summary>
        public void LogDebug(Exception ex)
        {
            var log = LogManager.LogDebug(ex);
        }

        public void LogDebug(string message)
        {
            LogManager.LogDebug(message);
        }

        public void LogInfo(string message)
        {
            LogManager.LogInfo(message);
        }

        public void LogSilentError(string message)
        {
            LogManager.LogSilentError(message);
        }

        public void LogSilentError(Exception ex)
        {
            LogManager.LogSilentError(ex);
        }

        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            // The base check runs first, and a flag it has already set is never cleared here.
            base.OfflineCacheDirty(original);
            if (IsOfflineCacheDirty)
                return;

            var database = original as DatabaseConnectionDataSource;
            if (database == null)
                return;

            // The flag is set before the comparisons so that any early return leaves it set. For
            // example, a changed DBLoginPassword returns with the cache dirty. Only when the user
            // name, password and advanced parameters all match is it cleared again.
            IsOfflineCacheDirty = true;

            if (DiffersFromOriginal(database.DBLoginUserName, this.DBLoginUserName))
                return;
            if (DiffersFromOriginal(database.DBLoginPassword, this.DBLoginPassword))
                return;
            if (DiffersFromOriginal(database.AdvancedParameters, this.AdvancedParameters))
                return;

            IsOfflineCacheDirty = false;
        }

        public virtual void OpenConnection(IDbConnection dbConnection)
        {
            // A null connection is ignored, matching the null checks callers make after
            // CreateDbConnection.
            if (dbConnection != null)
            {
                dbConnection.Open();
            }
        }

        public virtual void PrepareDbCommand(IDbCommand dbCommand)
        {
            // The command text is passed through StringUtils.ReplaceFirst with "@" once per
            // parameter, in collection order. This is why PrepareDbCommand must run after
            // AddParameters.
            string s = dbCommand.CommandText;

            foreach (IDbDataParameter dbparam in dbCommand.Parameters)
            {
                s = StringUtils.ReplaceFirst(s, "@", dbparam.ParameterName);
            }

            dbCommand.CommandText = s;

            // The timeout is only raised, never lowered. With CommandTimeout 60 and a command
            // default of 30 it becomes 60. With 10 it stays at 30. A value of 0 or less leaves it
            // unchanged.
            if (CommandTimeout > 0)
            {
                if (CommandTimeout > dbCommand.CommandTimeout)
                {
                    dbCommand.CommandTimeout = CommandTimeout;
                }
            }
        }

        public override bool ReSaveConnections(Connection[] connections, DataSourceSettings dataSourceSettings)
        {
            using (IDbConnection conn = CreateDbConnection())
            {
                // A null connection gives false before any transaction is started.
                if (conn == null)
                    return false;

                OpenConnection(conn);
                using (IDbTransaction tr = conn.BeginTransaction())
                {
                    try
                    {
                        // Connections and settings are written in the same transaction, so a
                        // failure in either undoes both.
                        bool result = SaveConnections(connections, tr, SaveConnectionOptions.Default, null);

                        if (dataSourceSettings != null)
                        {
                            //keep backward compatibilty with old database that don't support all database types for data source setting.
                            if (SupportStoredDataSourceSettings)
                            {
                                SaveDataSourceSettings(dataSourceSettings, tr);
                            }
                        }
                        
                        // True is returned once the commit succeeds.
                        tr.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // On any exception the transaction is rolled back, the full exception text
                        // is shown to the user, and the method returns false.
                        Rollback(tr);

                        UIService.ShowErrorMessage(ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook that derived sources can override.
        /// </summary>
        public virtual void ResetConnectionHistorySQL()
        {
        }

        public override void ResetCredentialCache()
        {
            // Clears the cached credentials and cache ID, removes the session state stored under
            // this source's ID, and logs the source off.
            ConnectionPassword = StringUtils.EmptySecureString;
            ConnectionUserName = string.Empty;
            ConnectionDomain = string.Empty;
            ConnectionCacheID = string.Empty;
            DataSourceManager.RemoveSessionState(this.ID.ToString());
            DataSourceAuthenticationManager.Logoff(this);
        }

        public void Rollback(IDbTransaction dbTransaction)
        {
            // A null transaction is ignored and rollback exceptions are swallowed, so callers can
            // use this inside a catch block without replacing the original error.
            try
            {
                if (dbTransaction != null)
                {
                    dbTransaction.Rollback();
                }
            }
            catch
            {
            }
        }
    }
}
