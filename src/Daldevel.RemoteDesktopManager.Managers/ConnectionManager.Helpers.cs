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
		private static readonly ConnectionList rdmConnectionList = new ConnectionList();

		// The data source (ID and repository) whose entries are loaded.
		private static string loadedDataSourceID = string.Empty;
		private static string loadedRepositoryID = string.Empty;

		// True until the first load of a data source is done.
		private static bool isFirstLoad = true;

		// The credentials suggested for the current data source.
		private static object suggestedCredentials;

		// The refresh timer of the data source; stopped while loading.
		private static readonly System.Timers.Timer refreshTimer = new System.Timers.Timer { Enabled = false };

		private static int subConnectionCount;

		// The data source last reported to the usage events.
		private static Guid reportedDataSourceID;

		// Lookup caches of the loaded entries, by ID and by name.
		private static readonly Dictionary<Guid, Connection> connectionsByID = new Dictionary<Guid, Connection>();
		private static readonly Dictionary<string, Connection> connectionsByName = new Dictionary<string, Connection>(StringComparer.OrdinalIgnoreCase);
		private static Connection[] cachedConnections;

		internal static ConnectionList RDMConnectionList
		{
			get { return rdmConnectionList; }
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

			internal List<Connection> LoadedConnections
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

			internal Connection[] ToConnectionArray()
			{
				return ToArray();
			}

			// Keeps only the given entries (those the user may see).
			internal void KeepConnections(Connection[] list)
			{
				LoadConnections(list);
			}

			internal void RemoveConnections(Predicate<Connection> match)
			{
				RemoveAll(match);
			}

			internal void AppendConnection(Connection connection)
			{
				Add(connection);
			}

			internal void RemoveAllConnections()
			{
				Clear();
			}
		}

		// The entries as the data source gave them, without the empty ones.
		private static Connection[] RemoveEmptyConnections(Connection[] connections, bool distinct)
		{
			if (connections == null)
				return new Connection[0];

			var list = connections.Where(c => c != null);
			if (distinct)
				list = list.Distinct();

			return list.ToArray();
		}

		// Merges one loaded entry into the list: a deleted one goes, a changed one replaces the one with its ID.
		private static void MergeLoadedConnection(Connection connection, bool callCustomPreProcess, bool isNew)
		{
			rdmConnectionList.RemoveAll(c => c != null && c != connection && c.ID == connection.ID);

			if (connection.IntelligentCacheAction == IntelligentCacheAction.Deleted)
			{
				rdmConnectionList.Remove(connection);
				return;
			}

			if (isNew || !rdmConnectionList.Connections.Contains(connection))
				rdmConnectionList.Add(connection);
		}

		// The entries that stay in the view: not deleted, and (offline) not left out of the offline cache.
		private static Connection[] RemoveDeletedConnections(Connection[] connections, bool offline)
		{
			if (connections == null)
				return new Connection[0];

			return connections.Where(c => c != null && c.IntelligentCacheAction != IntelligentCacheAction.Deleted).ToArray();
		}

		// True when the host of the entry answers, so its VPN is not needed.
		private static bool IsHostReachable(Connection connection, ref VpnResult vpnResult)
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
		private static bool IsSavedFromExisting(Connection connection, Connection oldConnection)
		{
			return oldConnection != null && oldConnection.ID == connection.ID;
		}

		private static void LogSaveResult(SaveConnectionLogResult logResult, Connection connection)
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
			var found = rdmConnectionList.Items.Where(c => c != null && c.ID == id).ToArray();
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
				rdmConnectionList.Connections.ForEach(c => c.Dispose());

			rdmConnectionList.Clear();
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
			return RemoveEmptyConnections(connections, removeInvalid);
		}

		// The entries of a Devolutions Server source keep their form here: that source is not served.
		internal static Connection ConvertDVLSConnections(Connection connection)
		{
			return connection;
		}

		// True when the entries of this data source are loaded already (nothing to read again).
		internal static bool SyncConnectionsFromCache(BaseConnectionDataSource dataSource)
		{
			return dataSource != null && rdmConnectionList.Count > 0
				&& string.Equals(loadedDataSourceID, dataSource.ID.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		// An empty list gets the root folder of the data source.
		internal static void InitRoot()
		{
			var root = RootConnectionManager.RootConnection;
			if (root != null)
				rdmConnectionList.Connections.Add(root);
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
