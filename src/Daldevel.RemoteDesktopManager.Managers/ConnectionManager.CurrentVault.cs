using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static void AddConnection(Connection connection)
		{
			AddConnection(CurrentVaultDataSource, connection, false);
		}

		public static void EditConnection(Connection connection, Connection original)
		{
			SaveConnection(connection, original, CurrentVaultDataSource);
		}

		public static bool DeleteConnection(Connection connection)
		{
			return DeleteConnection(CurrentVaultDataSource, connection);
		}

		private static BaseConnectionDataSource CurrentVaultDataSource
		{
			get { return PrivateConnectionManager.IsCurrent ? PrivateConnectionManager.PrivateDataSource : DataSource; }
		}
	}
}
