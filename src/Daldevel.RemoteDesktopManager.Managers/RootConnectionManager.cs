using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RootConnectionManager
	{
		private static Connection rootConnection;

		/// <summary>
		/// The data source has saved a root entry.
		/// </summary>
		public static bool HasRootConnection
		{
			get { return ConnectionManager.Connections.Any(c => c.IsRootConnection()); }
		}

		/// <summary>
		/// The saved root entry, else a new one that saving will add.
		/// </summary>
		public static Connection RootConnection
		{
			get
			{
				var loaded = ConnectionManager.Connections.FirstOrDefault(c => c.IsRootConnection());

				if (loaded != null)
				{
					return loaded;
				}

				return rootConnection ?? (rootConnection = new Connection { ID = Guid.NewGuid(), ConnectionType = ConnectionType.Root, Name = "Root" });
			}
			set { rootConnection = value; }
		}

		/// <summary>
		/// Forgets the unsaved root entry (another data source was chosen).
		/// </summary>
		public static void Clear()
		{
			rootConnection = null;
		}

		public static void Save(Connection connection)
		{
			if (connection == null || !connection.IsRootConnection())
			{
				return;
			}

			rootConnection = connection;

			if (ConnectionManager.DataSource != null)
			{
				ConnectionManager.DataSource.SaveConnection(connection);
			}
		}
	}
}
