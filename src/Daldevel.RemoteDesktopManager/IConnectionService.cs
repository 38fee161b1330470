using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionService : IService
	{
		Connection[] Connections { get; }
		Connection[] ConnectionsCache { get; }
		Connection[] Credentials { get; }
		Connection[] CredentialsAndCredentialDataEntries { get; }
		BaseConnectionDataSource DataSource { get; set; }
		DataSourceSettings DataSourceSettings { get; }
		bool IsReady { get; }
		Connection[] Sessions { get; }
		Connection[] SessionTools { get; }
		void AddConnection(BaseConnectionDataSource dataSource, Connection connection);
		Connection CreateConnectionInstance(ConnectionType connectionType, bool applyDefaultTemplate);
		string CreateStamp(Connection[] connections);
		CredentialInfo ExtractCredentials(Connection connection, bool resolveCredentials, bool promptForPassword);
		CredentialInfo GetCredentialResolved(Connection connection, string credentialConnectionID);
		Connection[] FindConnectionGroups(string groupName);
		Connection Prepare(Connection connection, bool resolveCredentials);
		bool RefreshConnections();
		void RefreshDataSourceSettings();
		void ResetCache();
		void SaveConnection(BaseConnectionDataSource dataSource, Connection connection, Connection original = null, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.Current);
		void SaveDataSourceSettings(DataSourceSettings dataSourceSettings);
	}
}
