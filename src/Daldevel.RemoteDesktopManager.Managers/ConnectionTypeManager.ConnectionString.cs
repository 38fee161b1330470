using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionTypeManager
    {
        /// <summary>
        /// The connection string of the entry (its credentials of the connection string kind); null when it has none.
        /// </summary>
        public static DataConnectionString GetConnectionString(Connection connection, bool applyCredentials)
        {
            if (connection == null || connection.Credentials == null || string.IsNullOrEmpty(connection.Credentials.ConnectionString))
            {
                return null;
            }

            var connectionString = applyCredentials
                ? VariableManager.ExpandEnvironmentVariables(connection.Credentials.ConnectionString)
                : connection.Credentials.ConnectionString;

            return new DataConnectionString
            {
                ConnectionString = connectionString,
                DataProviderType = connection.Credentials.DataProviderType,
                DataSourceType = connection.Credentials.DataSourceType,
            };
        }
    }
}
