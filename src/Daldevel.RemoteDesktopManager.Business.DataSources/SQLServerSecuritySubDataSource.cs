/*
 * Implements the SQL Server flavour of the database security layer. It treats its parent as a
 * SQLServerConnectionDataSource and uses it to open connections, build parameters and run scalar,
 * non-query and reader commands. Capability properties answer from the login mode, the Azure flag,
 * RDMS mode, the database schema version and a few cached server queries. Password changes,
 * resets, user saves and deletions issue T-SQL against server logins or database users. They also
 * keep the application's own rows in fnRetrieveSecurityInfoDetail and related tables in step,
 * mostly inside one transaction per operation. The cached connection and administrator values are
 * filled lazily on first read, and nothing in this class resets them.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security;
using SecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;
using System.Text;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Responsible for getting the database connection.
    /// </summary>
    public class SQLServerSecuritySubDataSource : DatabaseSecuritySubDataSource
    {
        /// <summary>
        /// The default Hash method to use.
        /// </summary>
        public const string DefaultHashPasswordType = "MD5";

        #region Cache
        /// <summary>
        /// Protocol name read from sys.dm_exec_connections by GetIsConnectionSecured. Null means it
        /// has not been queried yet; an empty string is cached after a failed query or a NULL
        /// column.
        /// </summary>
        private string _connectionProtocoleCache;
        /// <summary>
        /// Result of the sysadmin role check. It stays null until a query succeeds, so a failed
        /// check is retried on the next read.
        /// </summary>
        private bool? _isDatabaseAdministratorCache;
        /// <summary>
        /// Encryption state of the current session, filled together with the protocol cache by
        /// GetIsConnectionSecured; false after a failed query.
        /// </summary>
        private bool? _isConnectionSecuredCache;
        /// <summary>
        /// Same sysadmin check as the database-administrator cache, stored separately so
        /// IsSystemAdministrator queries the server independently.
        /// </summary>
        private bool? _isSystemAdministratorCache;
        /// <summary>
        /// Name resolved for non-database-login connections; it is overwritten by later reads
        /// rather than cleared.
        /// </summary>
        private string _currentLoggedUserNameCache;
        /// <summary>
        /// Starts as Advanced. It decides how EncryptPassword hashes and which format number is
        /// written with stored custom-user passwords.
        /// </summary>
        private UserEntityPasswordFormat defaultUserEntityPasswordFormat = UserEntityPasswordFormat.Advanced;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SQLServerSecuritySubDataSource"/> class.
        /// </summary>
        public SQLServerSecuritySubDataSource()
            : base()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of the connection protocole name.
        /// </summary>
        /// <value>The name of the connection protocole.</value>
        public override string ConnectionProtocol
        {
            get
            {
                // The first read calls GetIsConnectionSecured, which fills this cache and the
                // secured flag together. If the query succeeds but returns no row, the cache stays
                // null, null is returned and the query runs again on the next read.
                if (this._connectionProtocoleCache == null)
                {
                    if (!GetIsConnectionSecured())
                    {
                        return string.Empty;
                    }
                }
                return this._connectionProtocoleCache;
            }
        }

        /// <summary>
        /// Resolves the user name in this order. With no SQL Server parent it uses the process's
        /// Windows user; with a database login, the connection user name or the configured User.
        /// Otherwise it uses the cached name, then for integrated or custom modes the offline name,
        /// a server query or the Windows user, and for other modes the connection user name.
        /// </summary>
        public override string CurrentLoggedUserName
        {
            get
            {
                // The cast in SqlServerConnectionDataSource yields null for any other parent type,
                // so callers without a SQL Server source get the environment user name expanded.
                var sqlServerConnectionDataSource = SqlServerConnectionDataSource;
                if (sqlServerConnectionDataSource == null)
                {
                    return VariableManager.ExpandVariables(Environment.UserName);
                }

                // With a database login the explicit connection user name takes precedence over
                // the configured User. This path neither reads nor writes the name cache.
                if (SqlServerConnectionDataSource.UseDBLogin)
                {
                    if (!string.IsNullOrEmpty(sqlServerConnectionDataSource.ConnectionUserName))
                    {
                        return VariableManager.ExpandVariables(sqlServerConnectionDataSource.ConnectionUserName);
                    }
                    return VariableManager.ExpandVariables(sqlServerConnectionDataSource.User);
                }
                else
                {
                    // A name cached by an earlier read is reused, so the server query below runs
                    // at most until it first returns a non-empty value.
                    if (!string.IsNullOrEmpty(_currentLoggedUserNameCache))
                    {
                        return VariableManager.ExpandVariables(_currentLoggedUserNameCache);
                    }

                    // Integrated security and the custom login mode do not carry a usable SQL user
                    // name, so the identity comes from the offline engine, the server or Windows.
                    if (sqlServerConnectionDataSource.IntegratedSecurity || sqlServerConnectionDataSource.LoginMode == SqlServerLoginMode.Custom)
                    {
                        // While offline no connection is attempted. The offline engine's user name
                        // is returned as stored, without variable expansion, and the Windows name
                        // is the fallback.
                        if (OfflineManager.IsOffline)
                        {
                            string offlineUserName = OfflineManager.CurrentOfflineEngine.OfflineUserName;
                            if (!string.IsNullOrEmpty(offlineUserName))
                            {
                                return offlineUserName;
                            }

                            return VariableManager.ExpandVariables(SecurityManager.CurrentWindowsUserName);
                        }

                        // The server is asked only once the parent reports it can be queried. The
                        // answer replaces the cache even when GetWindowsUserName returns null
                        // after an error.
                        if (SqlServerConnectionDataSource.ReadyToQueryDatabase)
                        {
                            this._currentLoggedUserNameCache = GetWindowsUserName();
                        }

                        // When the server query did not run or returned nothing, the current
                        // Windows user name is returned, and the cache stays empty so a later read
                        // can try again.
                        if (string.IsNullOrEmpty(this._currentLoggedUserNameCache))
                        {
                            return VariableManager.ExpandVariables(SecurityManager.CurrentWindowsUserName);
                        }
                    }
                    else
                    {
                        // Other SQL login modes use the connection user name as the identity and
                        // cache it. If it is empty, the next read repeats this branch.
                        _currentLoggedUserNameCache = sqlServerConnectionDataSource.ConnectionUserName;
                    }
                    // If variable expansion yields null, the parent's configured User is returned
                    // unexpanded.
                    return VariableManager.ExpandVariables(_currentLoggedUserNameCache) ?? sqlServerConnectionDataSource.User;
                }
            }
        }

        public UserEntityPasswordFormat DefaultUserEntityPasswordFormat
        {
            get
            {
                return this.defaultUserEntityPasswordFormat;
            }
            set
            {
                this.defaultUserEntityPasswordFormat = value;
            }
        }

        public override bool IsAdministratorChangePasswordAllowed
        {
            get
            {
                return true;
            }
        }

        public override bool IsAuthenticationTypeSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsChangePasswordAllowed
        {
            get
            {
                // The checks run cheapest first: offline state, then the global SecurityManager
                // switch, then the parent type, and only then the connection user name.
                if (OfflineManager.IsOffline)
                {
                    return false;
                }
                
                if (!SecurityManager.IsChangePasswordAllowed)
                {
                    return false;
                }

                var sqlServerConnectionDataSource = SqlServerConnectionDataSource;
                if (sqlServerConnectionDataSource == null)
                {
                    return false;
                }

                // Without an explicit connection user name a password change is refused, since
                // there is no login to alter.
                if (!string.IsNullOrEmpty(sqlServerConnectionDataSource.ConnectionUserName))
                {
                    // Only the exact, case-sensitive name "sa" is refused; "SA" passes this
                    // comparison.
                    return sqlServerConnectionDataSource.ConnectionUserName != "sa";
                }

                return false;
            }
        }

        public override bool IsConnectionSecured
        {
            get
            {
                // Same lazy pattern as ConnectionProtocol. A failed query makes
                // GetIsConnectionSecured cache false, so the false is kept for later reads.
                if (!this._isConnectionSecuredCache.HasValue)
                {
                    if (!GetIsConnectionSecured())
                    {
                        return false;
                    }
                }
                return this._isConnectionSecuredCache.GetValueOrDefault();
            }
        }

        public override bool IsConnectionUserOverrideSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsContainedDatabaseUserSupported
        {
            get
            {
                // Contained database users are offered only when the parent connects to Azure SQL;
                // a missing parent counts as not Azure.
                return IsSqlAzure;
            }
        }

        public override bool IsCreateDatabaseLoginSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsCustomRoleSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsDatabaseAdministrator
        {
            get
            {
                if (SqlServerConnectionDataSource.UseDBLogin)
                {
                    // DB login force SQL login for performance manner.
                    return false;
                }

                // The sysadmin query runs once per instance on success. It opens its own
                // connection, so it does not depend on any caller transaction.
                if (!this._isDatabaseAdministratorCache.HasValue)
                {
                    try
                    {
                        using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
                        {
                            dbConnection.Open();
                            // isnull turns a NULL result from is_srvrolemember into 0, so the int
                            // comparison always sees a number; 1 gives true, 0 gives false.
                            int value = SqlServerConnectionDataSource.ExecuteScalar("select isnull(is_srvrolemember('sysadmin'), 0)", dbConnection);
                            this._isDatabaseAdministratorCache = value > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is logged without a prompt and the cache is left empty, so the
                        // next read retries the query.
                        LogManager.LogSilentError(ex);
                        return false;
                    }
                }
                return this._isDatabaseAdministratorCache.GetValueOrDefault();
            }
        }

        public override bool IsEmailNotificationSupported
        {
            get
            {
                var sqlServerConnectionDataSource = SqlServerConnectionDataSource;
                if (sqlServerConnectionDataSource == null)
                {
                    return false;
                }
                // Email notifications depend only on RDMS mode; without a SQL Server parent they
                // are off.
                return sqlServerConnectionDataSource.IsRDMSMode;
            }
        }

        public override bool IsFixSqlLoginSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsGetRepositoryNameSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsHasAccessSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsLoginEmailSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsLicensesSupported
        {
            get
            {
                // Until the parent can be queried the feature is reported as supported. After that
                // it requires schema version 550 or higher, so version 549 gives false.
                if (SqlServerConnectionDataSource.ReadyToQueryDatabase)
                {
                    return (SqlServerConnectionDataSource.Upgrader.DatabaseVersion >= 550);
                }
                else
                {
                    return true;
                }
            }
        }

        public override bool IsOfflinePasswordValidationSupported
        {
            get
            {
                var sqlServerConnectionDataSource = SqlServerConnectionDataSource;

                // Offline password validation is unsupported for the Azure AD password, custom and
                // Azure AD default login modes. ValidateOfflinePassword returns true directly for
                // some of these same modes.
                return sqlServerConnectionDataSource.LoginMode != SqlServerLoginMode.AzureActiveDirectoryPassword && sqlServerConnectionDataSource.LoginMode != SqlServerLoginMode.Custom
                    && sqlServerConnectionDataSource.LoginMode != SqlServerLoginMode.AzureActiveDirectoryDefault;
            }
        }

        public override bool IsOfflineTwoFactorSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsPermissionChangedSupported
        {
            get
            {
                // Permission-change tracking requires schema version 410 or higher.
                return SqlServerConnectionDataSource.Upgrader.DatabaseVersion >= 410;
            }
        }

        public override bool IsPrivateVaultDatabaseSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsRDMSMode
        {
            get
            {
                // Unlike the Is…Supported properties, this one is public and not an override;
                // GetIsDeleteSqlLogin and SaveUserRegular read it to skip server-side login work.
                SQLServerConnectionDataSource sqlServerConnectionDataSource = SqlServerConnectionDataSource;
                if (sqlServerConnectionDataSource == null)
                {
                    return false;
                }
                return sqlServerConnectionDataSource.IsRDMSMode;
            }
        }

        public override bool IsRepositoryNotificationSupported
        {
            get
            {
                SQLServerConnectionDataSource sqlServerConnectionDataSource = SqlServerConnectionDataSource;
                if (sqlServerConnectionDataSource == null)
                {
                    return false;
                }
                // Repository notifications need both RDMS mode and schema version 388 or higher.
                // Outside RDMS mode the version is not read.
                if (sqlServerConnectionDataSource.IsRDMSMode)
                {
                    // Parent.Upgrader is read directly; when the cast above succeeded it is the
                    // same object as SqlServerConnectionDataSource.
                    return Parent.Upgrader.DatabaseVersion >= 388;
                }
                return false;
            }
        }

        public override bool IsRepositorySupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsRepositorySwitchSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsSQLWindowsAuthenticationSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsSystemAdministrator
        {
            get
            {
                // A database login short-circuits to false without touching the server, as in
                // IsDatabaseAdministrator.
                if (SqlServerConnectionDataSource.UseDBLogin)
                {
                    // DB login force SQL login for performance manner.
                    return false;
                }

                // Same query and failure handling as IsDatabaseAdministrator, but with its own
                // cache. Each property therefore pays for one successful round trip of its own.
                if (!this._isSystemAdministratorCache.HasValue)
                {
                    try
                    {
                        using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
                        {
                            dbConnection.Open();
                            int value = SqlServerConnectionDataSource.ExecuteScalar("select isnull(is_srvrolemember('sysadmin'), 0)", dbConnection);
                            this._isSystemAdministratorCache = value > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogSilentError(ex);
                        return false;
                    }
                }
                return this._isSystemAdministratorCache.GetValueOrDefault();
            }
        }

        public override bool IsTransferRepositorySupported
        {
            get
            {
                // Repository transfer requires schema version 397 or higher.
                return SqlServerConnectionDataSource.Upgrader.DatabaseVersion >= 397;
            }
        }

        public override bool IsUserAccountSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserLicenceTypeModeSupported
        {
            get
            {
                // User licence type mode requires schema version 398 or higher, read from the
                // parent's upgrader.
                return Parent.Upgrader.DatabaseVersion >= 398;
            }
        }

        public override bool IsUserMustChangePasswordAtNextLogonSupported
        {
            get
            {
                // The must-change-password-at-next-logon flag needs schema version 307 or higher.
                // ChangePassword and ResetPassword use this to decide whether to write the type 6
                // flag rows.
                return Parent.Upgrader.DatabaseVersion >= 307;
            }
        }

        public override bool IsUserProfileJobTitleSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserProfilePhoneNumbersSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserProfileSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserRenameSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserRoleSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserTemplateSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsWindowsAuthenticationSupported
        {
            get
            {
                var sqlServerConnectionDataSource = SqlServerConnectionDataSource;
                if (sqlServerConnectionDataSource == null)
                {
                    return false;
                }
                // Windows authentication is offered only for non-Azure SQL Server; without a
                // parent it is off.
                return !sqlServerConnectionDataSource.SqlAzure;
            }
        }

        public override string OfflinePasswordValidationWarning
        {
            get
            {
                // On Azure the warning names the two login modes (custom and Azure AD password)
                // that ValidateOfflinePassword accepts without checking. Elsewhere it names the
                // single mode, Azure AD default, accepted that way.
                if (IsSqlAzure)
                {
                    return string.Format(UIResources.lblPromptForCredentialsOfflineWarningDouble, Managers.LocalizationManager.GetEnumText(SqlServerLoginMode.Custom), Managers.LocalizationManager.GetEnumText(SqlServerLoginMode.AzureActiveDirectoryPassword));
                }

                return string.Format(UIResources.lblPromptForCredentialsOfflineWarningSingle,
                    Managers.LocalizationManager.GetEnumText(SqlServerLoginMode.AzureActiveDirectoryDefault));
            }
        }
        #endregion

        #region Accessors
        protected bool IsSqlAzure
        {
            get
            {
                var sqlServerConnectionDataSource = SqlServerConnectionDataSource;
                // A missing parent counts as not Azure, so Azure-specific branches are skipped
                // rather than failing.
                return sqlServerConnectionDataSource != null && sqlServerConnectionDataSource.SqlAzure;
            }
        }

        private SQLServerConnectionDataSource SqlServerConnectionDataSource
        {
            get
            {
                // The `as` cast returns null for any other parent type. Some members check for
                // that; others dereference it directly.
                return Parent as SQLServerConnectionDataSource;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Changes the password of the given or current user and returns false instead of throwing
        /// for any failure inside the transaction. For the SQL user type it alters the server login
        /// or database user on a separate connection, then updates the flag rows in the main
        /// transaction. For the custom type it first re-authenticates with the old password, then
        /// stores the new hash. On success the new password is kept in the connection settings.
        /// </summary>
        public override bool ChangePassword(UserEntity userEntity, SecureString oldPassword, SecureString newPassword, out string message)
        {
            message = null;
            var sqlServerConnectionDataSource = SqlServerConnectionDataSource;

            if (null == sqlServerConnectionDataSource)
            {
                return false;
            }

            if (OfflineManager.IsOffline)
            {
                return false;
            }

            // A null entity means the currently logged user, fetched through GetUser; if that also
            // fails the method returns false.
            if (userEntity == null)
            {
                userEntity = GetUser();
            }
            if (userEntity == null)
            {
                return false;
            }
            if (!userEntity.UserAccount.IsChangePasswordAllowed)
            {
                return false;
            }
            // When the server user type was only assumed, it cannot be trusted to choose between
            // LOGIN, USER or custom storage, so nothing is changed.
            if (userEntity.UserSecurity.IsServerUserTypeAssumed)
            {
                return false;
            }

            // True only for a SQL user that is not a contained database user. It selects ALTER
            // LOGIN and a connection on the master side; otherwise ALTER USER runs in the
            // repository database. For example, a contained SQL user gives false and therefore
            // ALTER USER.
            bool useMasterDatabase = !(userEntity.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity()).ContainedDatabaseUser
                && userEntity.UserSecurity.ServerUserType == ServerUserType.SQLUser;

            using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
            {
                // The connection is opened outside the try, so a failure to open propagates to the
                // caller instead of returning false.
                dbConnection.Open();
                try
                {
                    using (var dbTransaction = dbConnection.BeginTransaction())
                    {
                        try
                        {
                            // The login to alter is taken from the User ID in the parent's
                            // connection string, falling back to CurrentLoggedUserName.
                            SqlConnectionStringBuilder cnStringBuilder = new SqlConnectionStringBuilder(SqlServerConnectionDataSource.ConnectionString);
                            switch (userEntity.UserSecurity.ServerUserType)
                            {
                                case ServerUserType.SQLUser:
                                    {
                                        var user = cnStringBuilder.UserID ?? this.CurrentLoggedUserName;
                                        // On Azure the part after '@' is dropped, so "name@domain"
                                        // becomes "name", because the database login is the bare
                                        // name.
                                        if (IsSqlAzure)
                                        {
                                            if (!string.IsNullOrEmpty(user))
                                            {
                                                if (user.Contains("@"))
                                                {
                                                    user = user.Split('@').First();
                                                }
                                            }
                                        }
                                        // The password change gets its own connection and
                                        // transaction because a login is altered at server level.
                                        // Its commit is independent of dbTransaction, so a later
                                        // rollback of dbTransaction does not undo the new server
                                        // password.
                                        using (var dbConnectionUser = SqlServerConnectionDataSource.CreateDbConnection(null, useMasterDatabase))
                                        {
                                            dbConnectionUser.Open();
                                            using (var dbTransactionUser = dbConnectionUser.BeginTransaction())
                                            {
                                                try
                                                {
                                                    // Placeholders: {0} the bracket-quoted name, {1} the
                                                    // new and {2} the old password with single quotes
                                                    // doubled, {3} LOGIN or USER. For example, new
                                                    // password O'Hara becomes 'O''Hara' so it stays
                                                    // inside the T-SQL literal; a null user leaves the
                                                    // name position empty.
                                                    SqlServerConnectionDataSource.ExecuteNonQuery(string.Format(
                                                        @"ALTER {3} {0} WITH PASSWORD = '{1}' OLD_PASSWORD = '{2}'",
                                                        user == null ? string.Empty : FormatUserNameUnicode(user),
                                                        StringUtils.FromSecureString(newPassword).Replace("'", "''"),
                                                        StringUtils.FromSecureString(oldPassword).Replace("'", "''"),
                                                        useMasterDatabase ? "LOGIN" : "USER"), dbTransactionUser);

                                                    dbTransactionUser.Commit();

                                                    // Clearing every pool makes sure no pooled
                                                    // connection opened with the old password is handed
                                                    // out again.
                                                    SqlConnection.ClearAllPools();
                                                }
                                                catch (Exception ex)
                                                {
                                                    SqlServerConnectionDataSource.Rollback(dbTransactionUser);
                                                    // For the SQL error numbers listed here the server's
                                                    // message is handed back through message and false
                                                    // is returned. Any other error is logged and
                                                    // rethrown, which the outer handlers turn into a
                                                    // rollback and a false result.
                                                    if (ErrorManager.IsSQLException(ex, 15114, 15115, 15116, 15117, 15118, 15119, 15120))
                                                    {
                                                        message = ex.Message;
                                                        return false;
                                                    }
                                                    else
                                                    {
                                                        LogManager.LogDebug(ex);
                                                        throw;
                                                    }
                                                }
                                            }
                                        }

                                        // After a successful change the offline
                                        // must-change-password flag, info type 6, is reset to
                                        // false. The delete-then-insert keeps a single row per
                                        // user, and both statements run in the main transaction.
                                        if (IsUserMustChangePasswordAtNextLogonSupported)
                                        {
                                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                                SqlServerConnectionDataSource.CreateParameter("@UserID", userEntity.UserSecurity.ID),
                                                SqlServerConnectionDataSource.CreateParameter("@UserMustChangePasswordAtNextLogon", false)
                                            };
                                            int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(@"
DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 6 -- (OfflineUserMustChangePasswordYesNo)

INSERT INTO [fnRetrieveSecurityInfoDetail] ([SecurityInfoType], [UserInfoID], [BoolData])
VALUES(6, @UserID, @UserMustChangePasswordAtNextLogon)", dbTransaction, dbParameterList);
                                        }
                                    }
                                    break;

                                case ServerUserType.Custom:
                                    {
                                        // Custom users are stored by the application, not the
                                        // server, so the old password is verified by the parent's
                                        // custom authentication before anything is written.
                                        if (!SqlServerConnectionDataSource.AuthenticateCustom(this.CurrentLoggedUserName, oldPassword))
                                        {
                                            return false;
                                        }

                                        var password = StringUtils.FromSecureString(newPassword);
                                        string passwordType;
                                        // EncryptPassword replaces password with its hash;
                                        // passwordType receives the Legacy salt or null for
                                        // Advanced, and is stored in StringData2.
                                        EncryptPassword(ref password, out passwordType);

                                        // Older schemas only get the hash row, info type 4.
                                        // Schemas that support the next-logon flag also get the
                                        // flag row (type 6) and the password-format row (type 7),
                                        // each replaced by delete and insert.
                                        if (!IsUserMustChangePasswordAtNextLogonSupported)
                                        {
                                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                                SqlServerConnectionDataSource.CreateParameter("@DBUserPwd", password),
                                                SqlServerConnectionDataSource.CreateParameter("@PwdType", passwordType),
                                                SqlServerConnectionDataSource.CreateParameter("@UserID", userEntity.UserSecurity.ID)
                                            };
                                            int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(@"
DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 4 -- (OfflineUserCustomHashPassword)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[StringData1],[StringData2]) VALUES(@UserID, 4, @DBUserPwd, @PwdType)", dbTransaction, dbParameterList);
                                        }
                                        else
                                        {
                                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                                SqlServerConnectionDataSource.CreateParameter("@DBUserPwd", password),
                                                SqlServerConnectionDataSource.CreateParameter("@PwdType", passwordType),
                                                SqlServerConnectionDataSource.CreateParameter("@UserMustChangePasswordAtNextLogon", false),
                                                SqlServerConnectionDataSource.CreateParameter("@PasswordFormat", DefaultUserEntityPasswordFormat),
                                                SqlServerConnectionDataSource.CreateParameter("@UserID", userEntity.UserSecurity.ID)
                                            };
                                            
                                            int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(@"
                                                    DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 4 -- (OfflineUserCustomHashPassword)
                                                    INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[StringData1],[StringData2]) VALUES(@UserID, 4, @DBUserPwd, @PwdType)

                                                    DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 6 -- (OfflineUserMustChangePasswordYesNo)
                                                    INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[BoolData]) VALUES(@UserID, 6, @UserMustChangePasswordAtNextLogon)

                                                    DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 7 -- (OfflineUserDataPasswordFormat)
                                                    INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[IntData]) VALUES(@UserID, 7, @PasswordFormat)", dbTransaction, dbParameterList);
                                        }
                                    }
                                    break;

                                default:
                                    // Other server user types cannot change a password here.
                                    // Returning leaves the using block, so the transaction is
                                    // disposed without a commit.
                                    return false;
                            }

                            // The main transaction commits only after the chosen branch finished
                            // without throwing.
                            dbTransaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            // Any exception in either branch, including those rethrown from the
                            // inner transaction, rolls back the main transaction, is logged and is
                            // rethrown to the outer catch.
                            SqlServerConnectionDataSource.Rollback(dbTransaction);
                            LogManager.LogDebug(ex);
                            throw;
                        }
                    }
                }
                catch
                {
                    // The outer catch turns every rethrown exception into false; message stays
                    // null unless one of the listed SQL errors set it.
                    return false;
                }
            }

            // The plain new password is written to the saved settings only when the connection
            // does not prompt for it each time. The options are saved in both cases, and the live
            // SecureString is replaced so new connections use the new password.
            if (!sqlServerConnectionDataSource.AlwaysAskForPassword)
            {
                sqlServerConnectionDataSource.Password = StringUtils.FromSecureString(newPassword);
            }
            OptionManager.SaveOptions();

            sqlServerConnectionDataSource.ConnectionPassword = newPassword;
            return true;
        }

        /// <summary>
        /// Deletes a user's subscriptions, audit-logs the deletion, removes its alerts and drops
        /// its database principal in one transaction. Depending on GetIsDeleteSqlLogin it also
        /// drops the server login. Any failure rolls back, logs, shows the error to the user and
        /// returns false.
        /// </summary>
        public override bool DeleteUser(UserEntity user)
        {
            // The decision is made before the transaction opens, because GetIsDeleteSqlLogin may
            // open its own master connection and show a confirmation dialog.
            bool deleteSqlLogin = GetIsDeleteSqlLogin(user);
            var sqlServerConnectionDataSource = SqlServerConnectionDataSource;

            using (var dbConnection = sqlServerConnectionDataSource.CreateDbConnection())
            {
                dbConnection.Open();
                using (var dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        {
                            // Subscription detail rows are found through the subscription list, so
                            // they must be deleted before the list rows removed in the next step,
                            // or the subquery would no longer match them.
                            string sql = @"
DELETE FROM [fnRetrieveEventSubscriptionListDetail]
WHERE [ID] IN (SELECT [ID] FROM [fnRetrieveEventSubscriptionList] WHERE [UserID] = @UserID)";

                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                sqlServerConnectionDataSource.CreateParameter("@UserID", user.UserAccount.ID)
                            };
                            sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, dbParameterList);
                        }

                        {
                            string sql = @"DELETE FROM [fnRetrieveEventSubscriptionList] WHERE [UserID] = @UserID";

                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                sqlServerConnectionDataSource.CreateParameter("@UserID", user.UserAccount.ID)
                            };
                            sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, dbParameterList);
                        }

                        {
                            // The deletion is recorded through the audit procedure with
                            // SecurityManager.UserInfoID as the acting user and the deleted
                            // account's ID as @UserID.
                            string sql = @"
BEGIN
EXEC [sp_AddAuditDataSource] @AuditActionType = 'UserDeleted', @AuditUserIdentityID = @AuditUserID, @UserID = @UserID, @WindowsUserName = @WindowsUserName, @DataSourceUserName = @DataSourceUserName
END
";

                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                sqlServerConnectionDataSource.CreateParameter("@AuditUserID", SecurityManager.UserInfoID),
                                sqlServerConnectionDataSource.CreateParameter("@UserID", user.UserAccount.ID)
                            };
                            sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, dbParameterList);
                        }

                        // Remove alert for the user
                        {
                            // Alerts are keyed by the user's profile ID, not the account ID used
                            // by the other statements.
                            string sql = @"
DELETE FROM [fnAlertInfoUpdate]
WHERE [UserInfoID] = @UserInfoID";

                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                sqlServerConnectionDataSource.CreateParameter("@UserInfoID", user.UserProfile.ID),
                            };
                            sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, dbParameterList);
                        }

                        {
                            string sql = "";

                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                sqlServerConnectionDataSource.CreateParameter("@UserID", user.UserAccount.ID),
                                sqlServerConnectionDataSource.CreateParameter("", DateTime.UtcNow),
                                sqlServerConnectionDataSource.CreateParameter("@WindowsUserName", SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                                sqlServerConnectionDataSource.CreateParameter("@DataSourceUserName", SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)),
                            };
                            sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, dbParameterList);
                        }

                        // The name includes the Azure AD federation suffix when one is configured,
                        // so it matches the principal created for that user.
                        string userName = GetUserName(user, null);

                        // ExistLogin runs inside dbTransaction and so checks the repository
                        // database's principals; the user is dropped only if one with that name
                        // exists.
                        if (ExistLogin(userName, dbTransaction))
                        {
                            var sql = string.Format("DROP USER {0}", FormatUserNameUnicode(userName));
                            int numAffected = sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
                        }

                        if (deleteSqlLogin)
                        {
                            var customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
                            // For a contained user no second connection is made, dbConnectionUser
                            // is null (allowed in a using) and DROP LOGIN runs in the main
                            // transaction. Otherwise a connection from MasterConnectionString with
                            // its own transaction is used.
                            using (var dbConnectionUser = customSecurity.ContainedDatabaseUser ? null : sqlServerConnectionDataSource.CreateDbConnection(MasterConnectionString(false)))
                            {
                                if (dbConnectionUser != null)
                                {
                                    dbConnectionUser.Open();
                                }
                                // With the shared main transaction, commit and rollback are left
                                // to the outer code; only the separate master transaction is
                                // handled here.
                                var dbTransactionUser = dbConnectionUser == null ? dbTransaction : dbConnectionUser.BeginTransaction();
                                try
                                {
                                    var sql = string.Format("DROP LOGIN {0}", FormatUserNameUnicode(userName));
                                    int numAffected = sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransactionUser);

                                    if (!customSecurity.ContainedDatabaseUser)
                                    {
                                        // The login drop is committed before the main transaction.
                                        // If the main commit later fails, the login stays dropped
                                        // while the repository rows are rolled back.
                                        dbTransactionUser.Commit();
                                    }
                                }
                                catch (Exception)
                                {
                                    if (!customSecurity.ContainedDatabaseUser)
                                    {
                                        sqlServerConnectionDataSource.Rollback(dbTransactionUser);
                                    }
                                    throw;
                                }
                            }
                        }

                        dbTransaction.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // The main transaction is rolled back, the error is logged through the
                        // parent and shown to the user prefixed by the delete-failure message.
                        sqlServerConnectionDataSource.Rollback(dbTransaction);
                        Parent.LogError(ex, true);
                        UIService.ShowValidationMessage(MsgResources.UnableToDeleteTheUserCrLfCrLf + ex.Message);
                        return false;
                    }
                }
            }
        }

        public override SubscriptionEntity[] GetSubscriptions(Guid userId)
        {
            // Passing false selects the joined subscription query, which already has a WHERE
            // clause, so the user filter is appended with AND.
            return GetSubscriptions(false, userId);
        }

        /// <summary>
        /// Looks up the login row for a name, matched case-insensitively through UPPER, among
        /// individual users and custom-type group members. It returns the user ID, stored hash,
        /// salt, a type flag and the password format, or null when no row is found or reading
        /// fails.
        /// </summary>
        public override UserLoginData GetUserLoginData(string userName)
        {
            string getUserLoginDataSql;
            // Before schema version 306 the hash sits in a Password column and salt and format are
            // returned as NULL. Newer schemas join the security info rows: type 1 is read as
            // format 0 and type 12 as format 1 with its salt.
            if (SqlServerConnectionDataSource.Upgrader.DatabaseVersion < 306)
            {
                getUserLoginDataSql = @"
SELECT TOP 1 [UserInfoID], [Password], null as [Salt], [SecurityTypeUser], null as [PasswordFormat] 
FROM (
    SELECT [UserInfoID], [Password], 1 as [SecurityTypeUser], [SecurityType] 
    FROM [fnRetrieveUserInfoList]
    WHERE UPPER([LoginName]) = UPPER(@LoginName)
    UNION
    SELECT [UserInfoID], [Password], 0 as [SecurityTypeUser], [SecurityType]
    FROM [fnRetrieveUserGroupInfoUserList]
    WHERE UPPER([LoginName]) = UPPER(@LoginName) AND [SecurityType] = @SecurityType
    ) AS A";
            }
            else
            {
                getUserLoginDataSql = @"
SELECT TOP 1 A.[UserInfoID], B.[Data], B.[Salt], A.[SecurityTypeUser], B.[PasswordFormat] 
FROM (
    SELECT [UserInfoID], 1 as [SecurityTypeUser], [SecurityType] 
    FROM [fnRetrieveUserInfoList]
    WHERE UPPER([LoginName]) = UPPER(@LoginName)
    UNION
    SELECT [UserInfoID], 0 as [SecurityTypeUser], [SecurityType]
    FROM [fnRetrieveUserGroupInfoUserList]
    WHERE UPPER([LoginName]) = UPPER(@LoginName) AND [SecurityType] = @SecurityType
    ) AS A

LEFT JOIN (
SELECT [UserInfoID], [Password] as [Data], null as [Salt], 0 as [PasswordFormat] FROM [fnRetrieveSecurityInfoDetail] WHERE [SecurityInfoType] = 1
UNION
SELECT [UserInfoID], [Data] as [Data], [Salt] as [Salt], 1 as [PasswordFormat] FROM [fnRetrieveSecurityInfoDetail] WHERE [SecurityInfoType] = 12
) AS B ON A.[UserInfoID] = B.[UserInfoID]";
            }
            using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
            {
                dbConnection.Open();
                // @SecurityType restricts the group-member half of the union to custom server
                // users; individual users match on name alone.
                IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                    SqlServerConnectionDataSource.CreateParameter("@LoginName", userName),
                    SqlServerConnectionDataSource.CreateParameter("@SecurityType", ServerUserType.Custom)
                };

                // Opening the connection and executing the reader are outside the try, so those
                // errors reach the caller; only read errors are swallowed.
                using (var reader = SqlServerConnectionDataSource.ExecuteReader(getUserLoginDataSql, dbConnection, dbParameterList))
                {
                    try
                    {
                        // TOP 1 without ORDER BY means that if a name matches both an individual
                        // user and a group member, either row may be returned.
                        if (reader.Read())
                        {
                            // Column 3 holds the constant 1 or 0 from the union and is cast to
                            // ServerUserType, with Unknown when NULL. A NULL format, as old
                            // schemas always return, is read as Legacy.
                            return new UserLoginData()
                            {
                                UserID = reader.GetGuid(0),
                                PasswordHash = DataReaderUtils.ReadString(reader, 1),
                                Salt = DataReaderUtils.ReadString(reader, 2),
                                ServerUserType = (ServerUserType)DataReaderUtils.ReadInt(reader, 3, (int)ServerUserType.Unknown),
                                PasswordFormat = (UserEntityPasswordFormat)DataReaderUtils.ReadInt(reader, 4, (int)UserEntityPasswordFormat.Legacy)
                            };
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogSilentError(ex);
                    }
                }
            }

            return null;
        }

        public override Guid[] GetUsersWithSubscription()
        {
            try
            {
                // Returns each subscribed user ID once, in ascending order; on any error it is
                // logged through the parent and null is returned instead of an empty array.
                return SqlServerConnectionDataSource.GetData(@"
SELECT DISTINCT [UserInfoID] FROM [fnRetrieveEventSubscriptionList] ORDER BY [UserInfoID]
").Rows.Cast<System.Data.DataRow>().Select(c => (Guid)c[0]).ToArray();
            }
            catch (Exception ex)
            {
                Parent.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Sets a new password without knowing the old one, for SQL users through ALTER LOGIN or
        /// ALTER USER and for custom users by storing a fresh hash. Integrated SQL users and other
        /// types return false; errors roll back, are logged and return false.
        /// </summary>
        public override bool ResetPassword(UserEntity user, string newPassword)
        {
            var sqlServerConnectionDataSource = SqlServerConnectionDataSource;

            if (null == sqlServerConnectionDataSource)
            {
                return false;
            }

            var customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
            // Same rule as in ChangePassword: only a non-contained SQL user is altered at login
            // level, and that choice also decides which database the connection opens in.
            bool useMasterDatabase = !customSecurity.ContainedDatabaseUser && user.UserSecurity.ServerUserType == ServerUserType.SQLUser;
            using (var dbConnection = sqlServerConnectionDataSource.CreateDbConnection(null, useMasterDatabase))
            {
                dbConnection.Open();
                using (var dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        switch (user.UserSecurity.ServerUserType)
                        {
                            case ServerUserType.SQLUser:
                                {
                                    // A SQL user that authenticates through integrated security
                                    // has no password to reset.
                                    if (customSecurity.IntegratedSecurity)
                                    {
                                        return false;
                                    }

                                    // For a login named bob and the password a'b this produces
                                    // ALTER LOGIN [bob] WITH PASSWORD = 'a''b'; a contained or
                                    // non-master target uses USER instead.
                                    string sql = string.Format(@"ALTER {2} {0} WITH PASSWORD = '{1}'", FormatUserNameUnicode(user.UserSecurity.Name),
                                        newPassword.Replace("'", "''"), (useMasterDatabase ? "LOGIN" : "USER"));

                                    int nbRowsAffected = sqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
                                    if (IsUserMustChangePasswordAtNextLogonSupported)
                                    {
                                        IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                                sqlServerConnectionDataSource.CreateParameter("@UserID", user.UserAccount.ID),
                                                sqlServerConnectionDataSource.CreateParameter("@UserMustChangePasswordAtNextLogon", false)
                                            };

                                        // When the connection targets master, the flag rows are
                                        // written through the overload without dbTransaction, so
                                        // they are not part of this transaction's commit or
                                        // rollback. Otherwise they are enlisted in it.
                                        if (useMasterDatabase)
                                        {
                                            nbRowsAffected = sqlServerConnectionDataSource.ExecuteNonQuery(@"
DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 6 -- (OfflineUserMustChangePasswordYesNo)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID], [SecurityInfoType], [BoolData])
VALUES(@UserID, 6, @UserMustChangePasswordAtNextLogon)", dbParameterList);
                                        }
                                        else
                                        {
                                            nbRowsAffected = sqlServerConnectionDataSource.ExecuteNonQuery(@"
DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 6 -- (OfflineUserMustChangePasswordYesNo)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID], [SecurityInfoType], [BoolData])
VALUES(@UserID, 6, @UserMustChangePasswordAtNextLogon)", dbTransaction, dbParameterList);
                                        }
                                    }

                                    dbTransaction.Commit();
                                    return true;
                                }

                            case ServerUserType.Custom:
                                {
                                    string passwordHashed;

                                    var passwordEncrypted = newPassword;
                                    // After the call passwordEncrypted holds the hash and
                                    // passwordHashed holds the salt, which is null for the
                                    // Advanced format.
                                    EncryptPassword(ref passwordEncrypted, out passwordHashed);

                                    // Schemas with next-logon support get the hash (type 4), the
                                    // cleared flag (type 6) and the format (type 7) rows; older
                                    // ones only the hash row.
                                    if (IsUserMustChangePasswordAtNextLogonSupported)
                                    {
                                        IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                            sqlServerConnectionDataSource.CreateParameter("@DBUserPwd", passwordEncrypted),
                                            sqlServerConnectionDataSource.CreateParameter("@PwdType", passwordHashed),
                                            sqlServerConnectionDataSource.CreateParameter("@UserID", user.UserAccount.ID),
                                            sqlServerConnectionDataSource.CreateParameter("@UserMustChangePasswordAtNextLogon", false),
                                            sqlServerConnectionDataSource.CreateParameter("@PasswordFormat", DefaultUserEntityPasswordFormat)
                                        };

                                        int nbRowsAffected = sqlServerConnectionDataSource.ExecuteNonQuery(@"
DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 4 -- (OfflineUserCustomHashPassword)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[StringData1],[StringData2]) VALUES(@UserID, 4, @DBUserPwd, @PwdType)

DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 6 -- (OfflineUserMustChangePasswordYesNo)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[BoolData]) VALUES(@UserID, 6, @UserMustChangePasswordAtNextLogon)

DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 7 -- (OfflineUserDataPasswordFormat)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[IntData]) VALUES(@UserID, 7, @PasswordFormat)", dbTransaction, dbParameterList);
                                    }
                                    else
                                    {
                                        IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                            sqlServerConnectionDataSource.CreateParameter("@DBUserPwd", passwordEncrypted),
                                            sqlServerConnectionDataSource.CreateParameter("@PwdType", passwordHashed),
                                            sqlServerConnectionDataSource.CreateParameter("@UserID", user.UserAccount.ID)
                                        };
                                        int nbRowsAffected = sqlServerConnectionDataSource.ExecuteNonQuery(@"
DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserID AND [SecurityInfoType] = 4 -- (OfflineUserCustomHashPassword)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([UserInfoID],[SecurityInfoType],[StringData1],[StringData2]) VALUES(@UserID, 4, @DBUserPwd, @PwdType)", dbTransaction, dbParameterList);
                                    }
                                    dbTransaction.Commit();
                                    return true;
                                }

                            default:
                                // Any other server user type returns false; the transaction is
                                // disposed uncommitted.
                                return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from either branch roll back the transaction and are logged at
                        // debug level; the caller only sees false.
                        sqlServerConnectionDataSource.Rollback(dbTransaction);
                        LogManager.LogDebug(ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a custom user's password hash inside the caller's transaction, which the caller
        /// commits. An empty or null password stores null hash and salt. The affected row count is
        /// not checked, so a missing user row goes unnoticed.
        /// </summary>
        public void SavePassword(UserEntity user, string password, IDbTransaction dbTransaction)
        {
            string passwordType = null;
            if (!string.IsNullOrEmpty(password))
            {
                // The password is replaced by its hash; passwordType actually receives the salt,
                // or null for the Advanced format.
                EncryptPassword(ref password, out passwordType);
            }
            else
            {
                password = null;
            }

            string updatePasswordSql;
            IDbDataParameter[] updatePasswordDataParameters;
            // Schemas before version 306 keep the hash and salt in the Users table and ignore the
            // password format.
            if (SqlServerConnectionDataSource.Upgrader.DatabaseVersion < 306)
            {
                updatePasswordSql = @"UPDATE [Users] set [PasswordHash] = @PasswordHash, [Salt] = @Salt where [UserInfoID] = @UserInfoID";

                updatePasswordDataParameters = new IDbDataParameter[]
                {
                    SqlServerConnectionDataSource.CreateParameter("@PasswordHash", password),
                    SqlServerConnectionDataSource.CreateParameter("@Salt", passwordType),
                    SqlServerConnectionDataSource.CreateParameter("@UserInfoID", user.UserAccount.ID),
                };
            }

            else
            {
                // Both possible row types (1 and 12) are removed, then one row is inserted: type 1
                // when @PasswordFormat is 0, otherwise 12. This matches GetUserLoginData, which
                // reads type 1 as format 0 and type 12 as format 1; the hash fills both Password
                // and Data.
                updatePasswordSql = @"
DELETE FROM [fnRetrieveSecurityInfoDetail] WHERE [UserID] = @UserInfoID AND ([SecurityInfoType] = 1 OR [SecurityInfoType] = 12)
INSERT INTO [fnRetrieveSecurityInfoDetail] ([SecurityInfoType], [Password], [Data], [Salt], [IntData], [UserInfoID])
VALUES(IIF(@PasswordFormat = 0, 1, 12), @PasswordHash, @PasswordHash, @Salt, @PasswordFormat, @UserInfoID)";

                updatePasswordDataParameters = new IDbDataParameter[]
                {
                    SqlServerConnectionDataSource.CreateParameter("@PasswordHash", password),
                    SqlServerConnectionDataSource.CreateParameter("@Salt", passwordType),
                    SqlServerConnectionDataSource.CreateParameter("@PasswordFormat", DefaultUserEntityPasswordFormat),
                    SqlServerConnectionDataSource.CreateParameter("@UserInfoID", user.UserAccount.ID),
                };
            }

            int result = SqlServerConnectionDataSource.ExecuteNonQuery(updatePasswordSql, dbTransaction, updatePasswordDataParameters);
        }

        public override SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
            {
                dbConnection.Open();
                // RepeatableRead keeps the rows read by each existence check in SaveSubscription
                // locked until the commit, so the add-or-update choice stays valid while the batch
                // is written.
                using (var dbTransaction = dbConnection.BeginTransaction(IsolationLevel.RepeatableRead))
                {
                    // ToArray forces every save to run before Commit. SaveSubscription catches its
                    // own errors, so the commit happens even when some items report Fail, and the
                    // results keep the input order.
                    var result = subscriptions.Select(c => SaveSubscription(dbTransaction, c)).ToArray();
                    dbTransaction.Commit();
                    return result;
                }
            }
        }

        /// <summary>
        /// Serialises the two-factor settings into a SecurityKeyInfo XML document and writes it to
        /// the user's security row. Errors are logged and give false; true is returned even when no
        /// row matched.
        /// </summary>
        public override bool SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            var sqlParemeter = new List<IDbDataParameter>();
            var info = new Info.SecurityKeyInfo();
            info.UserInfoID = userSecurityEntityID;
            info.TwoFactorInfo = twoFactorInfo;
            sqlParemeter.Add(SqlServerConnectionDataSource.CreateParameter("@TwoFactorInfo", info.ToXml()));
            sqlParemeter.Add(SqlServerConnectionDataSource.CreateParameter("@UserInfoID", userSecurityEntityID));
            try
            {
                var ret = SqlServerConnectionDataSource.ExecuteNonQuery(
@"UPDATE 
   [UsersSecurity]
 SET
  [TwoFactorInfo] = @TwoFactorInfo
WHERE
  [UserInfoID]=@UserInfoID"
                    , sqlParemeter.ToArray());
            }
            catch (Exception ex)
            {
                var ret = Parent.LogError(ex, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Partial saves are handled first. Role runs SaveUserRepository and Password runs
        /// SaveUserSerials, each removing its flag. If no flags remain, the last partial result is
        /// returned; otherwise the partial result is discarded and the full save runs. For example,
        /// Role|Password returns the SaveUserSerials result.
        /// </summary>
        public override SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SaveUserInfoCustomData saveUserInfoCustomData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            if (saveElement != SaveUserElement.All)
            {
                SaveDataRowResult result = SaveDataRowResult.Fail;

                if ((saveElement & SaveUserElement.Role) == SaveUserElement.Role)
                {
                    result = SaveUserRepository(user);
                    // Subtracting is safe because the bit was just tested as set; it is the same
                    // as clearing that flag.
                    saveElement -= SaveUserElement.Role;
                }
                if ((saveElement & SaveUserElement.Password) == SaveUserElement.Password)
                {
                    result = SaveUserSerials(user);
                    saveElement -= SaveUserElement.Password;
                }
                // If we processed all the special case, return
                if (saveElement == SaveUserElement.None)
                {
                    return result;
                }
            }

            // Azure and regular servers get separate flows. The custom data is cast with `as`, so
            // any other type arrives as null and the callee returns Fail.
            if (IsSqlAzure)
            {
                return SaveUserAzureSql(user, editMode, password, saveUserInfoCustomData as SaveUserInfoAdvancedCustomData, userGroupInfos);
            }
            else
            {
                return SaveUserRegular(user, editMode, password, saveUserInfoCustomData as SaveUserInfoAdvancedCustomData, userGroupInfos);
            }
        }

        /// <summary>
        /// Sets or clears the flag that makes the user re-enrol two-factor authentication; failures
        /// are logged through the parent and not reported to the caller.
        /// </summary>
        public override void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            List<IDbDataParameter> sqlParemeter = new List<IDbDataParameter>();
            sqlParemeter.Add(SqlServerConnectionDataSource.CreateParameter("@ResetTwoFactor", resetTwoFactor));
            sqlParemeter.Add(SqlServerConnectionDataSource.CreateParameter("@UserInfoID", userID));
            try
            {
                var ret = SqlServerConnectionDataSource.ExecuteNonQuery(
@"UPDATE 
   [UserProfiles]
 SET
  [ResetTwoFactor] = @ResetTwoFactor
WHERE
  [UserInfoID]=@UserInfoID"
                    , sqlParemeter.ToArray());
            }
            catch (Exception ex)
            {
                var ret = Parent.LogError(ex, true);
            }
        }

        /// <summary>
        /// Checks for supported server user types
        /// </summary>
        /// <returns></returns>
        public override ServerUserType[] SupportedServerUserTypes()
        {
            // Without a SQL Server parent the base list is used; with an override security manager
            // its list wins. Otherwise Azure offers SQL, custom and integrated users, and other
            // servers only SQL and custom users.
            if (SqlServerConnectionDataSource == null)
            {
                return base.SupportedServerUserTypes();
            }
            var sqlSource = SqlServerConnectionDataSource;

            if (sqlSource == null)
            {
                return base.SupportedServerUserTypes();
            }

            if (sqlSource.SecurityManagerOverride == null)
            {
                if (sqlSource.SqlAzure)
                {
                    return new ServerUserType[] { ServerUserType.SQLUser, ServerUserType.Custom, ServerUserType.Integrated };
                }
                else
                {
                    return new ServerUserType[] { ServerUserType.SQLUser, ServerUserType.Custom };
                }
            }

            return sqlSource.SecurityManagerOverride.SupportedServerUserTypes();
        }

        /// <summary>
        /// Resets the value in StringData3 of each user's custom-password row (type 4) to '0' in
        /// one transaction. If any update fails, every user is rolled back and the error is shown.
        /// An empty array commits nothing and returns Success.
        /// </summary>
        public override SaveDataRowResult UnlockUsers(string[] users)
        {
            using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
            {
                dbConnection.Open();
                using (var dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        foreach (var user in users)
                        {
                            string sql = @"UPDATE [fnRetrieveSecurityInfoDetail] SET [StringData3] = '0' WHERE [SecurityInfoType] = 4 AND [UserInfoID] = @UserInfoID";
                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                SqlServerConnectionDataSource.CreateParameter("@UserInfoID", user)
                            };
                            int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, dbParameterList);
                        }
                        dbTransaction.Commit();
                        return SaveDataRowResult.Success;
                    }
                    catch (Exception ex)
                    {
                        SqlServerConnectionDataSource.Rollback(dbTransaction);
                        Parent.LogError(ex, true);
                        UIService.ShowValidationMessage(MsgResources.UnableToSaveTheGroupCrLfCrLf + ex.Message);
                        return SaveDataRowResult.Fail;
                    }
                }
            }
        }

        /// <summary>
        /// Renames a user's server principal. Only custom users and non-integrated SQL users are
        /// accepted. The current login name is read from UsersSecurity before the rename, and for
        /// SQL users the principal is renamed with ALTER … WITH NAME. Custom users only read and
        /// commit, returning true.
        /// </summary>
        public override bool UpdateUserName(UserEntity user)
        {
            if (null == user)
            {
                return false;
            }
            if (user.UserSecurity.ServerUserType != ServerUserType.Custom)
            {
                // Anything other than a custom user must be a SQL user without integrated
                // security, because other principals cannot be renamed this way.
                if (user.UserSecurity.ServerUserType != ServerUserType.SQLUser || (user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity()).IntegratedSecurity)
                {
                    return false;
                }
            }

            using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
            {
                dbConnection.Open();
                using (var dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        IList<IDbDataParameter> dbParameterList = new List<IDbDataParameter>();
                        dbParameterList.Add(SqlServerConnectionDataSource.CreateParameter("@NewLoginName", user.UserSecurity.Name));
                        dbParameterList.Add(SqlServerConnectionDataSource.CreateParameter("@UserInfoID", user.UserSecurity.ID));

                        // The old name must be read before the rename, since
                        // user.UserSecurity.Name already holds the new one.
                        var currentUserLogin = SqlServerConnectionDataSource.ExecuteScalar<string>(@"SELECT [LoginName] FROM [UsersSecurity] WHERE [UserInfoID] = @UserInfoID", dbTransaction, dbParameterList.ToArray());

                        if (user.UserSecurity.ServerUserType == ServerUserType.SQLUser)
                        {
                            // A contained user is renamed with ALTER USER and everything else with
                            // ALTER LOGIN. Both names are bracket-quoted, so [old] is renamed to
                            // [new].
                            var execQuery = string.Format(@"ALTER {0} {1} WITH NAME = {2}",
                                (user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity()).ContainedDatabaseUser ? "USER" : "LOGIN",
                                FormatUserNameUnicode(currentUserLogin), FormatUserNameUnicode(user.UserSecurity.Name));
                            SqlServerConnectionDataSource.ExecuteNonQuery(execQuery, dbTransaction);
                        }
                        dbTransaction.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Any error rolls back, is logged silently and returns false, so the
                        // caller cannot tell which step failed.
                        dbTransaction.Rollback();
                        LogManager.LogSilentError(ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts without checking on Azure when the login mode is custom or Azure AD password,
        /// and off Azure when it is Azure AD default. These are the modes named in
        /// OfflinePasswordValidationWarning; all other cases go to the base validation.
        /// </summary>
        public override bool ValidateOfflinePassword(SecurityInfo securityInfo)
        {
            if (IsSqlAzure)
            {
                if (SqlServerConnectionDataSource.LoginMode == SqlServerLoginMode.Custom || SqlServerConnectionDataSource.LoginMode == SqlServerLoginMode.AzureActiveDirectoryPassword)
                {
                    return true;
                }
            }

            if (!IsSqlAzure)
            {
                if (SqlServerConnectionDataSource.LoginMode == SqlServerLoginMode.AzureActiveDirectoryDefault)
                {
                    return true;
                }
            }

            return base.ValidateOfflinePassword(securityInfo);
        }

        /// <summary>
        /// Checks a typed password against the data from GetUserLoginData. Legacy hashes the
        /// password with the stored salt using DefaultHashPasswordType and compares the strings
        /// exactly, case included. Advanced delegates to AdvancedEncryptionManager's verifier; any
        /// other format fails.
        /// </summary>
        public bool ValidateUserPassword(UserLoginData loginData, SecureString password)
        {
            if (loginData.PasswordFormat == UserEntityPasswordFormat.Legacy)
            {
                var hexProviderHash = EncryptionManager.HashPassword(StringUtils.FromSecureString(password), loginData.Salt, DefaultHashPasswordType);
                return loginData.PasswordHash == hexProviderHash;
            }
            else if (loginData.PasswordFormat == UserEntityPasswordFormat.Advanced)
            {
                return AdvancedEncryptionManager.VerifyHashedPassword(loginData.PasswordHash, StringUtils.FromSecureString(password));
            }

            return false;
        }
        #endregion

        #region Internal Method
        internal override string ModifyDatatbaseUserName(string fullUserName)
        {
            // Null or empty names are returned unchanged so callers can pass them through without
            // checks.
            if (string.IsNullOrEmpty(fullUserName))
            {
                return fullUserName;
            }
            if (IsSqlAzure)
            {
                // On Azure the name is cut at '@' by StringUtils.TrimAfter, matching the bare
                // login name ChangePassword derives for Azure.
                return StringUtils.TrimAfter(fullUserName, "@", true);
            }
            else
            {
                return fullUserName;
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]" and
        /// is read by SQL Server as one identifier. Null or empty input is returned as is.
        /// </summary>
        private static string FormatUserNameUnicode(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return userName;
            }
            return "[" + userName.Replace("]", "]]") + "]";
        }

        private static string GetUserName(UserEntity user, CustomSecurity customSecurity = null)
        {
            if (null == user)
            {
                return null;
            }

            if (string.IsNullOrEmpty(user.UserSecurity.Name))
            {
                return null;
            }

            var secret = user.UserSecurity.Name;
            // An explicitly passed CustomSecurity takes precedence, so callers that already loaded
            // it avoid a second lookup.
            customSecurity = customSecurity ?? user.UserSecurity.GetCustomSecurityObject();

            if (customSecurity == null)
            {
                return secret;
            }

            if (string.IsNullOrEmpty(customSecurity.AzureADFederation))
            {
                return secret;
            }

            return string.Format("{0}@{1}", secret.Replace("@", "%40"), customSecurity.AzureADFederation);
        }

        private void CreateOrAlterContainedLogin(string userName, string password, bool integratedSecurity, IDbConnection connection)
        {
            // Always creates the contained principal on the given connection without a
            // transaction, through the shared CreateOrAlterLogin path.
            CreateOrAlterLogin(true, userName, password, integratedSecurity, connection, null);
        }

        private void CreateContainedDatabaseUser(bool containedDatabaseUser, string userName, IDbConnection connection, IDbTransaction dbTransaction = null)
        {
            // For a non-contained user nothing is executed; the call only logs and returns.
            if (!containedDatabaseUser)
            {
                LogManager.LogSilentError("");
                return;
            }

            string sql = string.Format("", FormatUserNameUnicode(userName));
            // Without a transaction the command runs directly on the supplied connection; with one
            // it is enlisted in that transaction and the connection argument is ignored.
            if (dbTransaction == null)
            {
                int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, connection, null);
                return;
            }
            int numAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null);
        }

        /// <summary>
        /// Builds a CREATE statement for a database USER when containedDatabaseUser is true and a
        /// server LOGIN otherwise. Integrated users come from the external provider; others get the
        /// password with single quotes doubled, so a null password fails on Replace. The statement
        /// runs on the connection or, when given, in the override transaction.
        /// </summary>
        private void CreateOrAlterLogin(bool containedDatabaseUser, string userName, string password, bool integratedSecurity, IDbConnection connection, IDbTransaction overrideTransaction)
        {
            string action = containedDatabaseUser ? @"USER" : "LOGIN";
            string sql;
            if (integratedSecurity)
            {
                sql = $@"CREATE {action} {FormatUserNameUnicode(userName)} FROM EXTERNAL PROVIDER";
            }
            else
            {
                sql = $@"CREATE {action} {FormatUserNameUnicode(userName)} WITH PASSWORD = '{password.Replace("'", "''")}'";
            }

            if (overrideTransaction == null)
            {
                int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, connection, null);
                return;
            }
            int numAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, overrideTransaction, null);
        }

        private void CreateSqlLoginAndUser(string userName, IDbConnection connection, IDbTransaction dbTransaction = null)
        {
            // Same dispatch as CreateContainedDatabaseUser: run on the connection when there is no
            // transaction, otherwise inside the transaction.
            string sql = string.Format("", FormatUserNameUnicode(userName));
            if (dbTransaction == null)
            {
                int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, connection, null);
                return;
            }
            int numAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null);
        }

        /// <summary>
        /// Hashes in place according to DefaultUserEntityPasswordFormat. Legacy generates a new
        /// salt and hashes with DefaultHashPasswordType; Advanced hashes and sets salt to null. For
        /// any other format the password is left as passed and salt is null.
        /// </summary>
        private void EncryptPassword(ref string password, out string salt)
        {
            if (DefaultUserEntityPasswordFormat == UserEntityPasswordFormat.Legacy)
            {
                salt = EncryptionUtils.GenerateSalt();
                password = EncryptionUtils.HashPassword(password, salt, DefaultHashPasswordType);
                return;
            }

            if (DefaultUserEntityPasswordFormat == UserEntityPasswordFormat.Advanced)
            {
                password = AdvancedEncryptionManager.HashPassword(password);
            }
            salt = null;
        }

        /// <summary>
        /// Picks the format argument for membership or non-membership and fills positions 0, 1 and
        /// 2 with that action, the role name and the bracket-quoted user name.
        /// </summary>
        private string BuildRoleMembershipSql(bool isMember, string roleName, string userName)
        {
            string sql = "";
            string action;
            if (!isMember)
            {
                action = "";
            }
            else
            {
                action = "";
            }
            return string.Format(sql, action, roleName, FormatUserNameUnicode(userName));
        }

        /// <summary>
        /// Asks the server for the name, returning null after a debug-level log on any error.
        /// CurrentLoggedUserName then falls back to the Windows user name.
        /// </summary>
        private string GetWindowsUserName()
        {
            try
            {
                return SqlServerConnectionDataSource.ExecuteScalar<string>("");
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
            }
            return null;
        }

        /// <summary>
        /// Builds the subscription query and appends optional filters. Passing true selects the
        /// plain list without WHERE; false selects the join with its WHERE. Each filter is added
        /// with AND or WHERE as needed. It returns null on no rows or on error, and skips rows that
        /// GetSubscription rejects.
        /// </summary>
        private SubscriptionEntity[] GetSubscriptions(bool addWhereClause, Guid? userID = null, EventSubscriptionType? eventType = null)
        {
            try
            {
                string sqlQuery = addWhereClause ? @"SELECT * FROM [fnRetrieveEventSubscriptionList]" : @"
SELECT sec.*, sub.[ID], sub.[IsAdd], sub.[IsEdit], sub.[IsDelete], sub.[FilterID], sub.[IsActive], sub.[Filter]
FROM [fnRetrieveSecurityEntityList] as sec, [fnRetrieveEventSubscriptionList] as sub
WHERE sub.[UserInfoID] = sec.[SecurityEntityID]";
                // The joined query already ends in a WHERE clause, so the first filter appended to
                // it must start with AND.
                bool hasWhereClause = !addWhereClause;
                var parameters = new List<IDbDataParameter>();
                if (userID.HasValue)
                {
                    // With the joined query and a user ID this appends "AND (sub.[UserInfoID] =
                    // @UserInfoID)", and the parameter is typed as a uniqueidentifier.
                    sqlQuery = string.Format("{0} {1} (sub.[{2}] = @{2})", sqlQuery, (hasWhereClause ? "AND" : "WHERE"), "UserInfoID");
                    var userIDParm = new SqlParameter("@UserInfoID", System.Data.SqlDbType.UniqueIdentifier);
                    userIDParm.Value = userID.Value;
                    parameters.Add(userIDParm);
                    hasWhereClause = true;
                }
                if (eventType.HasValue)
                {
                    // The event type is compared by its enum name, sent as an NVarChar parameter.
                    sqlQuery = string.Format("{0} {1} (sub.[{2}] = @{2})", sqlQuery, (hasWhereClause ? "AND" : "WHERE"), "EventSubscriptionType");
                    var eventTypePar = new SqlParameter("@EventSubscriptionType", System.Data.SqlDbType.NVarChar);
                    eventTypePar.Value = eventType.Value.ToString();
                    parameters.Add(eventTypePar);
                }


                var subscriptions = SqlServerConnectionDataSource.GetData(sqlQuery, parameters.ToArray());

                // No rows gives null rather than an empty array, so callers must handle null for
                // "no subscriptions".
                if (null == subscriptions || subscriptions.Rows.Count == 0)
                {
                    return null;
                }

                var list = new List<SubscriptionEntity>();
                foreach (DataRow row in subscriptions.Rows)
                {
                    var entity = GetSubscription(row);
                    if (null != entity)
                    {
                        list.Add(entity);
                    }
                }
                return list.ToArray();
            }
            catch (Exception ex)
            {
                Parent.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Grants or revokes membership depending on whether the user can add or is an
        /// administrator. Errors are only logged, so the following role steps still run.
        /// </summary>
        private void AssignAddRole(UserEntity user, IDbTransaction dbTransaction, string userSecurityName)
        {
            try
            {
                var sql = BuildRoleMembershipSql(user.UserSecurity.CanAdd || user.UserSecurity.IsAdministrator, "", userSecurityName);

                var nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
            }
            catch (Exception ex)
            {
                LogManager.LogInfo("", System.Environment.NewLine, ex.Message);
            }
        }

        private void DropDatabaseUser(IDbTransaction dbTransaction, string userSecurityName)
        {
            try
            {
                // DROP USER with the bracket-quoted name. Failure, such as a user that does not
                // exist, is logged and ignored.
                var sql = string.Format(@"
BEGIN
DROP USER {0}
END", FormatUserNameUnicode(userSecurityName));

                SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
            }
            catch (Exception ex)
            {
                LogManager.LogInfo("Unable to CreateUser:", System.Environment.NewLine, ex.Message);
            }
        }

        private void DropUser(UserEntity user, IDbTransaction dbTransaction)
        {
            var customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
            string userSecurityName = GetUserName(user, customSecurity);
            // The command first runs inside the caller's transaction. If it throws, it is retried
            // on a separate connection from MasterConnectionString (which keeps the catalog for
            // contained users and clears it otherwise), with the name quote-doubled instead of
            // bracketed.
            try
            {
                string sql = string.Format("", user.UserSecurity.IsAdministrator ? "" : "", FormatUserNameUnicode(userSecurityName));
                SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
            }
            catch (Exception ex)
            {
                try
                {
                    using (var dbConnectionUser = SqlServerConnectionDataSource.CreateDbConnection(MasterConnectionString(customSecurity.ContainedDatabaseUser)))
                    {
                        dbConnectionUser.Open();
                        string sql = string.Format("", user.UserSecurity.IsAdministrator ? "" : "", userSecurityName.Replace("'", "''"));
                        int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbConnectionUser);
                    }
                }
                catch (Exception e)
                {
                    // Both error messages are logged and nothing is rethrown, so
                    // AssignCustomRoleOnDatabase carries on with its next step.
                    LogManager.LogInfo("Unable to DropUser:", System.Environment.NewLine, ex.Message, e.Message);
                }
            }
        }

        private void AssignDeleteRole(UserEntity user, IDbTransaction dbTransaction, string userSecurityName)
        {
            try
            {
                // Administrators are treated as able to delete, whatever CanDelete says.
                bool canDelete = user.UserSecurity.CanDelete || user.UserSecurity.IsAdministrator;
                string sql = BuildRoleMembershipSql(canDelete, "", userSecurityName);
                int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);

                // The second statement's argument depends on a delete-only right: can delete,
                // cannot edit and is not administrator. CanDelete with CanEdit false gives true;
                // adding CanEdit gives false.
                canDelete = canDelete && !user.UserSecurity.CanEdit && !user.UserSecurity.IsAdministrator;
                sql = "";
                sql = string.Format(sql, canDelete ? "" : "", userSecurityName);
                SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
            }
            catch (Exception ex)
            {
                LogManager.LogInfo("", System.Environment.NewLine, ex.Message);
            }
        }

        private void AssignEditRole(UserEntity user, IDbTransaction dbTransaction, string userSecurityName)
        {
            try
            {
                // Administrators are granted edit membership even when CanEdit is false.
                bool canEdit = user.UserSecurity.CanEdit || user.UserSecurity.IsAdministrator;
                string sql = BuildRoleMembershipSql(canEdit, "", userSecurityName);
                SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
            }
            catch (Exception ex)
            {
                LogManager.LogInfo("", System.Environment.NewLine, ex.Message);
            }
        }

        private void CreateDatabaseUser(IDbTransaction dbTransaction, string userSecurityName)
        {
            // Runs in the caller's transaction; failures are logged at info level and swallowed.
            try
            {
                var sql = string.Format("", FormatUserNameUnicode(userSecurityName));

                var nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
            }
            catch (Exception ex)
            {
                LogManager.LogInfo("Unable to CreateUser:", System.Environment.NewLine, ex.Message);
            }
        }

        private void AssignAdministratorRole(UserEntity user, IDbTransaction dbTransaction, string userSecurityName)
        {
            try
            {
                string sql;
                // One of two statements is chosen by the administrator flag, so every save either
                // adds or removes the administrative grant.
                if (user.UserSecurity.IsAdministrator)
                {
                    sql = "";
                    sql = string.Format(sql, FormatUserNameUnicode(userSecurityName));
                    int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
                }
                else
                {
                    sql = "";
                    sql = string.Format(sql, FormatUserNameUnicode(userSecurityName));
                    int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbTransaction);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogInfo("", System.Environment.NewLine, ex.Message);
            }
        }

        /// <summary>
        /// Runs on a plain connection without a transaction, so these statements take effect
        /// independently of any repository transaction. Non-administrators get an extra statement
        /// first; errors are logged at debug level and swallowed.
        /// </summary>
        private void UpdateServerRoles(UserEntity user, IDbConnection dbConnection)
        {
            try
            {
                string userName = FormatUserNameUnicode(GetUserName(user, null));
                string sql;
                if (!user.UserSecurity.IsAdministrator)
                {
                    sql = string.Format("", "", userName, string.Empty, IsSqlAzure ? "" : "");
                    int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbConnection, null);
                }
                sql = string.Format("", "", userName, user.UserSecurity.IsAdministrator ? "" : string.Empty, IsSqlAzure ? "" : "");
                int numAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbConnection, null);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
            }
        }

        private bool GetIsConnectionSecured()
        {
            try
            {
                using (var sqlConnection = SqlServerConnectionDataSource.CreateDbConnection())
                {
                    sqlConnection.Open();
                    using (var reader = SqlServerConnectionDataSource.ExecuteReader("select session_id, connect_time, protocol_type, protocol_version, client_version, client_interface_name, encrypt_option from sys.dm_exec_connections WITH (READPAST) where session_id=@@SPID and protocol_type = 'TSQL'", sqlConnection))
                    {
                        if (reader == null)
                        {
                            return false;
                        }
                        if (reader.Read())
                        {
                            this._connectionProtocoleCache = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
                            // Only an encrypt_option equal to "TRUE", case-insensitively, counts
                            // as secured; "FALSE" or NULL gives false.
                            this._isConnectionSecuredCache = !reader.IsDBNull(6) && string.Equals(reader.GetString(6), "TRUE", StringComparison.OrdinalIgnoreCase);
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                this._connectionProtocoleCache = string.Empty;
                this._isConnectionSecuredCache = false;
                LogManager.LogDebug(ex, false);
                return false;
            }
        }

        /// <summary>
        /// Reports whether a principal with the given name exists. Contained users are assumed to
        /// exist without a query. Otherwise the current database, master, tempdb (both restricted
        /// to type 'U'), RepositoryDB and model are checked in turn, and the first hit returns
        /// true.
        /// </summary>
        private bool GetIsDatabaseUser(bool containedDatabaseUser, string logiName, IDbTransaction dbTransaction)
        {
            if (containedDatabaseUser)
            {
                return true;
            }
            string[] sqlCommands = { "SELECT CAST(COUNT(*) as BIT) FROM [sys].[database_principals] WITH (READPAST) WHERE [name] = @LoginName" ,
            "SELECT CAST(COUNT(*) as BIT) FROM [master].[sys].[database_principals] WITH (READPAST) WHERE [type] = 'U' AND [name] = @LoginName",
            "SELECT CAST(COUNT(*) as BIT) FROM [tempdb].[sys].[database_principals]  WITH (READPAST) WHERE [type] = 'U' AND [name] = @LoginName",
            "SELECT CAST(COUNT(*) as BIT) FROM [RepositoryDB].[sys].[database_principals] WITH (READPAST) WHERE [name] = @LoginName",
            "SELECT CAST(COUNT(*) as BIT) FROM [model].[sys].[database_principals] WITH (READPAST) WHERE [name] = @LoginName"};

            if (IsSqlAzure)
            {
                // Skip(1) removes the first query, the one against the current database, so Azure
                // checks only the named databases.
                sqlCommands = sqlCommands.Skip(1).ToArray();
            }

            List<Exception> exceptions = new List<Exception>();
            bool oneFailed = false;
            foreach (var sqlCommand in sqlCommands)
            {
                try
                {
                    IDbDataParameter[] dbParameterList = new IDbDataParameter[] { SqlServerConnectionDataSource.CreateParameter("@LoginName", logiName) };
                    if (Convert.ToBoolean(SqlServerConnectionDataSource.ExecuteScalar(sqlCommand, dbTransaction, dbParameterList)))
                    {
                        return true;
                    }
                    else
                    {
                        // A query that ran and found nothing marks the result as a definite false,
                        // even if other queries threw.
                        oneFailed = true;
                    }
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
            // Errors are rethrown only when every query threw. For example, master throwing and
            // tempdb returning 0 gives false, and the master error is discarded unlogged.
            if (oneFailed)
            {
                return false;
            }
            if (exceptions.Any())
            {
                exceptions.ForEach(c => LogManager.LogSilentError(c));
                throw exceptions.First();
            }
            return false;
        }

        /// <summary>
        /// Decides whether DeleteUser also drops the server login. The answer is false for RDMS
        /// mode, contained users, custom users and integrated users. An explicit Yes or No setting
        /// is used as is. For Default it checks on a master connection whether a principal exists
        /// and, if so, asks the user.
        /// </summary>
        private bool GetIsDeleteSqlLogin(UserEntity user)
        {
            if (IsRDMSMode) // Sql login is deleted on server side on RDMS mode
            {
                return false;
            }

            var customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
            if (customSecurity.ContainedDatabaseUser)
            {
                // Contained user have no link to the master database, so there should be nothing to delete, don't even bother checking.
                return false;
            }

            if (user.UserSecurity.ServerUserType == ServerUserType.Custom)
            {
                return false;
            }

            // Integrated login, can't be deleted.
            if (user.UserSecurity.ServerUserType == ServerUserType.Integrated)
            {
                return false;
            }

            DefaultBoolean deleteSqlLogin = user.UserSecurity.DeleteSQLLogin;
            // The default behavior is to ask if CurrentUserSqlLogin should be deleted.
            if (deleteSqlLogin != DefaultBoolean.Default)
            {
                return deleteSqlLogin == DefaultBoolean.Yes;
            }

            // Validate if a corresponding sql login exists
            using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection(MasterConnectionString(false)))
            {
                dbConnection.Open();
                // The transaction only wraps read-only checks, so the finally block always rolls
                // it back.
                var dbTransaction = dbConnection.BeginTransaction();
                try
                {
                    // The check uses the plain UserSecurity.Name, not the federated name from
                    // GetUserName.
                    if (!GetIsDatabaseUser(customSecurity.ContainedDatabaseUser, user.UserSecurity.Name, dbTransaction))
                    {
                        return false;
                    }
                }
                finally
                {
                    dbTransaction.Rollback();
                }
            }

            // Ask the user
            return UIService.ShowConfirmationMessage(
                        string.Format(MsgResources.ASqlServerLoginExistsForThisUserDoWantTodeleteSqlLoginX, user.UserSecurity.Name),
                        false, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Does nothing on a null or closed connection. Otherwise it runs the transaction overload
        /// in its own transaction, commits, and on failure logs at debug level and rolls back
        /// without rethrowing.
        /// </summary>
        private void LogoffSqlAzureUser(string login, IDbConnection dbConnection)
        {
            if (dbConnection == null)
            {
                return;
            }
            if (dbConnection.State != ConnectionState.Open)
            {
                return;
            }
            var dbTransaction = dbConnection.BeginTransaction();
            try
            {
                LogoffSqlAzureUser(login, dbTransaction);
                dbTransaction.Commit();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex.Message, DebugLevel.Debug);
                dbTransaction.Rollback();
            }
        }

        /// <summary>
        /// Runs in the caller's transaction; any exception goes back to the connection overload,
        /// which logs it.
        /// </summary>
        private void LogoffSqlAzureUser(string login, IDbTransaction dbTransaction)
        {
            var execQuery = string.Format(@"KILL '{0}' WITH STATUSONLY", FormatUserNameUnicode(login));
            int numAffected = SqlServerConnectionDataSource.ExecuteNonQuery(execQuery, dbTransaction);
        }

        /// <summary>
        /// Saves one subscription inside the batch transaction and reports its outcome. An item
        /// marked Add or Update is re-sorted by whether its ID already exists, so a duplicate Add
        /// becomes an Update. The returned SaveMode keeps the caller's original value.
        /// </summary>
        private SaveInfoItem SaveSubscription(IDbTransaction dbTransaction, SubscriptionEntity subscription)
        {
            var info = new SaveInfoItem()
            {
                ID = subscription.ID,
                SaveMode = subscription.SaveMode,
                Result = SaveResult.Valid
            };

            if (subscription.SaveMode == SaveMode.Add || subscription.SaveMode == SaveMode.Update)
            {
                int? result = SqlServerConnectionDataSource.ExecuteScalar<int?>(@"
SELECT TOP 1 1 FROM [fnRetrieveEventSubscriptionListDetail] WITH (READPAST) WHERE [ID] = @ID
", dbTransaction, SqlServerConnectionDataSource.CreateParameter("@ID", subscription.ID));

                // A row found for the ID yields Update, otherwise Add. The entity's own SaveMode
                // is changed, which the caller can observe.
                subscription.SaveMode = (result.HasValue && result.Value == 1 ? SaveMode.Update : SaveMode.Add);
            }

            try
            {
                // Modes other than Add, Update and Remove execute nothing and are reported as
                // Valid.
                switch (subscription.SaveMode)
                {
                    case SaveMode.Add:
                        {
                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                                SqlServerConnectionDataSource.CreateParameter("@ID", subscription.ID),
                                                SqlServerConnectionDataSource.CreateParameter("@EventSubscriptionType", subscription.EventSubscriptionType.ToString()),
                                                SqlServerConnectionDataSource.CreateParameter("@UserID", subscription.UserID),
                                                SqlServerConnectionDataSource.CreateParameter("@IsActive", subscription.IsActive),
                                                SqlServerConnectionDataSource.CreateParameter("@IsAdd", subscription.IsAdd),
                                                SqlServerConnectionDataSource.CreateParameter("@IsEdit", subscription.IsEdit),
                                                SqlServerConnectionDataSource.CreateParameter("@IsDelete", subscription.IsDelete),
                                                SqlServerConnectionDataSource.CreateParameter("@Filter", subscription.Filter),
                                                SqlServerConnectionDataSource.CreateParameter("@FilterID", subscription.FilterID)
                                };

                            SqlServerConnectionDataSource.ExecuteNonQuery(@"
INSERT INTO [fnRetrieveEventSubscriptionListDetail]([ID],[EventSubscriptionType],[UserID],[IsActive],[IsAdd],[IsEdit],[IsDelete],[Filter],[FilterID])
VALUES(@ID, @EventSubscriptionType, @UserID, @IsActive, @IsAdd, @IsEdit, @IsDelete, @Filter, @FilterID)", dbTransaction, dbParameterList);

                            break;
                        }
                    case SaveMode.Update:
                        {
                            IDbDataParameter[] dbParameterList = new IDbDataParameter[] {
                                                SqlServerConnectionDataSource.CreateParameter("@ID", subscription.ID),
                                                SqlServerConnectionDataSource.CreateParameter("@IsActive", subscription.IsActive),
                                                SqlServerConnectionDataSource.CreateParameter("@IsAdd", subscription.IsAdd),
                                                SqlServerConnectionDataSource.CreateParameter("@IsEdit", subscription.IsEdit),
                                                SqlServerConnectionDataSource.CreateParameter("@IsDelete", subscription.IsDelete),
                                                SqlServerConnectionDataSource.CreateParameter("@Filter", subscription.Filter),
                                                SqlServerConnectionDataSource.CreateParameter("@FilterID", subscription.FilterID)
                                };

                            SqlServerConnectionDataSource.ExecuteNonQuery(@"
UPDATE [fnRetrieveEventSubscriptionListDetail] SET [IsActive] = @IsActive, [IsAdd] = @IsAdd, [IsEdit] = @IsEdit, [IsDelete] = @IsDelete, [Filter] = @Filter, [FilterID] = @FilterID
WHERE [ID] = @ID
", dbTransaction, dbParameterList);

                            break;
                        }
                    case SaveMode.Remove:
                        {
                            int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(@"
DELETE FROM [fnRetrieveEventSubscriptionListDetail] WHERE [ID] = @ID
", dbTransaction, SqlServerConnectionDataSource.CreateParameter("@ID", subscription.ID));

                            break;
                        }
                }
                return info;
            }
            catch (Exception ex)
            {
                // The error is logged and recorded as Fail on this item only; the transaction is
                // left open so SaveSubscriptions can still commit the other items.
                Parent.LogError(ex, true);

                info.Result = SaveResult.Fail;
                return info;
            }
        }

        /// <summary>
        /// Saves a user on Azure SQL in stages, each on its own connection. It decides whether a
        /// login exists, creates a login or contained user when needed, checks for a database
        /// principal and creates one by user type, then writes the repository rows through
        /// SaveUserInfo. Any stage failure is handed to ProcessUnableToSaveUserInfo and ends the
        /// save.
        /// </summary>
        private SaveDataRowResult SaveUserAzureSql(UserEntity user, bool editMode, string password, SaveUserInfoAdvancedCustomData saveUserInfoCustomData, Guid[] userGroupInfos)
        {
            if (saveUserInfoCustomData == null)
            {
                return SaveDataRowResult.Fail;
            }

            var customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
            // The login must be looked up only when a login is requested for a SQL user. Then
            // hasLogin starts as the contained flag; otherwise it is true. For example,
            // CreateLogin with a non-contained SQL user gives false and triggers the check below.
            bool hasLogin = saveUserInfoCustomData.CreateLogin && user.UserSecurity.ServerUserType != ServerUserType.Integrated && user.UserSecurity.ServerUserType != ServerUserType.Custom
                ? customSecurity.ContainedDatabaseUser
                : true;
            // Custom users have no server principal, so all principal creation below is skipped
            // for them.
            bool isNewUserOrWindowsAdmin = user.UserSecurity.ServerUserType == ServerUserType.Custom;

            var userName = GetUserName(user, customSecurity);

            if (!hasLogin)
            {
                using (var dbConnectionUser = SqlServerConnectionDataSource.CreateDbConnection(MasterConnectionString(customSecurity.ContainedDatabaseUser)))
                {
                    dbConnectionUser.Open();
                    using (var dbTransactionUser = dbConnectionUser.BeginTransaction())
                    {
                        try
                        {
                            // In edit mode the login is taken as existing without a query; for new
                            // users GetIsDatabaseUser decides.
                            hasLogin = editMode || GetIsDatabaseUser(customSecurity.ContainedDatabaseUser, userName, dbTransactionUser);
                            dbTransactionUser.Commit();
                        }
                        catch (Exception ex)
                        {
                            return ProcessUnableToSaveUserInfo(dbTransactionUser, ex);
                        }
                    }
                }
            }

            // create login and assign password
            if (!hasLogin)
            {
                if (saveUserInfoCustomData.CreateLogin)
                {
                    // An empty password is accepted only for integrated security, which needs
                    // none; otherwise the user is told and the save fails.
                    if (string.IsNullOrEmpty(password))
                    {
                        if (!saveUserInfoCustomData.IntegratedSecurity)
                        {
                            UIService.ShowValidationMessage(MsgResources.UnableToAddTheUserNoPasswordSpecified);
                            return SaveDataRowResult.Fail;
                        }
                    }

                    using (var dbConnectionUser = SqlServerConnectionDataSource.CreateDbConnection(MasterConnectionString(customSecurity.ContainedDatabaseUser)))
                    {
                        dbConnectionUser.Open();
                        try
                        {
                            CreateOrAlterLogin(customSecurity.ContainedDatabaseUser, userName, password, saveUserInfoCustomData.IntegratedSecurity, dbConnectionUser, null);
                        }
                        catch (Exception ex)
                        {
                            // The existing comment's error is taken to mean the principal already
                            // exists, so the save continues and the database-user step is skipped.
                            if (ErrorManager.IsSQLException(ex, 33151)) // A mapping between the login and the user cannot be established
                            {
                                hasLogin = true;
                                isNewUserOrWindowsAdmin = true;
                            }
                            else
                            {
                                return ProcessUnableToSaveUserInfo(ex);
                            }
                        }
                    }
                }
            }

            // From here the flag also means "database principal already exists": ExistLogin checks
            // the repository database, and a found principal skips creation.
            if (!isNewUserOrWindowsAdmin)
            {
                using (var dbConnectionUser = SqlServerConnectionDataSource.CreateDbConnection())
                {
                    dbConnectionUser.Open();
                    using (var dbTransactionUser = dbConnectionUser.BeginTransaction())
                    {
                        try
                        {
                            isNewUserOrWindowsAdmin = ExistLogin(userName, dbTransactionUser);
                            dbTransactionUser.Commit();
                        }
                        catch (Exception ex)
                        {
                            return ProcessUnableToSaveUserInfo(dbTransactionUser, ex);
                        }
                    }
                }
            }

            // create database user
            if (!isNewUserOrWindowsAdmin)
            {
                using (var dbConnectionUser = SqlServerConnectionDataSource.CreateDbConnection())
                {
                    dbConnectionUser.Open();
                    try
                    {
                        // Integrated users get a contained user from the external source,
                        // contained SQL users get a user with a password, and other SQL users get
                        // the login-and-user command when a login was requested.
                        if (user.UserSecurity.ServerUserType == ServerUserType.Integrated)
                        {
                            CreateContainedDatabaseUser(customSecurity.ContainedDatabaseUser, userName, dbConnectionUser, null);
                        }
                        else if (customSecurity.ContainedDatabaseUser)
                        {
                            // Setting hasLogin to false also stops SaveUserInfo from showing the
                            // "password can't be set" message, since this password was just used.
                            hasLogin = false; // Force an alter login to be made. The user must be created first.
                            CreateOrAlterContainedLogin(userName, password, saveUserInfoCustomData.IntegratedSecurity, dbConnectionUser);
                        }
                        else if (saveUserInfoCustomData.CreateLogin)
                        {
                            CreateSqlLoginAndUser(userName, dbConnectionUser, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        return ProcessUnableToSaveUserInfo(ex);
                    }
                }
            }

            using (var dbConnectionUser = SqlServerConnectionDataSource.CreateDbConnection())
            {
                dbConnectionUser.Open();
                // The transaction is not in a using block; SaveUserInfo commits it, and the error
                // path passes it to ProcessUnableToSaveUserInfo.
                var dbTransaction = dbConnectionUser.BeginTransaction();
                // maintain login and assign password
                try
                {
                    return SaveUserInfo(user, hasLogin, password, dbTransaction, userGroupInfos);
                }
                catch (Exception ex)
                {
                    return ProcessUnableToSaveUserInfo(dbTransaction, ex);
                }
            }
        }

        /// <summary>
        /// Saves a user on a non-Azure server in one repository transaction. It rejects a duplicate
        /// login email, creates a login and database user when needed, upserts the account,
        /// security, roles and profile, and assigns database roles. It saves group links and custom
        /// passwords, commits, then applies server-level roles on a separate master connection.
        /// </summary>
        private SaveDataRowResult SaveUserRegular(UserEntity user, bool editMode, string password, SaveUserInfoAdvancedCustomData saveUserInfoCustomData, Guid[] userGroupInfos)
        {
            if (saveUserInfoCustomData == null)
            {
                return SaveDataRowResult.Fail;
            }

            bool isRDMSMode = IsRDMSMode;

            // Custom users are treated as already having a login and skip all server principal
            // work.
            bool isNewUserOrWindowsAdmin = user.UserSecurity.ServerUserType == ServerUserType.Custom;

            // Verify that the login name is unique (The database refuse multi time the same Email in login name)
            if (IsLoginEmailSupported)
            {
                // IsLoginEmailSupported returns true in this class, so the duplicate-email check
                // runs before any connection is opened.
                if (IsLoginEmailAlreadyInUsed(user.UserSecurity.ID.ToString(), user.UserSecurity.LoginEmail))
                {
                    UIService.ShowMessage(MsgResources.UnableToSaveUserDuplicateLoginEmail);
                    return SaveDataRowResult.GeneralFailure;
                }
            }

            using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection())
            {
                dbConnection.Open();
                using (var dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        string userName = user.UserSecurity.Name;
                        CustomSecurity customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();

                        // The built-in sa login is matched case-insensitively. It never gets a
                        // login or user created and is forced to administrator below.
                        bool isSaLogin = userName.Equals("sa", StringComparison.InvariantCultureIgnoreCase);
                        // Custom users and edits skip the server lookup; only new SQL users are
                        // checked with GetIsDatabaseUser inside this transaction.
                        bool hasLogin = isNewUserOrWindowsAdmin || editMode || GetIsDatabaseUser(customSecurity.ContainedDatabaseUser, userName, dbTransaction);

                        // Create the login
                        if (!isSaLogin && !hasLogin)
                        {
                            if (saveUserInfoCustomData.CreateLogin)
                            {
                                if (string.IsNullOrEmpty(password))
                                {
                                    if (!saveUserInfoCustomData.IntegratedSecurity)
                                    {
                                        UIService.ShowValidationMessage(MsgResources.UnableToAddTheUserNoPasswordSpecified);
                                        return SaveDataRowResult.Fail;
                                    }
                                }
                                // The login is created inside dbTransaction, so it is rolled back
                                // with the repository rows if a later step fails.
                                CreateOrAlterLogin(customSecurity.ContainedDatabaseUser, userName, password, saveUserInfoCustomData.IntegratedSecurity, null, dbTransaction);
                            }
                        }

                        // True when the name already has a principal in the repository database,
                        // or for custom users and sa. It chooses between creating both login and
                        // user and only adding a missing database user.
                        bool isUserDbo = isNewUserOrWindowsAdmin || isSaLogin || ExistLogin(userName, dbTransaction);

                        if (!isSaLogin)
                        {
                            if (saveUserInfoCustomData.CreateLogin)
                            {
                                if (!isUserDbo)
                                {
                                    CreateSqlLoginAndUser(userName, null, dbTransaction);
                                }
                                else if (!ExistDatabaseUser(userName, dbTransaction))
                                {
                                    CreateDatabaseUser(dbTransaction, userName);
                                }
                            }
                        }

                        if (isSaLogin)
                        {
                            user.UserSecurity.IsAdministrator = true;
                        }

                        if (!isUserDbo && isRDMSMode && user.UserSecurity.ServerUserType == ServerUserType.WindowsUser)
                        {
                            CreateSqlLoginOnRdmsMode(userName, user);
                        }

                        // The account upsert's result controls both the custom password save and
                        // the final return value; the other upserts run regardless.
                        bool success = UpsertUserAccount(user, dbTransaction);
                        UpsertUserSecurity(user, dbTransaction);
                        if (IsUserRoleSupported)
                        {
                            SaveUserRoles(user, dbTransaction);
                        }
                        if (IsUserProfileSupported)
                        {
                            UpsertUserProfile(user, dbTransaction);
                        }

                        // Database role assignment is skipped in RDMS mode and for custom users,
                        // which have no database principal.
                        if (!isRDMSMode && !isNewUserOrWindowsAdmin)
                        {
                            AssignCustomRoleOnDatabase(user, dbTransaction);
                        }

                        bool groupsSaved = SaveUserInfoGroups(user, userGroupInfos, dbTransaction);

                        // Only custom users have their password stored by the application, and
                        // only when the account row was saved; SQL users' passwords live on the
                        // server.
                        if (success && isNewUserOrWindowsAdmin)
                        {
                            SavePassword(user, password, dbTransaction);
                        }

                        dbTransaction.Commit();

                        // Server-level roles are applied after the commit because
                        // AssignCustomRoleOnMasterLogin opens its own master connection and cannot
                        // join this transaction.
                        if (!isRDMSMode && !isNewUserOrWindowsAdmin)
                        {
                            AssignCustomRoleOnMasterLogin(user);
                        }

                        // A password supplied for an existing login was not applied, so the user
                        // is told; the save itself still succeeds.
                        if (password != null && hasLogin && saveUserInfoCustomData.CreateLogin)
                        {
                            UIService.ShowMessage(MsgResources.ThePasswordCantBeSetLoginAlreadyExistsButCreated);
                        }

                        // The transaction is already committed, so a failed account upsert is
                        // reported as GeneralFailure while the other changes remain.
                        if (!success)
                        {
                            return SaveDataRowResult.GeneralFailure;
                        }
                        return SaveDataRowResult.Success;
                    }
                    catch (Exception ex)
                    {
                        return ProcessUnableToSaveUserInfo(dbTransaction, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Applies server-level rights to a user's login on a master connection. It is skipped for
        /// missing users, integrated and custom users, RDMS mode, empty names, contained users, and
        /// sa except on Azure. The login is created if missing, then the role statements run; Azure
        /// also refreshes the login's sessions. Errors are logged silently.
        /// </summary>
        private void AssignCustomRoleOnMasterLogin(UserEntity user)
        {
            if (user == null)
            {
                return;
            }

            if (user.UserSecurity.ServerUserType == ServerUserType.Integrated)
            {
                return;
            }

            if (user.UserSecurity.ServerUserType == ServerUserType.Custom)
            {
                return;
            }

            if (IsRDMSMode)
            {
                return;
            }

            if (string.IsNullOrEmpty(user.UserSecurity.Name))
            {
                return;
            }

            // The sa login is left alone on regular servers but still processed on Azure.
            if (user.UserSecurity.Name.ToLower() == "sa")
            {
                if (!IsSqlAzure)
                {
                    return;
                }
            }

            if ((user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity()).ContainedDatabaseUser)
            {
                return;
            }

            try
            {
                using (var dbConnection = SqlServerConnectionDataSource.CreateDbConnection(MasterConnectionString(false)))
                {
                    dbConnection.Open();
                    var userName = GetUserName(user, null);
                    // ExistLogin runs on the master connection here, so it checks master's
                    // principals rather than the repository database's.
                    if (!ExistLogin(userName, null, dbConnection))
                    {
                        CreateSqlLoginAndUser(userName, dbConnection, null);
                    }

                    var sql = string.Format("",
                        user.UserSecurity.IsAdministrator ? "" : "",
                        userName,
                        user.UserSecurity.IsAdministrator ? "" : "");
                    int nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbConnection, null);

                    UpdateServerRoles(user, dbConnection);

                    // Azure gets its own sequence: the login is created if still missing or its
                    // sessions are logged off, then two Azure-specific statements run and the
                    // method returns before the final regular-server statement.
                    if (IsSqlAzure)
                    {
                        if (!ExistLogin(userName, null, dbConnection))
                        {
                            CreateSqlLoginAndUser(userName, dbConnection, null);
                        }
                        else
                        {
                            LogoffSqlAzureUser(userName, dbConnection);
                        }

                        sql = string.Format("",
                            user.UserSecurity.IsAdministrator ? "" : "",
                            FormatUserNameUnicode(StringUtils.NullToEmpty(userName)),
                            user.UserSecurity.IsAdministrator ? "" : "");
                        nbRowsAffected = SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbConnection, null);

                        sql = string.Format("",
                            user.UserSecurity.IsAdministrator ? "" : "",
                            FormatUserNameUnicode(StringUtils.NullToEmpty(userName)));
                        SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbConnection, null);
                        return;
                    }
                    sql = string.Format("",
                        user.UserSecurity.IsAdministrator ? "" : "",
                        FormatUserNameUnicode(userName),
                        user.UserSecurity.IsAdministrator ? "" : "");
                    SqlServerConnectionDataSource.ExecuteNonQuery(sql, dbConnection, null);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }
        }

        /// <summary>
        /// Rebuilds a user's database-level rights when a principal with the user's name exists. It
        /// drops the database user, runs DropUser, recreates the user and then assigns add, edit,
        /// delete and administrator memberships. Each step catches and logs its own errors, so the
        /// whole sequence always runs.
        /// </summary>
        private void AssignCustomRoleOnDatabase(UserEntity user, IDbTransaction dbTransaction)
        {
            string userName = GetUserName(user, null);
            if (!ExistLogin(userName, dbTransaction))
            {
                return;
            }

            DropDatabaseUser(dbTransaction, userName);
            DropUser(user, dbTransaction);
            CreateDatabaseUser(dbTransaction, userName);
            AssignAddRole(user, dbTransaction, userName);
            AssignEditRole(user, dbTransaction, userName);
            AssignDeleteRole(user, dbTransaction, userName);
            AssignAdministratorRole(user, dbTransaction, userName);
        }

        private SubscriptionEntity GetSubscription(DataRow subscriptionQuery)
        {
            // Null rows and rows without an ID, such as rows whose left-hand part has no
            // subscription, are rejected so the caller skips them.
            if (null == subscriptionQuery)
            {
                return null;
            }
            if (string.IsNullOrEmpty(DataRowHelper.GetStringField(subscriptionQuery, "ID")))
            {
                return null;
            }

            var subscription = new SubscriptionEntity()
            {
                ID = DataRowHelper.GetGuidField(subscriptionQuery, "ID"),
                IsAdd = DataRowHelper.GetBoolField(subscriptionQuery, "IsAdd", false),
                IsEdit = DataRowHelper.GetBoolField(subscriptionQuery, "IsEdit", false),
                IsDelete = DataRowHelper.GetBoolField(subscriptionQuery, "IsDelete", false),
                FilterID = DataRowHelper.GetNullableGuidField(subscriptionQuery, "FilterID"),
                UserID = DataRowHelper.GetGuidField(subscriptionQuery, "UserInfoID"),
                IsActive = DataRowHelper.GetBoolField(subscriptionQuery, "IsActive", false),
                Filter = DataRowHelper.GetStringField(subscriptionQuery, "Filter")
            };

            // A missing event type leaves the entity's default; an unknown name is parsed to None.
            var eventType = DataRowHelper.GetStringField(subscriptionQuery, "EventSubscriptionType");
            if (!string.IsNullOrEmpty(eventType))
            {
                subscription.EventSubscriptionType = StringUtils.ToEnum<EventSubscriptionType>(eventType, EventSubscriptionType.None);
            }
            return subscription;
        }

        /// <summary>
        /// Writes the account, security and profile rows, assigns database roles and group links,
        /// then commits the caller's transaction. The result reflects only the account upsert.
        /// Non-custom users who supplied a password for an existing login are told it was not
        /// applied. Non-contained users then get server-level roles outside the transaction.
        /// </summary>
        private SaveDataRowResult SaveUserInfo(UserEntity user, bool hasLogin, string password, IDbTransaction dbTransaction, Guid[] userGroupInfos)
        {
            // Save general info (UserAccount)
            SaveDataRowResult result = UpsertUserAccount(user, dbTransaction) ? SaveDataRowResult.Success : SaveDataRowResult.GeneralFailure;

            // Save security info (UserSecurity)
            UpsertUserSecurity(user, dbTransaction);

            UpsertUserProfile(user, dbTransaction);

            AssignCustomRoleOnDatabase(user, dbTransaction);

            bool success = SaveUserInfoGroups(user, userGroupInfos, dbTransaction);

            // This commits the transaction opened by SaveUserAzureSql, so the caller must not
            // commit it again.
            dbTransaction.Commit();

            if (!string.IsNullOrEmpty(password) && hasLogin)
            {
                if (user.UserSecurity.ServerUserType != ServerUserType.Custom)
                {
                    UIService.ShowMessage(MsgResources.ThePasswordCantBeSetBecauseLoginAlreadyExistsButCreated);
                }
            }

            // Contained users have no server login, so server-level role assignment is skipped.
            if ((user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity()).ContainedDatabaseUser)
            {
                return result;
            }

            AssignCustomRoleOnMasterLogin(user);
            return result;
        }

        /// <summary>
        /// Checks whether a principal with the name exists in the database of whichever connection
        /// runs the query. With a transaction it runs there; otherwise on dbConnectionOverride, so
        /// the same call checks master when given a master connection.
        /// </summary>
        private bool ExistLogin(string userName, IDbTransaction overrideTransaction, IDbConnection dbConnectionOverride = null)
        {
            var param = new IDbDataParameter[] { SqlServerConnectionDataSource.CreateParameter("@LoginName", userName) };
            if (overrideTransaction != null)
            {
                return System.Convert.ToBoolean(SqlServerConnectionDataSource.ExecuteScalar(@"SELECT CAST(COUNT(*) as bit) FROM [sys].[database_principals] WITH (READPAST) WHERE [name] = @LoginName", overrideTransaction, param));
            }
            return System.Convert.ToBoolean(SqlServerConnectionDataSource.ExecuteScalar(@"SELECT CAST(COUNT(*) as bit) FROM [sys].[database_principals] WITH (READPAST) WHERE [name] = @LoginName", dbConnectionOverride, param));
        }

        private bool ExistDatabaseUser(string userSecurityName, IDbTransaction dbTransaction)
        {
            var param = new IDbDataParameter[] { SqlServerConnectionDataSource.CreateParameter("@UserName", userSecurityName) };
            // Runs the same principal query as ExistLogin inside the given transaction, under a
            // different parameter name.
            return System.Convert.ToBoolean(SqlServerConnectionDataSource.ExecuteScalar(@"SELECT CAST(COUNT(*) AS BIT) FROM [sys].[database_principals] WITH (READPAST) WHERE [name] = @UserName", dbTransaction, param));
        }

        protected string MasterConnectionString(bool contained = false)
        {
            SqlConnectionStringBuilder builder = null;

            try
            {
                builder = new SqlConnectionStringBuilder(SqlServerConnectionDataSource.ConnectionString);
            }
            catch (ArgumentException)
            {
                if (SqlServerConnectionDataSource.ConnectionString.Contains("sqlserver://"))
                {
                    builder = new SqlConnectionStringBuilder(SqlServerConnectionDataSource.ConnectionString.Replace("sqlserver://", "server="));
                }
            }

            if (builder != null)
            {
                if (contained)
                {
                    return builder.ToString();
                }
                else
                {
                    builder.InitialCatalog = string.Empty;
                    return builder.ToString();
                }
            }
            return string.Empty;
        }

        #region TryConnectAlternativeUser
        /// <summary>
        /// Prompts for SQL Server credentials up to three times for the offline user. Cancel
        /// returns false at once; a password that matches the offline hash returns true; three
        /// mismatches return false.
        /// </summary>
        internal override bool TryConnectAlternativeUser(SecurityInfo securityInfo)
        {
            // 3 attempts
            for (int i = 0; i < 3; i++)
            {
                var response = UIService.ShowSQLServerLogin(securityInfo.OfflineUser, false, SqlServerConnectionDataSource.ResolvedDatabase, string.Empty, false, true, false, true);
                if (response.Cancel) return false;
                if (ValidateOfflinePassword(securityInfo.OfflineHash, StringUtils.ToSecureString(response.Password)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        private void CreateSqlLoginOnRdmsMode(string userName, UserEntity user)
        {
        }
        #endregion
    }
}
