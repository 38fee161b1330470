/*
 * Maps connection-string data sources and data providers to and from their display names, and
 * reads or edits single parameters such as host, user and password inside a connection string.
 * Callers pass one of the HostParamNames, UserIdParamNames or PasswordParamNames lists. Reading
 * goes through GetParamValueFromConnectionString. Writing goes through
 * UpdateConnectionStringToNewValue, which looks for a listed name already present with
 * GetExistingParam, falls back to a provider-specific default name, then rewrites the string in
 * UpdateConnectionStringValue. All parsing uses SqlConnectionStringBuilder whatever the provider,
 * and parse failures end in an empty string or the unchanged input rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionStringManager
    {
        /// <summary>
        /// Display names used in both directions: the Get...DisplayNameFromType methods return
        /// these exact strings and the Get...TypeFromDisplayName methods compare against them with
        /// plain string equality, so editing the text changes what a previously shown name maps
        /// back to.
        /// </summary>
        public const string DataProviderOdbcDataProviderDisplayName = ".NET Framework Data Provider for ODBC";
        public const string DataProviderOleDBDataProviderDisplayName = ".NET Framework Data Provider for OLE DB";
        public const string DataProviderOracleDataProviderDisplayName = ".NET Framework Data Provider for Oracle";
        public const string DataProviderSqlDataProviderDisplayName = ".NET Framework Data Provider for SQL Server";
        public const string DataSourceAccessDataSourceDisplayName = "Microsoft Access Database File";
        public const string DataSourceOdbcDataSourceDisplayName = "Microsoft ODBC Data Source";
        public const string DataSourceOracleDataSourceDisplayName = "Oracle Database";
        public const string DataSourceSqlDataSourceDisplayName = "Microsoft SQL Server";
        public const string DataSourceSqlFileDataSourceDisplayName = "Microsoft SQL Server Database File";

        /// <summary>
        /// Tri-state cache for IsSqlCompactInstalled: null means the assembly has not been probed
        /// yet; after the first read it holds the result for the rest of the process.
        /// </summary>
        private static bool? _isSqlCompactInstalled;
        /// <summary>
        /// Readonly and set only here, so the SQL CE display names stay empty and the lists below
        /// take their shorter branch.
        /// </summary>
        private static readonly string _sqlCeDataProviderDisplayName = string.Empty;
        private static readonly string _sqlCeDataSourceDisplayName = string.Empty;

        /// <summary>
        /// Built fresh on each access, so callers can change the returned array without affecting
        /// other callers; while the SQL CE provider name is empty the four-entry array is returned.
        /// </summary>
        public static string[] DataProviderDisplayNames => string.IsNullOrEmpty(SqlCeDataProviderDisplayName) ?
            new[] { DataProviderOleDBDataProviderDisplayName, DataProviderOdbcDataProviderDisplayName, DataProviderOracleDataProviderDisplayName, DataProviderSqlDataProviderDisplayName } :
            new[] { DataProviderOleDBDataProviderDisplayName, DataProviderOdbcDataProviderDisplayName, DataProviderOracleDataProviderDisplayName, DataProviderSqlDataProviderDisplayName, SqlCeDataProviderDisplayName };

        /// <summary>
        /// The choice between the five- and six-entry arrays depends on the SQL CE provider name,
        /// not the SQL CE data source name.
        /// </summary>
        public static string[] DataSourceDisplayNames => string.IsNullOrEmpty(SqlCeDataProviderDisplayName) ? new[] { DataSourceAccessDataSourceDisplayName, DataSourceOdbcDataSourceDisplayName, DataSourceOracleDataSourceDisplayName, DataSourceSqlDataSourceDisplayName, DataSourceSqlFileDataSourceDisplayName } 
            : new[] { DataSourceAccessDataSourceDisplayName, DataSourceOdbcDataSourceDisplayName, DataSourceOracleDataSourceDisplayName, DataSourceSqlDataSourceDisplayName, DataSourceSqlFileDataSourceDisplayName, SqlCeDataSourceDisplayName };

        /// <summary>
        /// Order matters: the first entry, AttachDbFilename, is the key GetDefaultParam compares
        /// paramNames[0] against to recognise a host lookup, and GetParamValueFromConnectionString
        /// returns the value for the first listed name that is set.
        /// </summary>
        public static string[] HostParamNames => new []{ "AttachDbFilename", "Data Source", "IP",  "Addr", "Network Address", "Server", "Host", "MultiSubnetFailover" };

        public static bool IsSqlCompactInstalled
        {
            get
            {
                // Probes only once; later reads return the cached result without loading anything.
                if (!_isSqlCompactInstalled.HasValue)
                {
                    try
                    {
                        // LoadWithPartialName returns null when no matching assembly is found, so
                        // a null result means not installed; any exception during loading is also
                        // treated as not installed by the catch below.
                        Assembly sqlCompactAssembly = Assembly.LoadWithPartialName("System.Data.SqlServerCe");
                        _isSqlCompactInstalled = sqlCompactAssembly != null; // This says we have it.
                    }
                    catch
                    {
                        _isSqlCompactInstalled = false;
                    }
                }

                return _isSqlCompactInstalled.GetValueOrDefault();
            }
        }

        /// <summary>
        /// As with the other name lists, the first entry is the one GetDefaultParam tests for; here
        /// "Password" selects the password default.
        /// </summary>
        public static string[] PasswordParamNames => new []{ "Password", "Pwd" };
        public static string SqlCeDataProviderDisplayName => _sqlCeDataProviderDisplayName;
        public static string SqlCeDataSourceDisplayName => _sqlCeDataSourceDisplayName;

        /// <summary>
        /// "User ID" must stay first, because GetDefaultParam uses paramNames[0] == "User ID" to
        /// pick the user id default.
        /// </summary>
        public static string[] UserIdParamNames => new[] { "User ID", "Uid", "UserName" };

        /// <summary>
        /// Inverse of GetDataProviderTypeFromDisplayName for the known types; an unlisted enum
        /// value yields an empty string.
        /// </summary>
        public static string GetDataProviderDisplayNameFromType(ConnectionStringDataProviderType providerType)
        {
            switch (providerType)
            {
                case ConnectionStringDataProviderType.OleDBDataProvider:
                    return DataProviderOleDBDataProviderDisplayName;
                case ConnectionStringDataProviderType.OdbcDataProvider:
                    return DataProviderOdbcDataProviderDisplayName;
                case ConnectionStringDataProviderType.OracleDataProvider:
                    return DataProviderOracleDataProviderDisplayName;
                case ConnectionStringDataProviderType.SqlDataProvider:
                    return DataProviderSqlDataProviderDisplayName;
                case ConnectionStringDataProviderType.SqlCeDataProvider:
                    return SqlCeDataProviderDisplayName;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins; a name matching nothing falls back
        /// to OleDB rather than failing, so callers cannot tell an unknown name from a real OleDB
        /// choice.
        /// </summary>
        public static ConnectionStringDataProviderType GetDataProviderTypeFromDisplayName(string displayName)
        {
            if (DataProviderSqlDataProviderDisplayName == displayName)
            {
                return ConnectionStringDataProviderType.SqlDataProvider;
            }
            if (SqlCeDataProviderDisplayName == displayName)
            {
                return ConnectionStringDataProviderType.SqlCeDataProvider;
            }
            if (DataProviderOleDBDataProviderDisplayName == displayName)
            {
                return ConnectionStringDataProviderType.OleDBDataProvider;
            }
            if (DataProviderOdbcDataProviderDisplayName == displayName)
            {
                return ConnectionStringDataProviderType.OdbcDataProvider;
            }
            if (DataProviderOracleDataProviderDisplayName == displayName)
            {
                return ConnectionStringDataProviderType.OracleDataProvider;
            }

            return ConnectionStringDataProviderType.OleDBDataProvider;
        }

        /// <summary>
        /// Lists the providers offered for a data source, in the order they are shown; for example
        /// SqlFileDataSource allows only SqlDataProvider, and an unlisted source gets an empty
        /// array.
        /// </summary>
        public static ConnectionStringDataProviderType[] GetDataProviderTypesFromDataSource(ConnectionStringDataSourceType sourceType)
        {
            switch (sourceType)
            {
                case ConnectionStringDataSourceType.AccessDataSource:
                    return new[] { ConnectionStringDataProviderType.OleDBDataProvider, ConnectionStringDataProviderType.OracleDataProvider };
                case ConnectionStringDataSourceType.OdbcDataSource:
                    return new[] { ConnectionStringDataProviderType.OleDBDataProvider, ConnectionStringDataProviderType.OdbcDataProvider };
                case ConnectionStringDataSourceType.OracleDataSource:
                    return new[] { ConnectionStringDataProviderType.OdbcDataProvider, ConnectionStringDataProviderType.OracleDataProvider };
                case ConnectionStringDataSourceType.SqlDataSource:
                    return new[] { ConnectionStringDataProviderType.SqlDataProvider, ConnectionStringDataProviderType.OracleDataProvider };
                case ConnectionStringDataSourceType.SqlFileDataSource:
                    return new[] { ConnectionStringDataProviderType.SqlDataProvider };
                case ConnectionStringDataSourceType.SqlCeDataSource:
                    return new[] { ConnectionStringDataProviderType.SqlCeDataProvider };
                default:
                    return new ConnectionStringDataProviderType[0];
            }
        }

        /// <summary>
        /// Keeps the order of GetDataProviderTypesFromDataSource: OdbcDataSource gives OleDB then
        /// ODBC, so the result is ".NET Framework Data Provider for OLE DB" followed by ".NET
        /// Framework Data Provider for ODBC".
        /// </summary>
        public static string[] GetDataProvidersDisplayNamesFromDataSource(ConnectionStringDataSourceType sourceType)
        {
            var providersTypes = GetDataProviderTypesFromDataSource(sourceType);
            var providersDisplayNames = new List<string>();
            providersTypes.ForEach(providerType=>providersDisplayNames.Add(GetDataProviderDisplayNameFromType(providerType)));

            return providersDisplayNames.ToArray();
        }

        public static string GetDataSourceDisplayNameFromType(ConnectionStringDataSourceType sourceType)
        {
            switch (sourceType)
            {
                case ConnectionStringDataSourceType.AccessDataSource:
                    return DataSourceAccessDataSourceDisplayName;
                case ConnectionStringDataSourceType.OdbcDataSource:
                    return DataSourceOdbcDataSourceDisplayName;
                case ConnectionStringDataSourceType.OracleDataSource:
                    return DataSourceOracleDataSourceDisplayName;
                case ConnectionStringDataSourceType.SqlDataSource:
                    return DataSourceSqlDataSourceDisplayName;
                case ConnectionStringDataSourceType.SqlFileDataSource:
                    return DataSourceSqlFileDataSourceDisplayName;
                case ConnectionStringDataSourceType.SqlCeDataSource:
                    return SqlCeDataSourceDisplayName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same first-match scheme as the provider lookup; an unrecognised name falls back to
        /// AccessDataSource.
        /// </summary>
        public static ConnectionStringDataSourceType GetDataSourceTypeFromDisplayName(string displayName)
        {
            if (DataSourceSqlDataSourceDisplayName == displayName)
            {
                return ConnectionStringDataSourceType.SqlDataSource;
            }
            if (DataSourceSqlFileDataSourceDisplayName == displayName)
            {
                return ConnectionStringDataSourceType.SqlFileDataSource;
            }
            if (DataSourceOdbcDataSourceDisplayName == displayName)
            {
                return ConnectionStringDataSourceType.OdbcDataSource;
            }
            if (DataSourceAccessDataSourceDisplayName == displayName)
            {
                return ConnectionStringDataSourceType.AccessDataSource;
            }
            if (DataSourceOracleDataSourceDisplayName == displayName)
            {
                return ConnectionStringDataSourceType.OracleDataSource;
            }
            if (SqlCeDataSourceDisplayName == displayName)
            {
                return ConnectionStringDataSourceType.SqlCeDataSource;
            }

            return ConnectionStringDataSourceType.AccessDataSource;
        }

        /// <summary>
        /// Returns the value of the first name in paramNames that the parsed string sets, or an
        /// empty string when none is set, the input is null or empty, or parsing throws.
        /// </summary>
        public static string GetParamValueFromConnectionString(string connectionString, IEnumerable<string> paramNames)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return string.Empty;
            }

            try
            {
                // SqlConnectionStringBuilder treats synonyms as one key, so with
                // "Server=db1;Uid=sa" and HostParamNames, AttachDbFilename is not set, "Data
                // Source" is reported as set because Server maps to it, and "db1" is returned.
                var cs = new SqlConnectionStringBuilder(connectionString);
                foreach (var paramName in paramNames)
                {
                    // ShouldSerialize is true only when the key was given in the string, which
                    // skips the builder's default values; a name the builder does not know yields
                    // false and the loop moves on.
                    if (cs.ShouldSerialize(paramName) && cs.TryGetValue(paramName, out object val))
                    {
                        return val.ToString();
                    }
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false for null; SQL Server and Active Directory connections qualify only when
        /// their credential or group type matches, and MacSSH always qualifies.
        /// </summary>
        public static bool SupportConnectionString(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            switch (connection.ConnectionType)
            {
                case ConnectionType.SQLServer:
                    return connection.Credentials.CredentialType == CredentialResolverConnectionType.SQLServer;
                case ConnectionType.ActiveDirectory:
                    return connection.GroupDetails.GroupType == GroupConnectionType.ActiveDirectory;
                case ConnectionType.MacSSH:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Both inputs empty give an empty string. Otherwise the name to write is the first listed
        /// name already present, or else the provider default chosen from paramNames[0], so
        /// paramNames must hold at least one entry.
        /// </summary>
        public static string UpdateConnectionStringToNewValue(string connectionString, string[] paramNames, string newValue, ConnectionStringDataProviderType providerType)
        {
            if (string.IsNullOrEmpty(connectionString) && string.IsNullOrEmpty(newValue))
            {
                return string.Empty;
            }

            var existingParam = GetExistingParam(connectionString, paramNames);
            if (string.IsNullOrEmpty(existingParam))
            {
                existingParam = GetDefaultParam(providerType, paramNames[0]);
            }

            // No usable name, for example a SQL CE user id, yields an empty string rather than the
            // original connection string.
            if (string.IsNullOrEmpty(existingParam))
            {
                return string.Empty;
            }

            // An empty connectionString still comes back empty from this call, so a new value
            // cannot be written into an empty string: "" with newValue "h" returns "".
            return UpdateConnectionStringValue(connectionString, existingParam, newValue);
        }


        /// <summary>
        /// OleDB, ODBC, SQL CE and any other value get "IP"; Oracle and SQL Server get "Addr".
        /// </summary>
        private static string GetDefaultServerParam(ConnectionStringDataProviderType providerType)
        {
            switch (providerType)
            {
                case ConnectionStringDataProviderType.OleDBDataProvider:
                case ConnectionStringDataProviderType.OdbcDataProvider:
                case ConnectionStringDataProviderType.SqlCeDataProvider:
                    return "IP";
                case ConnectionStringDataProviderType.OracleDataProvider:
                case ConnectionStringDataProviderType.SqlDataProvider:
                    return "Addr";
                default:
                    return "IP";
            }
        }

        /// <summary>
        /// Identifies which list the caller passed by its first entry only; a list starting with
        /// any other name has no default and returns empty.
        /// </summary>
        private static string GetDefaultParam(ConnectionStringDataProviderType providerType, string paramName)
        {
            if (paramName == HostParamNames[0])
            {
                return GetDefaultServerParam(providerType);
            }

            if (paramName == UserIdParamNames[0])
            {
                return GetDefaultUserIdParam(providerType);
            }

            if (paramName == PasswordParamNames[0])
            {
                return GetDefaultPasswordParam(providerType);
            }
            return string.Empty;
        }

        private static string GetDefaultPasswordParam(ConnectionStringDataProviderType providerType)
        {
            switch (providerType)
            {
                case ConnectionStringDataProviderType.OleDBDataProvider:
                case ConnectionStringDataProviderType.OdbcDataProvider:
                case ConnectionStringDataProviderType.SqlCeDataProvider:
                    return "Password";
                case ConnectionStringDataProviderType.OracleDataProvider:
                case ConnectionStringDataProviderType.SqlDataProvider:
                    return "Pwd";
                default:
                    return "Password";
            }
        }

        /// <summary>
        /// SQL CE has no user id default, which makes UpdateConnectionStringToNewValue return an
        /// empty string when no user id is already present.
        /// </summary>
        private static string GetDefaultUserIdParam(ConnectionStringDataProviderType providerType)
        {
            switch (providerType)
            {
                case ConnectionStringDataProviderType.OleDBDataProvider:
                case ConnectionStringDataProviderType.OdbcDataProvider:
                    return "User ID";
                case ConnectionStringDataProviderType.SqlCeDataProvider:
                    return string.Empty;
                case ConnectionStringDataProviderType.OracleDataProvider:
                case ConnectionStringDataProviderType.SqlDataProvider:
                    return "Uid";
                default:
                    return "User ID";
            }
        }

        /// <summary>
        /// Returns the first listed name the builder reports as set; because of synonyms this can
        /// be a different spelling from the one in the string, e.g. "Server=x" with HostParamNames
        /// returns "Data Source", which still addresses the same key when rewriting.
        /// </summary>
        private static string GetExistingParam(string connectionString, IEnumerable<string> paramNames)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return string.Empty;
            }

            try
            {
                var cs = new SqlConnectionStringBuilder(connectionString);
                foreach (var paramName in paramNames)
                {
                    if (cs.ShouldSerialize(paramName))
                    {
                        return paramName;
                    }
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes newValue under paramName, or removes the parameter when newValue is empty; the
        /// builder then regenerates the string using its own canonical keywords and formatting.
        /// </summary>
        private static string UpdateConnectionStringValue(string connectionString, string paramName, string newValue)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return string.Empty;
            }

            try
            {
                var cs = new SqlConnectionStringBuilder(connectionString);

                // Removing before adding makes an empty newValue delete the key instead of storing
                // an empty value; a non-empty value is added back under the same key.
                if (cs.ContainsKey(paramName))
                {
                    cs.Remove(paramName);
                    if (!string.IsNullOrEmpty(newValue))
                    {
                        cs.Add(paramName, newValue);
                    }

                    return cs.ConnectionString;
                }

                // Key absent: add it only for a non-empty value, otherwise the string is returned
                // as the builder re-serialised it.
                if (!string.IsNullOrEmpty(newValue))
                {
                    cs.Add(paramName, newValue);
                }

                return cs.ConnectionString;
            }
            catch (Exception)
            {
                // Any builder exception, such as a keyword the builder does not accept in the
                // input or in paramName, hands back the input unchanged.
                return connectionString;
            }
        }
    }
}
