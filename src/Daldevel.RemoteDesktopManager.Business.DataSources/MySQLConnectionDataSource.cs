/*
 * Implements a MySQL-backed connection data source. It keeps the connection settings (host, port,
 * database, stored user, encrypted password, integrated security) and turns them into MySQL
 * connection strings. It also supplies the MySQL-specific pieces that the shared database base
 * class calls: parameters, adapters, readers, script execution, sub data sources and SQL dialect
 * fragments. Reading ConnectionString resolves credentials in order: session credentials, then
 * credentials registered for this data source or a login prompt when AlwaysAskForPassword is set,
 * then the stored User and Password. Because of this, a read can show dialogs and change state.
 * Lock, Unlock and AskForCredentials all check credentials through the private TestConnection,
 * which opens a throwaway connection.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources.MySQL;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Serialized to XML. Password is XmlIgnore'd, so the encrypted SafePassword is the persisted
    /// secret, and the ShouldSerialize methods below leave credentials out when integrated security
    /// is on.
    /// </summary>
    [Serializable, XmlSerializerAssembly("Services.XmlSerializers")]
    public class MySQLConnectionDataSource : DatabaseConnectionDataSource
    {
        /// <summary>
        /// Defaults are a 30 second connect timeout, a 60 second command timeout and port 3306. The
        /// connection string builders treat 3306 as the default and leave it out of the string.
        /// </summary>
        public MySQLConnectionDataSource()
        {
            this.Timeout = 30;
            this.CommandTimeout = 60;
            this.Port = 3306;
        }

        public override bool AllowDataSourceSettingsHistory => true;

        /// <summary>
        /// Locking is offered only for user/password logins, because Unlock re-prompts for MySQL
        /// credentials and tests them.
        /// </summary>
        public override bool AllowLock => !this.IntegratedSecurity && base.DisableLock == false;

        public override bool SupportMultiVaultSearch => true;

        /// <summary>
        /// Opens a short-lived connection and returns the server's "Databases" schema table. The
        /// connection is disposed when the using block ends, while the returned DataTable stays
        /// usable on its own.
        /// </summary>
        public static DataTable GetDatabases(string connectionString)
        {
            using (var connection = MySQLHelper.NewConnectionSafe(connectionString, 3))
            {
                bool result = MySQLHelper.OpenConnectionSafe(connection);
                return connection.GetSchema("Databases");
            }
        }

        public override string ConnectionString
        {
            get
            {
                // Timeout is cast to uint for the connector's ConnectionTimeout, in seconds.
                var builder = new MySqlConnectionStringBuilder { Server = Host, Database = Database, ConnectionTimeout = (uint)Timeout };

                // Port 3306 and port 0 both leave the port out of the string. For example, 3307
                // adds Port=3307, while 3306 adds nothing.
                if (Port != 3306 && Port != 0)
                {
                    builder.Port = Convert.ToUInt32(Port);
                }

                // With integrated security none of the user/password logic runs, and the identity
                // is added as raw text further down.
                if (this.IntegratedSecurity == false)
                {
                    if (this.AlwaysAskForPassword)
                    {
                        // The prompt happens only while the session credentials are incomplete.
                        // Once a prompt or a lookup fills ConnectionUserName and
                        // ConnectionPassword, later reads of this property reuse them.
                        if (StringUtils.IsNullOrEmpty(this.ConnectionPassword) || string.IsNullOrEmpty(this.ConnectionUserName))
                        {
                            // The wait indicator is hidden first, so the login dialog opened by
                            // AskForCredentials isn't covered by it.
                            UIService.HideWaitProgress();
                            // Credentials registered for this data source ID take precedence over
                            // asking the user.
                            var powerShellCredentials = DataSourceManager.FindPowerShellCredentials(this.ID.ToString());

                            if (powerShellCredentials != null)
                            {
                                this.ConnectionUserName = powerShellCredentials.UserName;
                                this.ConnectionPassword = powerShellCredentials.Password;
                            }
                            else
                            {
                                LogManager.LogDebug("AlwaysAskForPassword" + new System.Diagnostics.StackTrace());

                                // A cancelled prompt throws UserCancelConnectionException out of
                                // this getter. A failed test returns false, and the code then
                                // falls through to the stored-value fallbacks below.
                                this.AskForCredentials();
                            }
                        }
                    }

                    // Fallback: whichever session value is still empty is filled from the stored
                    // Password and User. These values are written back into the session fields, so
                    // every later read sees them.
                    if (StringUtils.IsNullOrEmpty(this.ConnectionPassword))
                    {
                        this.ConnectionPassword = this.Password.ToSecureString();
                    }

                    if (string.IsNullOrEmpty(this.ConnectionUserName))
                    {
                        this.ConnectionUserName = this.User;
                    }

                    // Empty values are not written, so the builder gets no Password or UserID key
                    // rather than an empty one.
                    if (!StringUtils.IsNullOrEmpty(this.ConnectionPassword))
                    {
                        builder.Password = this.ConnectionPassword.FromSecureString();
                    }

                    if (!string.IsNullOrEmpty(this.ConnectionUserName))
                    {
                        builder.UserID = this.ConnectionUserName;
                    }
                }

                // The SQL produced for this source declares variables with "@" (see
                // SQLVariableDeclare). Allow User Variables makes Connector/NET accept those
                // instead of treating them as missing parameters.
                builder.AllowUserVariables = true;

                string connection = builder.ToString();

                if (this.IntegratedSecurity)
                {
                    var mysqlUserName = GetMySqlUserNameFromDomainName(SecurityManager.CurrentWindowsUserName);
                    connection = string.Format("{0}Integrated security=true; user id={1}", connection.EnsureTraillingString(";"), mysqlUserName);
                }

                // Advanced parameters are merged only after the credential and integrated-security
                // keys are in place.
                connection = this.InjectAdvancedSettings(connection);

                // The IntegratedSecurityUserKey text is appended, after a ";", unless the string
                // already contains it. So it appears in every value this getter returns.
                if (!connection.Contains(Business.Info.DataSourceMySqlProxy.IntegratedSecurityUserKey))
                {
                    connection = connection.EnsureTraillingString(";");
                    connection += Business.Info.DataSourceMySqlProxy.IntegratedSecurityUserKey;
                }

                return connection;
            }
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.Database;

        public override DataSourceCategoryDetail DataSourceCategoryDetail => DataSourceCategoryDetail.Database;

        public override DataSourceType DataSourceType => DataSourceType.MySQL;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.ReadWrite | DataSourceUsage.FullSupport;

        /// <summary>
        /// The login label comes from the Windows login mode text under integrated security,
        /// otherwise from the session user name, otherwise from the stored User. It is then
        /// formatted together with the base description and the database name.
        /// </summary>
        public override string Description
        {
            get
            {
                string loginMode;

                if (this.IntegratedSecurity)
                {
                    loginMode = LocalizationManager.GetEnumText(SqlServerLoginMode.Windows);
                }
                else if (!string.IsNullOrEmpty(this.ConnectionUserName))
                {
                    loginMode = this.ConnectionUserName;
                }
                else
                {
                    loginMode = this.User;
                }

                return string.Format(Properties.MsgResources.MySQLConnectionDataSourceDescriptionFormat, base.Description, this.Database, loginMode);
            }
        }

        public string Host { get; set; }

        [DefaultValue(false)]
        public bool IntegratedSecurity { get; set; }

        public override bool IsAdvancedDataSource => true;

        public override bool IsOriginalRepositoryIDSupported => true;

        public override bool IsSystemAdministrator => this.Security.IsSystemAdministrator;

        public override int MaxUpgradeRetry => 1;

        /// <summary>
        /// Builds the string from the stored User and Password rather than the session credentials,
        /// and never prompts. Unlike ConnectionString, it doesn't append IntegratedSecurityUserKey.
        /// </summary>
        public string MySqlConnectionString
        {
            get
            {
                var builder = new MySqlConnectionStringBuilder { Server = this.TryFindIP(), UserID = this.User, Password = this.Password, Database = this.Database, ConnectionTimeout = (uint)this.Timeout };

                // Under integrated security the stored credentials are cleared, so only the
                // appended Integrated security and user id text identifies the user.
                if (this.IntegratedSecurity)
                {
                    builder.Password = null;
                    builder.UserID = null;
                }

                if (Port != 3306 && Port != 0)
                {
                    builder.Port = Convert.ToUInt32(Port);
                }

                builder.AllowUserVariables = true;

                string connection = builder.ToString();

                if (this.IntegratedSecurity)
                {
                    var mysqlUserName = GetMySqlUserNameFromDomainName(SecurityManager.CurrentWindowsUserName);
                    connection = string.Format("{0}Integrated security=true; user id={1}", connection.EnsureTraillingString(";"), mysqlUserName);
                }

                connection = this.InjectAdvancedSettings(connection);
                return connection;
            }
        }

        /// <summary>
        /// Plain-text view over SafePassword, which is encrypted and decrypted with the key from
        /// GetPasswordKey. An empty value maps to an empty string in both directions without
        /// calling the encryption manager.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(this.SafePassword))
                {
                    return string.Empty;
                }

                return EncryptionManager.DecryptBasic(this.SafePassword, GetPasswordKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafePassword = string.Empty;
                }
                else
                {
                    this.SafePassword = EncryptionManager.EncryptBasic(value, GetPasswordKey());
                }
            }
        }

        /// <summary>
        /// When Port equals the DefaultValue, XmlSerializer leaves it out of the XML. The
        /// constructor sets the same 3306, so omitted and default values agree.
        /// </summary>
        [DefaultValue(3306)]
        public int Port { get; set; }

        public string SafePassword { get; set; }

        public override bool SupportDatabaseDiagnostic => true;

        public override bool SupportDataSourceInfoHtml => true;

        public override bool SupportIntelligentCaching => true;

        public override bool SupportLastUsageLogs => true;

        public override bool SupportPingOnline => true;

        public override bool SupportRoamingSettings => base.SupportRoamingSettings;

        public override bool SupportTimeBasedAccess => base.SupportTimeBasedAccess;

        public override string SvgName => SvgNames.MySQL;

        /// <summary>
        /// Connection timeout in seconds, cast to uint wherever a builder is filled.
        /// </summary>
        public int Timeout { get; set; }

        public override string TypeName => "MySQL";
        public override ServerType ServerType => ServerType.MySQL;

        public string User { get; set; }

        public bool UserNameEditable { get; set; }

        /// <summary>
        /// MySQL dialect fragments that the base class splices into generated SQL. These are
        /// utc_timestamp() for the current UTC time, ifnull for null replacement, UUID() for new
        /// identifiers and "@" for variables.
        /// </summary>
        protected override string SQLConcatSeparator => "";

        protected override string SQLServerCurrentVersion => "V4";

        internal override string SQLGetUtcDate => "utc_timestamp()";

        internal override string SQLIsNullSyntax => "ifnull";

        internal override string SQLNewGuid => "UUID()";

        internal override string SQLVariableDeclare => "@";

        protected override bool SupportAttachmentCount => true;

        protected override bool SupportHandbookCount => true;

        protected override bool SupportTodoOpenCount => true;

        /// <summary>
        /// Copies this instance's settings into dataSource; the target is the argument, despite the
        /// name newDataSource. Only base settings are copied when the target isn't a MySQL source.
        /// The session credentials are copied too, so the target won't prompt again for them.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            if (!(dataSource is MySQLConnectionDataSource newDataSource))
            {
                return;
            }

            newDataSource.Database = this.Database;
            newDataSource.IntegratedSecurity = this.IntegratedSecurity;
            newDataSource.SafePassword = this.SafePassword;
            newDataSource.Host = this.Host;
            newDataSource.User = this.User;
            newDataSource.AlwaysAskForPassword = this.AlwaysAskForPassword;
            newDataSource.ConnectionPassword = this.ConnectionPassword;
            newDataSource.ConnectionUserName = this.ConnectionUserName;
            newDataSource.Timeout = this.Timeout;
            newDataSource.CommandTimeout = this.CommandTimeout;
            newDataSource.UserNameEditable = this.UserNameEditable;
            newDataSource.AdvancedParameters = this.AdvancedParameters;
            newDataSource.Port = this.Port;
        }

        /// <summary>
        /// Stores a hash of the session password and the session user name for offline use. When
        /// the session user name is empty, it falls back to the logged-in user from Security. It
        /// always reports success.
        /// </summary>
        public override bool Authenticate()
        {
            this.OfflineEngine.OfflineHash = EncryptionManager.CreateHash(this.ConnectionPassword.FromSecureString());
            this.OfflineEngine.OfflineUserName = this.ConnectionUserName;

            if (string.IsNullOrEmpty(this.OfflineEngine.OfflineUserName))
            {
                if (this.Security != null)
                {
                    this.OfflineEngine.OfflineUserName = this.Security.CurrentLoggedUserName;
                }
            }
            return true;
        }

        public override Core.Graphics.IImage DashboardImageLarge => ImageResources.DashboardMySQLLarge;

        /// <summary>
        /// After the base clears its credentials, the stored Password and User are emptied. Setting
        /// Password empties SafePassword through the setter.
        /// </summary>
        public override void ClearCredentials()
        {
            base.ClearCredentials();

            this.Password = string.Empty;
            this.User = string.Empty;
        }

        /// <summary>
        /// Reverses the bytes before BitConverter reads them, so on a little-endian machine the
        /// value is read big-endian. For example, 00 00 00 00 00 00 01 00 gives 256. Fewer than 8
        /// bytes makes BitConverter throw. With more than 8 bytes, only the last 8 original bytes
        /// are read.
        /// </summary>
        public override object ConvertVersionFromBytes(byte[] bytes)
        {
            return BitConverter.ToUInt64(Enumerable.Reverse(bytes).ToArray(), 0);
        }

        /// <summary>
        /// The inverse of ConvertVersionFromBytes for UInt64 values. For example, 256 becomes 00 00
        /// 00 00 00 00 01 00. Any other type is handled by the base class.
        /// </summary>
        public override byte[] ConvertVersionToBytes(object value)
        {
            if (value is UInt64)
            {
                return Enumerable.Reverse(BitConverter.GetBytes((UInt64)value)).ToArray();
            }

            return base.ConvertVersionToBytes(value);
        }

        /// <summary>
        /// Creates parameters with an explicit MySQL column type, and with a size in the second
        /// overload, instead of letting the connector infer the type from the value.
        /// </summary>
        protected internal System.Data.IDbDataParameter CreateParameterTyped(string parameterName, MySqlDbType dbType)
        {
            return new MySqlParameter(parameterName, dbType);
        }

        protected internal System.Data.IDbDataParameter CreateParameterTyped(string parameterName, MySqlDbType dbType, int size)
        {
            return new MySqlParameter(parameterName, dbType, size);
        }

        /// <summary>
        /// Only creates the connection. Callers open it through OpenConnection.
        /// </summary>
        public override IDbConnection CreateDbConnection(string connectionString)
        {
            return MySQLHelper.NewConnectionSafe(connectionString, 3);
        }

        protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new MySQLAttachmentSubDataSource();
        }

        /// <summary>
        /// The adapter only fills data, so the command is set as its SelectCommand.
        /// </summary>
        protected override IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
        {
            IDbDataAdapter adapter = new MySqlDataAdapter();
            adapter.SelectCommand = dbCommand;
            return adapter;
        }

        protected override HandbookSubDataSource CreateHandbookSubDataSource()
        {
            return new MySQLHandbookSubDataSource();
        }

        protected override InformationSubDataSource CreateInformationSubDataSource()
        {
            return new Business.DataSources.MySQL.MySQLInformationSubDataSource();
        }

        protected override LogSubDataSource CreateLogSubDataSource()
        {
            return new MySQLLogSubDataSource();
        }

        protected override IDbDataParameter CreateParameter()
        {
            return new MySqlParameter();
        }

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new MySQLSecuritySubDataSource();
        }

        protected override StateSubDataSource CreateStateSubDataSource()
        {
            return new Business.DataSources.MySQL.MySQLStateSubDataSource();
        }

        protected override TodoSubDataSource CreateTodoSubDataSource()
        {
            return new Business.DataSources.MySQL.MySQLTodoSubDataSource();
        }

        /// <summary>
        /// Removes the stored encrypted password and turns on AlwaysAskForPassword. The next
        /// ConnectionString read then prompts unless session credentials are already set.
        /// </summary>
        public override void DisableDataSourcePassword()
        {
            base.DisableDataSourcePassword();
            this.SafePassword = string.Empty;
            this.AlwaysAskForPassword = true;
        }

        /// <summary>
        /// The stopwatch covers building and executing the command until the reader is returned,
        /// not the reading itself. The command is disposed here only when something throws. On
        /// success, it goes to the returned MySqlDataReader wrapper, and the caller is expected to
        /// dispose that wrapper.
        /// </summary>
        public override IDataReader ExecuteReader(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters)
        {
            DebugStopwatch sw = DebugStopwatchManager.Create(DataSources.DatabaseConnectionDataSource.FormatLogSQL(sql), true, ProfilerLevel.File);

            try
            {
                var cmd = this.CreateDbCommand(sql, dbConnection);

                try
                {
                    DataSources.DatabaseConnectionDataSource.AddParameters(cmd, parameters);
                    PrepareDbCommand(cmd);
                    return new MySqlDataReader(cmd, cmd.ExecuteReader());
                }
                catch
                {
                    cmd?.Dispose();
                    throw;
                }
            }
            finally
            {
                sw?.Dispose();
            }
        }

        /// <summary>
        /// The same flow as the connection overload, but the command is enlisted in dbTransaction
        /// and runs on its connection. Parameters are added only when the array is neither null nor
        /// empty.
        /// </summary>
        public override IDataReader ExecuteReader(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters = null)
        {
            using (DebugStopwatchManager.Create(DataSources.DatabaseConnectionDataSource.FormatLogSQL(sql), true, ProfilerLevel.File))
            {
                var command = this.CreateDbCommand(sql, dbTransaction.Connection);

                try
                {
                    command.Transaction = dbTransaction;

                    if (!ArrayUtils.IsNullOrEmpty(parameters))
                    {
                        DataSources.DatabaseConnectionDataSource.AddParameters(command, parameters);
                    }
                    PrepareDbCommand(command);
                    return new MySqlDataReader(command, command.ExecuteReader());
                }
                catch
                {
                    command?.Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// MySqlScript splits the script on the upgrader's separator, runs each statement and
        /// returns the number of statements executed. The cast requires a MySqlConnection and
        /// throws InvalidCastException for any other IDbConnection.
        /// </summary>
        public override int ExecuteScript(string script, IDbConnection dbConnection)
        {
            var mysqlScript = new MySqlScript { Query = script, Delimiter = this.Upgrader.UpgradeScriptSeparator, Connection = (MySqlConnection)dbConnection };
            return mysqlScript.Execute();
        }

        /// <summary>
        /// Only the connection is taken from the transaction and passed to the connection overload.
        /// </summary>
        public override int ExecuteScript(string script, IDbTransaction dbTransaction)
        {
            var conn = dbTransaction.Connection;
            return this.ExecuteScript(script, conn);
        }

        public override string GetErrorMessageInformation()
        {
            return $"MySQL v{this.Upgrader.DatabaseVersion}";
        }

        /// <summary>
        /// Reads ConnectionString, so asking for the schema can trigger the credential prompt
        /// described there.
        /// </summary>
        public override string GetSchemaXml()
        {
            return MySQLHelper.GetDatabaseSchema(this.ConnectionString);
        }

        /// <summary>
        /// IsLocked is set only when AllowLock holds, so integrated-security sources never lock
        /// here.
        /// </summary>
        public override void Lock()
        {
            base.Lock();

            if (this.AllowLock)
            {
                this.IsLocked = true;
            }
        }

        /// <summary>
        /// Runs after the base comparison and returns early if the base already marked the cache
        /// dirty. The flag is set true first, and each comparison that finds a difference returns
        /// with the flag still true. Only when every compared field matches is it reset to false.
        /// </summary>
        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            base.OfflineCacheDirty(original);

            if (this.IsOfflineCacheDirty)
            {
                return;
            }

            if (!(original is MySQLConnectionDataSource ds))
                return;

            this.IsOfflineCacheDirty = true;

            if (DiffersFromOriginal(ds.Database, this.Database)) return;
            if (DiffersFromOriginal(ds.SafePassword, this.SafePassword)) return;
            if (DiffersFromOriginal(ds.Host, this.Host)) return;
            if (DiffersFromOriginal(ds.User, this.User)) return;
            if (DiffersFromOriginal(ds.ConnectionPassword, this.ConnectionPassword)) return;
            if (DiffersFromOriginal(ds.ConnectionUserName, this.ConnectionUserName)) return;
            if (ds.UserNameEditable != this.UserNameEditable) return;
            if (ds.IntegratedSecurity != this.IntegratedSecurity) return;

            this.IsOfflineCacheDirty = false;
        }

        /// <summary>
        /// Opening goes through the same helper that GetDatabases and the static TestConnection
        /// use.
        /// </summary>
        public override void OpenConnection(IDbConnection dbConnection)
        {
            bool result = MySQLHelper.OpenConnectionSafe(dbConnection);
        }

        /// <summary>
        /// An empty host counts as offline. The LocalConnection method, or a host containing
        /// "localhost" in any letter case, counts as online without a network check. Otherwise
        /// PingManager checks host and port. Any exception is logged silently and reported as
        /// offline.
        /// </summary>
        public override bool PingOnline()
        {
            try
            {
                if (string.IsNullOrEmpty(this.Host))
                {
                    return false;
                }

                if (this.PingOnlineMethod == PingOnlineMethod.LocalConnection || this.Host.ToLower().Contains("localhost"))
                {
                    return true;
                }

                return PingManager.IsOnline(new Business.IsOnlineParameter(this.Host, this.Port));
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }
        }

        /// <summary>
        /// These follow the XmlSerializer ShouldSerialize convention. Under integrated security,
        /// SafePassword, User and UserNameEditable are all left out of the XML. User is also left
        /// out when empty, and UserNameEditable is written only when true.
        /// </summary>
        public bool ShouldSerializeSafePassword()
        {
            return this.IntegratedSecurity == false;
        }

        public bool ShouldSerializeUser()
        {
            return this.IntegratedSecurity == false && !string.IsNullOrEmpty(this.User);
        }

        public bool ShouldSerializeUserNameEditable()
        {
            return this.UserNameEditable && this.IntegratedSecurity == false;
        }

        /// <summary>
        /// The arguments are inlined as text, not parameters. For example, ("DAY", 7,
        /// "utc_timestamp()") gives "DATE_ADD(utc_timestamp(), INTERVAL 7 DAY)".
        /// </summary>
        public override string SQLGetDateAdd(string datepart, int number, string dateString)
        {
            return $"DATE_ADD({dateString}, INTERVAL {number} {datepart})";
        }

        internal override void InsertConnection(IEnumerable<Connection> connection, IDbTransaction dbTransaction)
        {
            if (dbTransaction == null)
            {
                return;
            }

            int result = this.ExecuteNonQuery("SELECT @@IDENTITY", dbTransaction);
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Either override turns pooling off, so the
        /// changed settings get a fresh physical connection instead of a pooled one built for other
        /// settings.
        /// </summary>
        internal override string ConvertConnectionStringOfflineToOnline(string offlineConnectionString, string overrideDatabase = null, int? overrideTimeout = null)
        {
            if (string.IsNullOrEmpty(offlineConnectionString))
            {
                return offlineConnectionString;
            }

            var sqlConn = new MySqlConnectionStringBuilder(offlineConnectionString);

            if (!string.IsNullOrEmpty(overrideDatabase))
            {
                sqlConn.Database = overrideDatabase;
                sqlConn.Pooling = false;
            }

            if (overrideTimeout != null)
            {
                // The timeout override has a floor of 15 seconds and also sets the default command
                // timeout. For example, 5 gives 15, and 60 gives 60.
                sqlConn.ConnectionTimeout = Convert.ToUInt32(Math.Max((int)overrideTimeout, 15));
                sqlConn.DefaultCommandTimeout = sqlConn.ConnectionTimeout;
                sqlConn.Pooling = false;
            }

            return sqlConn.ToString();
        }

        /// <summary>
        /// Values below 1 are raised to 1. The result is still a format template: "{{0}}" in the
        /// interpolated string leaves a literal {0}, which the caller fills with the table prefix.
        /// </summary>
        internal override string UpdateConnectionUpgradeRetry(int retryValue = 1)
        {
            if (retryValue < 1)
            {
                retryValue = 1;
            }

            return $"update [{{0}}]_State set StateValue = {retryValue} where SetName = 'UpgradeRetry' and KeyName = 'Value'";
        }

        /// <summary>
        /// Serializes the connection in normal mode and encrypts it with the security provider. An
        /// empty result means nothing is written. The SQL is built from templates whose marker
        /// segments must all be replaced: permissions, repository and finally the table prefix.
        /// This way no placeholder text reaches the server.
        /// </summary>
        protected override void UpdateConnection(Connection connection, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID)
        {
            connection.SerializationMode = SerializationMode.Normal;
            var securityString = provider.Encrypt(this, connection);

            if (string.IsNullOrEmpty(securityString))
            {
                return;
            }

            string sql = DataSources.Info.DataSourceProvider.UpdateConnectionSQL;
            List<IDbDataParameter> parameters = new List<IDbDataParameter>();
            parameters.Add(this.CreateParameter("SData", securityString));

            // Makes sure ConnectionID is added exactly once. The repository branch adds it itself
            // and clears this flag, and otherwise it is added after the advanced block.
            var RepositoryIDHandled = true;

            if (this.IsAdvancedDataSource)
            {
                sql = DataSources.Info.DataSourceProvider.UpdateAdvancedConnectionSQL;

                object securityGroup = connection.SecurityGroup;
                // A security group of Guid.Empty is stored as NULL instead of an all-zero
                // identifier.
                if (securityGroup.ToGuid() == Guid.Empty)
                {
                    securityGroup = DBNull.Value;
                }

                parameters.Add(this.CreateParameter("SecurityGroupID", securityGroup));
                parameters.Add(this.CreateParameter("ConnectionName", connection.Name));
                parameters.Add(this.CreateParameter("ConnectionType", connection.ConnectionType));
                parameters.Add(this.CreateParameter("ConnectionSubType", connection.ConnectionSubType));
                parameters.Add(this.CreateParameter("ConnectionGroup", connection.Group));
                parameters.Add(this.CreateParameter("MetaInformation", connection.GetMetaDataString()));
                parameters.Add(this.CreateParameter("LastUpdateDate", DateTime.UtcNow));
                parameters.Add(this.CreateParameter("UpdatedBy", DatabaseConnectionDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)));
                parameters.Add(this.CreateParameter("LastUpdatedBy", DatabaseConnectionDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)));
                this.SetUnsafePasswordParameter(connection, parameters);

                // The permission marker is replaced by the permission SET clause, with a fresh
                // PermissionsChanged GUID, only when the provider supports permission tracking and
                // this connection's permissions changed. Otherwise the marker is removed.
                if (this.Security != null && this.Security.IsPermissionChangedSupported && connection.PermissionChanged)
                {
                    sql = sql.Replace(DataSources.Info.DataSourceProvider.UpdateAdvancedConnectionPermissionSQL,
                        string.Format(DataSources.Info.DataSourceProvider.UpdatePermissionSQL, DataSources.Info.DataSourceProvider.UpdateAdvancedConnectionPermissionSQLSet));

                    parameters.Add(this.CreateParameter("PermissionsChanged", this.GetGuidValue(Guid.NewGuid())));
                }
                else
                {
                    sql = sql.Replace(DataSources.Info.DataSourceProvider.UpdateAdvancedConnectionPermissionSQL, string.Empty);
                }

                if (this.Security != null && this.Security.IsRepositorySupported)
                {
                    var parametersRepo = new List<IDbDataParameter>();
                    parametersRepo.Add(this.CreateParameter("CurrentRepositoryID", this.GetRepositoryID(connection, repositoryID)));
                    parametersRepo.Add(this.CreateParameter("ConnectionID", this.GetGuidValue(connection.ID)));

                    // Checks whether the row already exists in the current repository.
                    var found = this.ExecuteScalar<object>(string.Format("SELECT [RepositoryID] FROM [{0}]Connection WHERE [RepositoryID] = @CurrentRepositoryID and [ConnectionID] = @ConnectionID", this.SQLTablePrefix), dbTransaction, parametersRepo.ToArray());

                    if (found == null)
                    {
                        // When the row is missing, the no-existent template is used and its
                        // UpdateConnectionSQL text is replaced by the SQL built so far.
                        sql = DataSources.Info.DataSourceProvider.UpdateConnectionRepositoryIDNoExistentSQL.Replace(DataSources.Info.DataSourceProvider.UpdateConnectionSQL, sql);
                    }

                    sql = sql.Replace(DataSources.Info.DataSourceProvider.UpdateConnectionRepositoryIDSQL,
                        string.Format(DataSources.Info.DataSourceProvider.UpdateConnectionRepositorySQLSet, DataSources.Info.DataSourceProvider.UpdateConnectionRepositorySQL));

                    parameters.Add(this.CreateParameter("CurrentRepositoryID", this.GetRepositoryID(connection, repositoryID)));
                    parameters.Add(this.CreateParameter("ConnectionID", this.GetGuidValue(connection.ID)));
                    RepositoryIDHandled = false;
                    // The default repository ID is passed alongside the current one, for the
                    // repository SET clause merged above.
                    parameters.Add(this.CreateParameter("RepositoryID", ConnectionDefinitionManager.DefaultRepositoryID));
                }
                else
                {
                    sql = sql.Replace(DataSources.Info.DataSourceProvider.UpdateConnectionRepositoryIDSQL, string.Empty);
                }
            }

            if (RepositoryIDHandled)
            {
                parameters.Add(this.CreateParameter("ConnectionID", this.GetGuidValue(connection.ID)));
            }

            // The prefix is replaced last, so it also reaches every template piece merged in the
            // steps before.
            sql = sql.Replace(DataSources.Info.DataSourceProvider.NotStandardSQLTablePrefix, this.SQLTablePrefix);

            this.ExecuteNonQuery(sql, dbTransaction, parameters.ToArray());
        }

        private static string GetPasswordKey()
        {
            return "PLACEHOLDER_PASSWORD_KEY";
        }

        /// <summary>
        /// Removes MySQL's own system schemas from a database list. A null table or a table without
        /// the DATABASE_NAME column is left as is. The loop runs backwards because Delete removes
        /// rows in the Added state immediately, which would shift the indices of rows still to be
        /// visited.
        /// </summary>
        private static void CleanupDatabaseList(DataTable databaseTable)
        {
            if (databaseTable == null)
            {
                return;
            }

            if (!databaseTable.Columns.Contains("DATABASE_NAME"))
            {
                return;
            }

            //remove all the mysql bundled database
            for (int i = databaseTable.Rows.Count - 1; i >= 0; i--)
            {
                DataRow row = databaseTable.Rows[i];
                string databaseName = (string)row["DATABASE_NAME"];

                switch (databaseName)
                {
                    case "performance_schema":
                    case "mysql":
                    case "information_schema":
                    case "sys":
                        row.Delete();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a minimal string from the given user and password instead of the session
        /// credentials, and only includes values that are not empty. It has no integrated-security
        /// text and no AllowUserVariables, because it is used just to test a login.
        /// </summary>
        private string GetCleanedConnectionStringPassword(string user, string password)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            if (!string.IsNullOrEmpty(this.Database))
            {
                builder.Database = this.Database;
            }
            if (!string.IsNullOrEmpty(this.Host))
            {
                builder.Server = this.TryFindIP();
            }
            if (!string.IsNullOrEmpty(user))
            {
                builder.UserID = user;
            }
            if (!string.IsNullOrEmpty(password))
            {
                builder.Password = password;
            }
            if (this.Port != 3306 && this.Port != 0)
            {
                builder.Port = (uint)this.Port;
            }
            builder.ConnectionTimeout = (uint)this.Timeout;

            return this.InjectAdvancedSettings(builder.ConnectionString);
        }

        /// <summary>
        /// Opens and disposes a throwaway connection. Any failure is captured into
        /// connectionException, logged at debug level and reported as false, so callers can show
        /// the exception message.
        /// </summary>
        private bool TestConnection(string user, string password, out Exception connectionException)
        {
            connectionException = null;

            try
            {
                string conn = this.GetCleanedConnectionStringPassword(user, password);

                using (IDbConnection dbConnection = this.CreateDbConnection(conn))
                {
                    this.OpenConnection(dbConnection);
                    return true;
                }
            }
            catch (Exception ex)
            {
                connectionException = ex;
                var result = LogManager.LogDebug(ex, false);
                return false;
            }
        }

        public override Core.Graphics.IImage ImageLarge => ImageResources.DataSourceMySQLLarge;

        public override Core.Graphics.IImage ImageSmall => ImageResources.DataSourceMySQLSmall;

        /// <summary>
        /// Returns an empty string on success, the localized failure text when the open call
        /// returns false, or the exception message when something throws.
        /// </summary>
        public static string TestConnection(string connectionString)
        {
            try
            {
                using (var connection = MySQLHelper.NewConnectionSafe(connectionString, 3))
                {
                    return MySQLHelper.OpenConnectionSafe(connection) == false ? Properties.MsgResources.ConnectionFailed : string.Empty;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Prompts with the session user name and doesn't allow it to be edited. Credentials that
        /// pass the test only clear the lock; they are not stored. A failed test shows the error
        /// with the exception's message, and cancelling just returns false.
        /// </summary>
        public override bool Unlock()
        {
            var loginResult = UIService.ShowMySQLLogin(this.ConnectionUserName, false, this.Database, false);

            if (loginResult.Cancel == false)
            {
                Exception connectionException;
                if (this.TestConnection(loginResult.UserName, loginResult.Password.FromSecureString(), out connectionException))
                {
                    this.IsLocked = false;
                    return true;
                }

                UIService.ShowErrorMessage(Properties.MsgResources.InvalidPasswordEntered + Environment.NewLine + Environment.NewLine + connectionException.Message);
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Removes "/" and "\" and keeps at most the last 16 characters. For example,
        /// "DOMAIN\averyverylongusername" becomes "DOMAINaveryverylongusername" (27 characters) and
        /// then "verylongusername". Null or empty input is returned as is.
        /// </summary>
        public static string GetMySqlUserNameFromDomainName(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return userName;
            }
            string result = userName.Replace("/", string.Empty).Replace("\\", string.Empty);
            if (result.Length > 16)
            {
                result = result.Substring(result.Length - 16, 16);
            }
            return result;
        }

        /// <summary>
        /// Returns Host unchanged. Both connection-string builders take their server value from
        /// here.
        /// </summary>
        private string TryFindIP()
        {
            return this.Host;
        }

        /// <summary>
        /// Prompts with the stored User, editable only when UserNameEditable is set. Cancelling
        /// throws instead of returning. The || short-circuits, so connectionException.Message is
        /// read only after a failed test, when it has been set. Credentials are also accepted when
        /// that message contains UserNameWorkaroundPattern. Accepted credentials become the session
        /// credentials used by ConnectionString.
        /// </summary>
        private bool AskForCredentials()
        {
            var loginResult = UIService.ShowMySQLLogin(this.User, this.UserNameEditable, this.Database, false);
            
            if (loginResult.Cancel)
            {
                throw new UserCancelConnectionException();
            }

            Exception connectionException;
            if (this.TestConnection(loginResult.UserName, loginResult.Password.FromSecureString(), out connectionException) || connectionException.Message.Contains(UserNameWorkaroundPattern))
            {
                this.ConnectionUserName = loginResult.UserName;
                this.ConnectionPassword = loginResult.Password;
                return true;
            }

            // When the credentials are rejected, the unable-to-connect dialog is shown and the
            // method returns false.
            var result = UIService.ShowUnableToConnectToDataSource(this, connectionException.Message);
            return false;
        }
    }
}
