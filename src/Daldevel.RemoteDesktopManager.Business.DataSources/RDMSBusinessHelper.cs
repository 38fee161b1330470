/*
 * Turns connections and data source settings into entity objects. Each connection's payload is
 * encrypted by the supplied security provider and stored alongside its plainly copied identifiers
 * and metadata. Settings are copied field by field and also serialized whole into a string. The
 * array method runs each connection through the single conversion, so output order matches input
 * order.
 */
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;


namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public static class RDMSBusinessHelper
    {
        public static ConnectionInfoEntity ToConnectionInfoEntity(BaseConnectionDataSource dataSource, Connection connection, ISecurityProvider securityProvider)
        {
            // A null connection gives a null entity and never reaches the security provider, so
            // null elements pass through the array conversion.
            if (connection == null)
                return null;

            var data = securityProvider.Encrypt(dataSource, connection);

            return new ConnectionInfoEntity()
            {
                ID = connection.ID,
                ConnectionType = connection.ConnectionType,
                Data = data,
                GroupMain = connection.GroupMain,
                MetaData = connection.ToMetaDataEntity(),
                SecurityGroup = connection.SecurityGroup,
                RepositoryID = connection.RepositoryID.ToGuidNullable()
            };
        }

        public static ConnectionInfoEntity[] ToConnectionInfos(BaseConnectionDataSource dataSource, Connection[] connections, ISecurityProvider securityProvider)
        {
            // A null array makes Select throw.
            return connections.Select(o => ToConnectionInfoEntity(dataSource, o, securityProvider)).ToArray();
        }

        public static DataSourceSettingsEntity ToDataSourceSettingsEntity(DataSourceSettings dataSourceSettings)
        {
            DataSourceSettingsEntity result = new DataSourceSettingsEntity();

            // Null settings yield an empty entity rather than null.
            if (dataSourceSettings == null)
                return result;

            result.AllowOfflineMode = dataSourceSettings.AllowOfflineMode;
            result.OfflineModeExpiration = dataSourceSettings.OfflineModeExpiration;
            result.ConnectionCacheID = dataSourceSettings.ConnectionCacheID;
            result.IntelligentCacheID = dataSourceSettings.IntelligentCacheID;
            result.Settings = SerializationManager.SaveObjectToString(dataSourceSettings);

            return result;
        }
    }
}
