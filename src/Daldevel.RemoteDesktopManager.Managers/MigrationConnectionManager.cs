using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class MigrationConnectionManager
	{
		/// <summary>
		/// Migrates one loaded entry in memory; true when its form changed.
		/// </summary>
		public static bool MigrateConnection(BaseConnectionDataSource dataSource, Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			var group = connection.Group;
			var groupMain = connection.GroupMain;
			var groups = connection.Groups;

			if (connection.Group == null)
			{
				connection.Group = string.Empty;
			}

			if (connection.Groups != null && connection.Groups.Length > 0 && string.IsNullOrEmpty(connection.Group))
			{
				connection.Group = connection.Groups[0];
			}

			GroupConnectionTypeManager.NormalizeGroup(connection);

			return !string.Equals(group, connection.Group, StringComparison.Ordinal)
				|| !string.Equals(groupMain, connection.GroupMain, StringComparison.Ordinal)
				|| (groups != null && connection.Groups != null && !groups.SequenceEqual(connection.Groups));
		}

		/// <summary>
		/// Migrates the entries of the data source and saves those that changed; true when any was saved (the entries
		/// are then read again).
		/// </summary>
		public static bool MigrateDataSource(BaseConnectionDataSource dataSource, Connection rootConnection, Connection[] connections)
		{
			if (dataSource == null || connections == null || dataSource.IsReadOnly || OfflineManager.IsOffline)
			{
				return false;
			}

			var changed = connections.Where(c => c != null && c != rootConnection && MigrateConnection(dataSource, c)).ToArray();

			if (changed.Length == 0)
			{
				return false;
			}

			LogManager.LogInfo("Migrating " + changed.Length + " entries of the data source " + dataSource.Name);
			dataSource.SaveConnections(changed);
			return true;
		}
	}
}
