using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class ConnectionService : IConnectionService
	{
		public string ServiceName => "Connection Service";

		public Connection[] Connections => ConnectionManager.Connections ?? new Connection[0];

		public Connection[] ConnectionsCache => this.Connections;

		public Connection[] Credentials => this.Connections.Where(c => c.ConnectionType == ConnectionType.Credential).ToArray();

		public Connection[] CredentialsAndCredentialDataEntries => this.Connections.Where(c => c.ConnectionType == ConnectionType.Credential || IsCredentialDataEntry(c)).ToArray();

		public BaseConnectionDataSource DataSource
		{
			get { return ConnectionManager.DataSource; }
			set
			{
				// Another data source chosen: it becomes the current one and is opened, its entries loaded.
				if (ConnectionManager.DataSource != value)
				{
					DataSourceManager.DataSource = value;
					DataSourceManager.SelectDataSource();
				}
			}
		}

		public DataSourceSettings DataSourceSettings => ConnectionManager.DataSourceSettings;

		public bool IsReady => ConnectionManager.IsReady;

		public Connection[] Sessions => this.Connections.Where(c => c.ConnectionType != ConnectionType.Group && c.ConnectionType != ConnectionType.Credential && c.ConnectionType != ConnectionType.DataEntry && c.ConnectionType != ConnectionType.Contact && c.ConnectionType != ConnectionType.Document).ToArray();

		public Connection[] SessionTools => ConnectionManager.SessionTools;

		public void AddConnection(BaseConnectionDataSource dataSource, Connection connection)
		{
			ConnectionManager.AddConnection(dataSource, connection, false);
		}

		public Connection CreateConnectionInstance(ConnectionType connectionType, bool applyDefaultTemplate)
		{
			return ConnectionManager.CreateConnectionInstance(connectionType, applyDefaultTemplate);
		}

		public string CreateStamp(Connection[] connections)
		{
			return ConnectionManager.CreateStamp(connections);
		}

		public CredentialInfo ExtractCredentials(Connection connection, bool resolveCredentials, bool promptForPassword)
		{
			return ConnectionManager.ExtractCredentials(connection, resolveCredentials, promptForPassword);
		}

		public Connection[] FindConnectionGroups(string groupName)
		{
			return this.Connections.Where(c => c.ConnectionType == ConnectionType.Group && string.Equals(c.Group, groupName, StringComparison.OrdinalIgnoreCase)).ToArray();
		}

		public Connection Prepare(Connection connection, bool resolveCredentials)
		{
			return ConnectionManager.Prepare(connection, resolveCredentials, true, true);
		}

		public bool RefreshConnections()
		{
			return ConnectionManager.RefreshConnections();
		}

		public void RefreshDataSourceSettings()
		{
			ConnectionManager.RefreshDataSourceSettings();
		}

		public void ResetCache()
		{
			ConnectionManager.ResetCache();
		}

		public void SaveConnection(BaseConnectionDataSource dataSource, Connection connection, Connection original = null, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.Current)
		{
			ConnectionManager.SaveConnection(dataSource, connection, original, destination);
		}

		public void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
		{
			ConnectionManager.SaveDataSourceSettings(dataSourceSettings);
		}

		private static bool IsCredentialDataEntry(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.DataEntry && connection.DataEntry != null && connection.DataEntry.HasType(DataEntryConnectionType.Credential);
		}
	}
}
