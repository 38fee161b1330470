using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>What saving an entry did, for the activity log.</summary>
	public enum SaveConnectionLogResult
	{
		None,
		Insert,
		Insert_NoActivity,
		Update,
	}

	public static partial class ConnectionManager
	{
		// The entries of the current data source.
		private static readonly ConnectionList cc3291676fb2607708e59139c9f07e179 = new ConnectionList();

		// The data source (ID and repository) whose entries are loaded.
		private static string ccb10a169b7475de481592d4594ad78f2 = string.Empty;
		private static string c5daa90dda6042026add9191ca46be0af = string.Empty;

		// True until the first load of a data source is done.
		private static bool c1f700930bf08c14c5262be32c4bfadce = true;

		// The credentials suggested for the current data source.
		private static object c638285fe64dc17bf089f4eceb826d2cb;

		// The refresh timer of the data source; stopped while loading.
		private static readonly System.Timers.Timer cd0a9b1625dcf8a64e8e6413f662d7f3f = new System.Timers.Timer { Enabled = false };

		private static int c8cc3bf41ad30cf8e9cc525a264bf5f26;

		// The data source last reported to the usage events.
		private static Guid ca09d97c8aa7bbb7d4a60b6134b03a7ed;

		// Lookup caches of the loaded entries, by ID and by name.
		private static readonly Dictionary<Guid, Connection> c355ca096f4701bf3764726d37cc2c70d = new Dictionary<Guid, Connection>();
		private static readonly Dictionary<string, Connection> cffa4f74ad6da411074afb5589d55dc3f = new Dictionary<string, Connection>(StringComparer.OrdinalIgnoreCase);
		private static Connection[] c7d6512817103cf099972bd3b8df3a7e2;

		internal static ConnectionList RDMConnectionList
		{
			get { return cc3291676fb2607708e59139c9f07e179; }
		}

		private static DataSourceSettings dataSourceSettings
		{
			get { return DataSourceSettings; }
			set { DataSourceSettings = value; }
		}

		internal partial class ConnectionList
		{
			public Connection[] Items
			{
				get { return ToArray(); }
			}

			public List<Connection> CachedLoadedConnections
			{
				get { return ToArray().ToList(); }
			}

			/// <summary>How many times the user changed the selection since the list was loaded.</summary>
			public int SelectionChanged { get; set; }

			internal List<Connection> c37af79723f6f43d331c0e2bbb11446fe
			{
				get { return Connections; }
			}

			public void AddConnection(Connection connection)
			{
				Add(connection);
			}

			public void RemoveConnection(Connection connection)
			{
				Remove(connection);
			}

			public Connection[] GetConnections()
			{
				return ToArray();
			}

			public void LoadConnections(Connection[] list)
			{
				Clear();
				Add(list);
			}

			internal Connection[] caff5f7c0ec46b214375a246f1eee4ed9()
			{
				return ToArray();
			}

			// Keeps only the given entries (those the user may see).
			internal void c54c3ed9c1d2cbc1afd034718d2f8d50f(Connection[] list)
			{
				LoadConnections(list);
			}

			internal void c06232d94669395930aefb454fa052c74(Predicate<Connection> match)
			{
				RemoveAll(match);
			}

			internal void c4455b9d6e64e209045ca8630bbd77736(Connection connection)
			{
				Add(connection);
			}

			internal void c0fb70741c026b8cecf059c502ba59ab7()
			{
				Clear();
			}
		}

		// The entries as the data source gave them, without the empty ones.
		private static Connection[] ce0a2bcfdc3834a1e32c6c730dca8df4d(Connection[] connections, bool distinct)
		{
			if (connections == null)
				return new Connection[0];

			var list = connections.Where(c => c != null);
			if (distinct)
				list = list.Distinct();

			return list.ToArray();
		}

		// Merges one loaded entry into the list: a deleted one goes, a changed one replaces the one with its ID.
		private static void c5c1775c35522c1ae8ac967b42a340bbf(Connection connection, bool callCustomPreProcess, bool isNew)
		{
			cc3291676fb2607708e59139c9f07e179.RemoveAll(c => c != null && c != connection && c.ID == connection.ID);

			if (connection.IntelligentCacheAction == IntelligentCacheAction.Deleted)
			{
				cc3291676fb2607708e59139c9f07e179.Remove(connection);
				return;
			}

			if (isNew || !cc3291676fb2607708e59139c9f07e179.Connections.Contains(connection))
				cc3291676fb2607708e59139c9f07e179.Add(connection);
		}

		// The entries that stay in the view: not deleted, and (offline) not left out of the offline cache.
		private static Connection[] c93fd6915420ddb8cb89e69140816f07b(Connection[] connections, bool offline)
		{
			if (connections == null)
				return new Connection[0];

			return connections.Where(c => c != null && c.IntelligentCacheAction != IntelligentCacheAction.Deleted).ToArray();
		}

		// True when the host of the entry answers, so its VPN is not needed.
		private static bool c9d0e108d1ad829c3ca1fd3108c5b5bcb(Connection connection, ref VpnResult vpnResult)
		{
			if (connection == null || string.IsNullOrEmpty(connection.Host))
				return false;

			try
			{
				using (var ping = new Ping())
				{
					return ping.Send(connection.Host, 1000).Status == IPStatus.Success;
				}
			}
			catch (PingException)
			{
				return false;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		// An entry saved for the first time from an existing one (a copy or a move) brings no new activity.
		private static bool cb2e8f5581b6b00a35a3864812f2a930b(Connection connection, Connection oldConnection)
		{
			return oldConnection != null && oldConnection.ID == connection.ID;
		}

		private static void c426d981f7859e097c693cf2c4ba8dd77(SaveConnectionLogResult logResult, Connection connection)
		{
			switch (logResult)
			{
				case SaveConnectionLogResult.Insert:
					LogManager.LogConnectionInformation(connection, "Entry created");
					break;
				case SaveConnectionLogResult.Update:
					LogManager.LogDocumentUpdated(connection);
					break;
			}
		}

		public static ConnectionResult OpenConnection(Connection connection, OpenConnectionMode openConnectionMode)
		{
			return OpenConnection(connection, new OpenConnectionParameter(openConnectionMode));
		}

		// The loaded entry with this ID; with a folder given, the one in that folder first.
		public static Connection FindConnection(Guid id, string groupMain)
		{
			var found = cc3291676fb2607708e59139c9f07e179.Items.Where(c => c != null && c.ID == id).ToArray();
			if (found.Length == 0)
				return null;

			if (!string.IsNullOrEmpty(groupMain))
				return found.FirstOrDefault(c => string.Equals(c.GroupMain, groupMain, StringComparison.OrdinalIgnoreCase)) ?? found[0];

			return found[0];
		}

		// The loaded entries (folders excepted) that sit directly in this folder.
		public static Connection[] FindConnectionsInGroup(string groupName)
		{
			return Connections.Where(c => c != null && c.ConnectionType != ConnectionType.Group
				&& string.Equals(c.Group ?? string.Empty, groupName ?? string.Empty, StringComparison.OrdinalIgnoreCase)).ToArray();
		}

		private static void ClearConnections(bool dispose)
		{
			if (dispose)
				cc3291676fb2607708e59139c9f07e179.Connections.ForEach(c => c.Dispose());

			cc3291676fb2607708e59139c9f07e179.Clear();
			ClearCaches();
			Connections = new Connection[0];
		}

		// The data source refuses a user whose account has expired.
		private static bool UserIsExpired(BaseConnectionDataSource dataSource)
		{
			return dataSource != null && dataSource.IsExpired;
		}

		internal static Connection[] ValidateConnections(Connection[] connections, bool removeInvalid)
		{
			return ce0a2bcfdc3834a1e32c6c730dca8df4d(connections, removeInvalid);
		}

		// The entries of a Devolutions Server source keep their form here: that source is not served.
		internal static Connection ConvertDVLSConnections(Connection connection)
		{
			return connection;
		}

		// True when the entries of this data source are loaded already (nothing to read again).
		internal static bool SyncConnectionsFromCache(BaseConnectionDataSource dataSource)
		{
			return dataSource != null && cc3291676fb2607708e59139c9f07e179.Count > 0
				&& string.Equals(ccb10a169b7475de481592d4594ad78f2, dataSource.ID.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		// An empty list gets the root folder of the data source.
		internal static void InitRoot()
		{
			var root = RootConnectionManager.RootConnection;
			if (root != null)
				cc3291676fb2607708e59139c9f07e179.Connections.Add(root);
		}

		// Folders first, then by folder path and name.
		internal static void SortConnections(List<Connection> connections)
		{
			connections.Sort((a, b) =>
			{
				var byType = (b.ConnectionType == ConnectionType.Group).CompareTo(a.ConnectionType == ConnectionType.Group);
				if (byType != 0)
					return byType;

				var byGroup = string.Compare(a.Group, b.Group, StringComparison.OrdinalIgnoreCase);
				return byGroup != 0 ? byGroup : string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
			});
		}
	}
}
