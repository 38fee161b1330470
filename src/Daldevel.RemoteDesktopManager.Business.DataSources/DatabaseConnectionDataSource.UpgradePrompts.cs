/*
 * Supplies the database-side helpers of a connection data source and the user prompts it answers
 * as an upgrade host. A second result set of shared-template rows is read into lightweight
 * Connection stubs. Per-user connection overrides and roaming settings are written through SQL
 * text looked up by mapping name. Encrypted connection data is decrypted and deserialized on
 * demand, and cached security is compared against the offline engine's state through the shared
 * ConnectionCacheID, ConnectionCacheVersion and OfflineEngine members. Default factories build
 * OleDb connections, adapters and parameters, and derived data sources can override them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System.Windows.Forms;
using Daldevel.DatabaseUpgrade;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        /// <summary>
        /// Does nothing when the reader or list is null or caching is off; otherwise advances past
        /// the current result set and adds one stub per row, each flagged
        /// IntelligentCacheAction.New so the cache treats it as fresh.
        /// </summary>
        void UpdateSharedTemplateInformation(IDataReader reader, List<Connection> list)
        {
            if (reader == null)
                return;
            if (list == null)
                return;
            if (!CachingEnabled)
                return;

            if (reader.NextResult())
            {
                // for sharedtemplate query
                int securityGroupID = reader.GetOrdinal("SecurityGroupID");
                int idOrdinal = reader.GetOrdinal("ID");
                int typeOrdinal = reader.GetOrdinal("ConnectionTypeID");
                int groupOrdinal = reader.GetOrdinal("CalculatedGroupName");
                // The folder column is optional: a negative ordinal skips the folder test, leaving
                // SharedTemplate at its default.
                int connectionFolderIDOrdinal = reader.TryGetOrdinal("ConnectionFolderID");

                while (reader.Read())
                {
                    var SecurityGroup = ReadNullGuid(reader, securityGroupID);
                    var current = new Connection
                    {
                        ID = ReadGuid(reader, idOrdinal),
                        IntelligentCacheAction = IntelligentCacheAction.New,
                        ConnectionType = (ConnectionType)ReadInt(reader, typeOrdinal),
                        Group = ReadNullString(reader, groupOrdinal),
                    };
                    // A null SecurityGroup column leaves the property at its default instead of
                    // assigning an empty value.
                    if (SecurityGroup.HasValue)
                    {
                        current.SecurityGroup = SecurityGroup.Value;
                    }
                    if (connectionFolderIDOrdinal >= 0)
                    {
                        var guid = ReadNullGuid(reader, connectionFolderIDOrdinal);
                        if (guid != null)
                        {
                            // Only rows whose folder is the global repository become shared
                            // templates; any other folder, or a null one, keeps the flag unset.
                            if (guid.Value == RepositoryManager.GlobalRepositoryID)
                                current.SharedTemplate = true;
                        }
                    }

                    list.Add(current);
                }
            }
        }

        /// <summary>
        /// Runs the UpdateConnectionOverride statement in its own transaction; on any failure it
        /// rolls back, logs the error and shows a message instead of rethrowing, so callers get no
        /// failure signal.
        /// </summary>
        void UpdateConnectionOverrides(string user)
        {
            using (IDbConnection db = this.CreateDbConnection(default(int?)))
            {
                OpenConnection(db);
                IDbTransaction tran = db.BeginTransaction();
                try
                {

                    string query = SQLMappingManager.Instance.GetMapping("UpdateConnectionOverride");
                    // The mapped SQL carries a format placeholder that receives the table prefix,
                    // so braces in the mapping must stay balanced.
                    query = string.Format(query, SQLTablePrefix);

                    string userId = user;
                    // The MachineName value is a 32-bit hash of the user string, so the same user
                    // always maps to the same value; an empty user gives null here and DBNull at
                    // both parameters.
                    string machineID = !string.IsNullOrEmpty(userId) ? StringUtils.GetHashCode32(userId).ToString() : null;
                    List<IDbDataParameter> parameters = new List<IDbDataParameter>();

                    parameters.Add(CreateParameter("UserName", !string.IsNullOrEmpty(userId) ? (object)userId : DBNull.Value));
                    parameters.Add(CreateParameter("MachineName", !string.IsNullOrEmpty(machineID) ? (object)machineID : DBNull.Value));

                    parameters.Add(CreateParameter("UserInfoID", GetGuidValue(SecurityManager.UserInfoID, null)));

                    int result = ExecuteNonQuery(query, tran, parameters.ToArray(), -1);

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    Rollback(tran);
                    LogManager.LogError(ex);
                    UIService.ShowValidationMessage(MsgResources.UnableToSaveConnectionOverridesCrLfCrLf + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns whether usable connection data exists. When DebugHiddenConnections is off, data
        /// is decrypted and deserialized on every call; when it is on, an already-loaded Connection
        /// is kept untouched.
        /// </summary>
        private bool EnsureConnectionLoaded(DatabaseConnectionInformation information)
        {
            if (!DebugHiddenConnections || information.Connection == null)
            {
                // Decided before decryption because the later steps change Connection; logging
                // happens only for a first load at the DataSourceLoad debug level.
                bool logDebug = information.Connection == null && OptionManager.Options.IsDebugLevel(DebugLevel.DataSourceLoad);
                information.DecryptData(this, true);
                if (logDebug)
                {
                    LogManager.LogDebug(string.Format("Connection data decrypted: {0}", string.IsNullOrEmpty(information.Data) ? "null" : "not null"), DebugLevel.DataSourceLoad, false);
                }

                // Empty decrypted data stops here so deserialization never runs on nothing.
                if (string.IsNullOrEmpty(information.Data))
                {
                    return false;
                }

                information.DeserializeData(false);
                if (logDebug)
                {
                    LogManager.LogDebug(string.Format("Connection data deserialized: {0}", information.Connection == null ? "null" : "not null"), DebugLevel.DataSourceLoad, false);
                }

                if (information.Connection == null)
                {
                    return false;
                }
            }

            return true;
        }

        public void ShowUpgradeError(Exception ex, DatabaseUpgradeAction action)
        {
            UIService.ShowValidationMessage(MsgResources.ADatabaseUpgradeIsRequiredConnectTo + ex.Message);
        }


        public bool IsControlKeyPressed
        {
            get
            {
                return UIService.ControlPressed;
            }
        }


        /// <summary>
        /// Returns null rather than throwing for a null or empty string, so callers must check the
        /// result before opening it.
        /// </summary>
        public virtual IDbConnection CreateDbConnection(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return null;
            }

            return new System.Data.OleDb.OleDbConnection(connectionString);
        }

        public bool DatabaseBreakingChangeScriptsPrompt()
        {
            return UIService.ShowConfirmationMessage(MsgResources.RunDatabaseBreakingChangeScripts, false, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Copies both IDs into locals before queuing, so the deferred save uses the repository and
        /// data source current at call time, not whatever DataSourceManager holds when the thread
        /// runs.
        /// </summary>
        private void SaveUserConfigurationInformationList(RepositoryEntity repository)
        {
            Guid repositoryID = repository.ID;
            Guid dataSourceID = DataSourceManager.DataSource.ID;
            ThreadManager.Push(() => AddEditUserConfigurationInformation(repositoryID, dataSourceID), 100);
        }

        /// <summary>
        /// Inserts or updates one roaming setting; objectGuid is stored as the RepositoryID and the
        /// setting type as its integer value.
        /// </summary>
        private void SaveRoamingSetting(UserRoamingSettingType type, string datasourceName, string value, Guid objectGuid)
        {
            using (IDbConnection db = this.CreateDbConnection(default(int?)))
            {
                OpenConnection(db);

                List<IDbDataParameter> parameters = new List<IDbDataParameter>();

                parameters.Add(CreateParameter("SettingValue", value));
                parameters.Add(CreateParameter("DataSourceName", datasourceName));

                parameters.Add(CreateParameter("WindowsUserName", SecurityManager.CurrentWindowsUserName));
                parameters.Add(CreateParameter("LoggedUserName", SecurityManager.CurrentLoggedUserName));
                parameters.Add(CreateParameter("RepositoryID", GetGuidValue(objectGuid, null)));
                parameters.Add(CreateParameter("SettingType", (int)type));


                int result = ExecuteNonQuery(SQLMappingManager.Instance.GetMapping("AddEditUserConfigurationInformation"), parameters.ToArray());
            }
        }

        /// <summary>
        /// True means cached security can no longer be trusted. With no cache ID yet, the offline
        /// engine's ID and version are adopted unless the engine is missing, its ID is empty or it
        /// has expired.
        /// </summary>
        public override bool HasSecurityChanged()
        {
            if (string.IsNullOrEmpty(ConnectionCacheID))
            {
                if (OfflineEngine == null)
                {
                    return true;
                }

                if (OfflineEngine.CacheID == Guid.Empty)
                {
                    return true;
                }

                if (OfflineEngine.IsExpired)
                {
                    return true;
                }

                ConnectionCacheID = OfflineEngine.CacheID.ToString();
                ConnectionCacheVersion = OfflineEngine.Version;
            }

            if (string.IsNullOrEmpty(ConnectionCacheID))
            {
                return true;
            }

            string newHash = GetConnectionCacheID();
            // The comparison ignores case, so a stored "ABC" and a fresh "abc" count as unchanged.
            if (!StringUtils.AreCaseInsensitiveEquals(ConnectionCacheID, newHash))
            {
                return true;
            }

            if (OfflineEngine != null)
            {
                var info = OfflineEngine.SecurityInfoObject;
                if (info != null)
                {
                    // A different offline user invalidates the stored offline credentials, which
                    // are cleared before reporting a change.
                    if (!StringUtils.AreCaseInsensitiveEquals(ConnectionUserName, info.OfflineUser))
                    {
                        info.OfflineHash = null;
                        info.OfflineUser = null;
                        info.OfflineUserEntity = null;

                        OfflineEngine.SecurityInfoObject = info; // force modification so it is new the next time we try to offline

                        return true;
                    }
                }
            }

            return false;
        }

        public void HideWaitProgress()
        {
            UIService.HideWaitProgress();
        }


        public void ShowWaitProgress(bool silent)
        {
            // A silent start shows the initializing text; otherwise the upgrade text is shown.
            string message = silent ? MsgResources.InitializingDataSource : MsgResources.UpgradingDatabase;
            UIService.ShowWaitProgress(message, 500);
        }
        public bool UpgradeConfirmationPrompt()
        {
            // The prompt puts the question text first, then the data source name, current version
            // and target-version line, each as a labelled value on its own line.
            return UIService.ShowConfirmationMessage(string.Format("{0}\n\n{1}: {2}\n{3}: {4}\n{5}: {6}", MsgResources.ADatabaseUpgradeIsRequiredIfYouDontUpgradeTheDataSourceWillNotBeAvailableUpgradeNow,
                UIResources.lblDataSourceName, this.Name,
                UIResources.lblCurrentVersion, this.Upgrader.DatabaseVersion,
                UIResources.lblTargetVersion, this.Upgrader.UpgradeActionCount), false, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Wraps the given command as the SelectCommand of an OleDb adapter; providers that
        /// override CreateDbConnection are expected to override this too.
        /// </summary>
        protected virtual IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
        {
            System.Data.OleDb.OleDbDataAdapter adapter = new System.Data.OleDb.OleDbDataAdapter();
            ((IDbDataAdapter)adapter).SelectCommand = dbCommand;
            return adapter;

        }

        protected virtual IDbDataParameter CreateParameter()
        {
            return new System.Data.OleDb.OleDbParameter();
        }
    }
}
