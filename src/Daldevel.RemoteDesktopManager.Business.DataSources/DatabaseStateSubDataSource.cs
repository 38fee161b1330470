/*
 * Stores and queries per-connection state rows (check-outs, edit locks and running sessions) in a
 * database, through the parent DatabaseConnectionDataSource. That parent builds the parameters,
 * supplies the table prefix and dialect-specific SQL fragments, and runs the commands. Public
 * operations first check the same gates: feature supported, connection states allowed by settings,
 * not offline, and a non-empty ID where one is taken. A failed gate returns false or null instead
 * of touching the database. Writes insert rows tagged with repository, user, machine and UTC time,
 * releases delete rows by connection and state type, and reads map columns by ordinal position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System.Data.SqlClient;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Database-backed state store: CheckOut and LockEdit write state rows, the release and close
    /// methods delete them, and the Get methods read them back.
    /// </summary>
    public class DatabaseStateSubDataSource : StateSubDataSource
    {
        public DatabaseStateSubDataSource()
        {

        }

        /// <summary>
        /// Resolves the owning data source from Parent with an "as" cast, so it is null when the
        /// parent is any other type; only DeleteAllStatesFromConnection and markAs test for null,
        /// the other methods dereference it directly.
        /// </summary>
        private DatabaseConnectionDataSource dataSource
        {
            get { return Parent as DatabaseConnectionDataSource; }
        }

        /// <summary>
        /// Check-in deletes the connection's CheckOut rows rather than writing a new state; it
        /// returns true only when at least one row was removed, so checking in a connection that is
        /// not checked out yields false.
        /// </summary>
        public override bool CheckIn(Guid connectionID)
        {
            return markAs(connectionID, ConnectionStateType.CheckOut);
        }

        public override bool CheckOut(Connection connection, string comment, DateTime? expirationDate)
        {
            if (!this.IsSupported) return false;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return false;
            if (OfflineManager.IsOffline) return false;
            if (connection == null) return false;
            if (connection.ID == Guid.Empty) return false;

            // Refuses a second check-out: if CheckOutExists finds a row, this returns false before
            // inserting. The existence query and the insert run as two separate commands.
            if(CheckOutExists(connection.ID)) return false;

            // Each state row gets a fresh Guid as @Value, plus the current repository, user,
            // machine name and UTC time; comment and expirationDate may be null and are passed
            // through unchanged.
            IDbDataParameter[] parameters = 
            {
                dataSource.CreateParameter("@Value", Guid.NewGuid()),
                dataSource.CreateParameter("@ConnectionID", connection.ID),
                dataSource.CreateParameter("@RepositoryID", RepositoryManager.RepositoryID),
                dataSource.CreateParameter("@UserInfoID", SecurityManager.UserInfoID),
                dataSource.CreateParameter("@Type", ConnectionStateType.CheckOut),
                dataSource.CreateParameter("@Comment", comment),
                dataSource.CreateParameter("@ExpirationDate", expirationDate),
                dataSource.CreateParameter("@MachineName", Environment.MachineName),
                dataSource.CreateParameter("@CurrentTime", DateTime.UtcNow),
                dataSource.CreateParameter("@CurrentWindowsUserName", SecurityManager.CurrentWindowsUserName),
                dataSource.CreateParameter("@CurrentLoggedUserName", SecurityManager.CurrentLoggedUserName),
            };
            // The table prefix fills the {0} slot of the SQL text. True is returned whatever the
            // affected row count, and database exceptions are not caught here, so they reach the
            // caller.
            dataSource.ExecuteNonQuery(string.Format(Sql.InsertState, dataSource.SQLTablePrefix), parameters);
            return true;
        }

        public override bool DeleteAllStatesFromConnection(Guid connectionID)
        {
            if (!this.IsSupported) return false;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return false;
            if (OfflineManager.IsOffline) return false;
            if (connectionID == Guid.Empty) return false;
            if (dataSource == null) return false;

            IDbDataParameter[] parameters = 
            {
                dataSource.CreateParameter("@ConnectionID", connectionID),
            };
            // Removes every state row of the connection whatever its type; the result is true only
            // when the delete affected at least one row.
            return dataSource.ExecuteNonQuery(string.Format(Sql.DeleteAllStatesFromConnection, dataSource.SQLTablePrefix), parameters) > 0;
        }

        public override ConnectionStateInformation[] GetAllConnectionStates()
        {
            // Null means states are unavailable (gated off), while an array, possibly empty, means
            // the query was attempted, so callers can tell the two cases apart.
            if (!this.IsSupported) return null;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return null;
            if (OfflineManager.IsOffline) return null;

            List<ConnectionStateInformation> result = new List<ConnectionStateInformation>();

            IDbDataParameter[] parameters =
            {
                dataSource.CreateParameter("@RepositoryID", RepositoryManager.RepositoryID)
            };

            try
            {
                using (IDbConnection conn = dataSource.CreateDbConnection())
                {
                    dataSource.OpenConnection(conn);
                    // The template takes three slots: {0} the table prefix, {1} the dialect's
                    // current-UTC-date expression, and {2} an expression the data source builds
                    // from the ExpirationDate column with an offset of -30 against that date; only
                    // the repository ID is a bound parameter.
                    using (IDataReader r = dataSource.ExecuteReader(string.Format(Sql.SelectAll, dataSource.SQLTablePrefix, dataSource.SQLGetUtcDate, dataSource.SQLGetDateAdd("ExpirationDate", -30, dataSource.SQLGetUtcDate)), conn, parameters))
                    {
                        while (r.Read())
                        {
                            // Columns are read by ordinal, so the select list of Sql.SelectAll
                            // must keep the order connection ID, user ID, state type, expiration
                            // date, machine name.
                            ConnectionStateInformation csi = new ConnectionStateInformation
                            {
                                ConnectionID = DataReaderUtils.ReadGuid(r, 0),
                                UserID = DataReaderUtils.ReadGuid(r, 1),
                                State = DataReaderUtils.ReadEnum<ConnectionStateType>(r, 2),
                                ExpirationDate = DataReaderUtils.ReadNullableDateTime(r, 3),
                                MachineName = DataReaderUtils.ReadString(r, 4)
                            };

                            result.Add(csi);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are logged only at debug level and the rows read so far are still
                // returned, so the array may hold only the rows read before the error.
                LogManager.LogDebug(exception);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reads the current check-out of a connection, including comment and creation details. The
        /// ID arrives as a string, not a Guid, and only null or empty strings are rejected by the
        /// gates.
        /// </summary>
        public override ConnectionStateInformationDetail GetCheckOut(string connectionID, bool canRetry = true)
        {
            if (!this.IsSupported) return null;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return null;
            if (OfflineManager.IsOffline) return null;
            if (string.IsNullOrEmpty(connectionID)) return null;

            string querySelect = Sql.SelectCheckOut;

            IDbDataParameter[] parameters =
            {
                dataSource.CreateParameter("@ConnectionID", connectionID),
                dataSource.CreateParameter("@Type", ConnectionStateType.CheckOut),
                dataSource.CreateParameter("@CurrentTime", DateTime.UtcNow),
            };

            // The expiry tests differ per SQL dialect, so they are spliced into the SQL text as
            // raw fragments in place of the @isDateExpired and @isNotDateExpired markers before
            // string.Format inserts the table prefix; they are not bound parameters.
            querySelect = querySelect.Replace("@isDateExpired", dataSource.GetIsDateExpired(true)).Replace("@isNotDateExpired", dataSource.GetIsNotDateExpired(true));

            try
            {
                using (IDbConnection conn = dataSource.CreateDbConnection())
                {
                    dataSource.OpenConnection(conn);
                    using (IDataReader r = dataSource.ExecuteReader(string.Format(querySelect, dataSource.SQLTablePrefix), conn, parameters))
                    {
                        // Only the first row is read; any further matching rows are ignored.
                        if (r.Read())
                        {
                            try
                            {
                                ConnectionStateInformationDetail csi = new ConnectionStateInformationDetail
                                {
                                    ConnectionID = DataReaderUtils.ReadGuid(r, 0),
                                    RepositoryID = DataReaderUtils.ReadGuid(r, 1),
                                    UserID = DataReaderUtils.ReadGuid(r, 2),
                                    State = DataReaderUtils.ReadEnum<ConnectionStateType>(r, 3),
                                    Comment = DataReaderUtils.ReadString(r, 4),
                                    ExpirationDate = DataReaderUtils.ReadNullableDateTime(r, 5),
                                    MachineName = DataReaderUtils.ReadString(r, 6),
                                    CreationDate = DataReaderUtils.ReadDateTime(r, 7),
                                    CreationUsername = DataReaderUtils.ReadString(r, 8),
                                    CreationLoggedUserName = DataReaderUtils.ReadString(r, 9),
                                };

                                return csi;
                            }
                            catch (Exception exception)
                            {
                                // A failure while mapping the row is logged at debug level and
                                // falls through to return null without a retry.
                                LogManager.LogDebug(exception);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Connection or query failures are logged as errors and retried once: the
                // recursive call passes canRetry false, so a second failure ends at return null
                // instead of recursing again.
                LogManager.LogError(exception);
                if (canRetry)
                {
                    LogManager.LogError("Retry to get checkout informations");
                    return GetCheckOut(connectionID, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Same query pattern as GetCheckOut but for LockEdit rows and without the comment and
        /// expiration columns, so the ordinals from 4 onward map to different fields.
        /// </summary>
        public override ConnectionStateInformationDetail GetLockEdit(string connectionID)
        {
            if (!this.IsSupported) return null;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return null;
            if (OfflineManager.IsOffline) return null;
            if (string.IsNullOrEmpty(connectionID)) return null;

            string querySelect = Sql.SelectLockEdit;

            IDbDataParameter[] parameters =
            {
                dataSource.CreateParameter("@ConnectionID", connectionID),
                dataSource.CreateParameter("@Type", ConnectionStateType.LockEdit),
                dataSource.CreateParameter("@CurrentTime", DateTime.UtcNow),
            };

            querySelect = querySelect.Replace("@isDateExpired", dataSource.GetIsDateExpired(true)).Replace("@isNotDateExpired", dataSource.GetIsNotDateExpired(true));

            // No outer try here: failures creating, opening or querying the connection propagate
            // to the caller, and only row-mapping errors are caught below.
            using (IDbConnection conn = dataSource.CreateDbConnection())
            {
                dataSource.OpenConnection(conn);
                using (IDataReader r = dataSource.ExecuteReader(string.Format(querySelect, dataSource.SQLTablePrefix), conn, parameters))
                {
                    if (r.Read())
                    {
                        try
                        {
                            ConnectionStateInformationDetail csi = new ConnectionStateInformationDetail
                            {
                                ConnectionID = DataReaderUtils.ReadGuid(r, 0),
                                RepositoryID = DataReaderUtils.ReadGuid(r, 1),
                                UserID = DataReaderUtils.ReadGuid(r, 2),
                                State = DataReaderUtils.ReadEnum<ConnectionStateType>(r, 3),
                                MachineName = DataReaderUtils.ReadString(r, 4),
                                CreationDate = DataReaderUtils.ReadDateTime(r, 5),
                                CreationUsername = DataReaderUtils.ReadString(r, 6),
                                CreationLoggedUserName = DataReaderUtils.ReadString(r, 7)
                            };

                            return csi;
                        }
                        catch (Exception exception)
                        {
                            LogManager.LogDebug(exception);
                        }
                    }
                }
            }
            return null;
        }

        public override bool LockEdit(Connection connection)
        {
            if (!this.IsSupported) return false;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return false;
            if (OfflineManager.IsOffline) return false;
            if (connection == null) return false;
            if (connection.ID == Guid.Empty) return false;

            // Virtual groups cannot be locked and return false before any database work;
            // GroupDetails is consulted only for group connections.
            if (connection.ConnectionType == ConnectionType.Group)
            {
                if (connection.GroupDetails.IsVirtual) return false;
            }

            // The lock expires 20 minutes after the current UTC time; for example, locking at
            // 10:00 UTC stores 10:20 UTC. Unlike CheckOut, no existence check precedes this
            // insert.
            DateTime expirationDate = DateTime.UtcNow.AddMinutes(20);

            IDbDataParameter[] parameters = 
            {
                dataSource.CreateParameter("@Value", Guid.NewGuid()),
                dataSource.CreateParameter("@ConnectionID", connection.ID),
                dataSource.CreateParameter("@RepositoryID", RepositoryManager.RepositoryID),
                dataSource.CreateParameter("@UserInfoID", SecurityManager.UserInfoID),
                dataSource.CreateParameter("@Type", ConnectionStateType.LockEdit),
                dataSource.CreateParameter("@ExpirationDate", expirationDate),
                dataSource.CreateParameter("@MachineName", Environment.MachineName),
                dataSource.CreateParameter("@CurrentTime", DateTime.UtcNow),
                dataSource.CreateParameter("@CurrentWindowsUserName", SecurityManager.CurrentWindowsUserName),
                dataSource.CreateParameter("@CurrentLoggedUserName", SecurityManager.CurrentLoggedUserName),
            };
            try
            {
                dataSource.ExecuteNonQuery(string.Format(Sql.InsertLockEditState, dataSource.SQLTablePrefix), parameters);
            }
            catch(SqlException sqlExcetion)
            {
                // A SqlException that ErrorManager matches against error number 547 is swallowed
                // and reported as success; any other SQL error is rethrown, and non-SQL exceptions
                // are not caught at all.
                if(ErrorManager.IsSQLException(sqlExcetion, new [] { 547 }))
                {
                    //Prevent annoying dialog when someone deleted the session
                    return true;
                }

                throw;
            }
            return true;
        }

        /// <summary>
        /// Deletes only the running-session rows of this connection recorded for the current user
        /// and machine, so sessions opened elsewhere remain; it returns true whenever the command
        /// runs, whatever the affected count.
        /// </summary>
        public override bool MarkAsClosed(Guid connectionID)
        {
            if (!this.IsSupported) return false;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return false;
            if (OfflineManager.IsOffline) return false;
            if (connectionID == Guid.Empty) return false;

            IDbDataParameter[] parameters = 
            {
                dataSource.CreateParameter("@ConnectionID", connectionID),
                dataSource.CreateParameter("@Type", ConnectionStateType.RunningSession),
                dataSource.CreateParameter("@UserInfoID", SecurityManager.UserInfoID),
                dataSource.CreateParameter("@MachineName", Environment.MachineName),
            };
            dataSource.ExecuteNonQuery(string.Format(Sql.DeleteRunningSessionState, dataSource.SQLTablePrefix), parameters);
            return true;
        }

        /// <summary>
        /// Unlike MarkAsClosed, this deletes running-session rows by connection and type alone,
        /// through markAs, and returns true only if at least one row was removed.
        /// </summary>
        public override bool MarkAsClosedRunnings(Guid connectionID)
        {
            return markAs(connectionID, ConnectionStateType.RunningSession);
        }

        public override bool ReleaseLockEdit(Guid connectionID)
        {
            // Releasing an edit lock deletes the connection's LockEdit rows; true only when such a
            // row existed.
            return markAs(connectionID, ConnectionStateType.LockEdit);
        }

        /// <summary>
        /// Existence test used by CheckOut, overridable by subclasses. Any non-null scalar from
        /// Sql.SelectCheckOutExist counts as an existing check-out.
        /// </summary>
        protected virtual bool CheckOutExists(Guid connectionID)
        {
            if (!this.IsSupported) return false;
            if (connectionID == Guid.Empty) return false;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return false;
            if (OfflineManager.IsOffline) return false;

            IDbDataParameter[] parameters = 
            {
                dataSource.CreateParameter("@ConnectionID", connectionID),
                dataSource.CreateParameter("@Type", ConnectionStateType.CheckOut),
            };
            return dataSource.ExecuteScalar<object>(string.Format(Sql.SelectCheckOutExist, dataSource.SQLTablePrefix), parameters) != null;
        }

        /// <summary>
        /// Shared delete behind CheckIn, ReleaseLockEdit and MarkAsClosedRunnings: removes rows
        /// matching connection and state type, returns true only when rows were affected, and
        /// returns false for every gate, including a missing parent data source.
        /// </summary>
        private bool markAs(Guid connectionID, ConnectionStateType connectionStateType)
        {
            if (!this.IsSupported) return false;
            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates) return false;
            if (OfflineManager.IsOffline) return false;
            if (connectionID == Guid.Empty) return false;
            if (dataSource == null) return false;

            IDbDataParameter[] parameters = 
            {
                dataSource.CreateParameter("@ConnectionID", connectionID),
                dataSource.CreateParameter("@Type", connectionStateType),
            };
            return dataSource.ExecuteNonQuery(string.Format(Sql.DeleteState, dataSource.SQLTablePrefix), parameters) > 0;
        }
    }
}
