using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PrivateConnectionManager
	{
		private static BaseConnectionDataSource privateDataSource;
		private static Guid privateDataSourceOwnerID;
		private static Connection[] connections = new Connection[0];

		#region Properties

		/// <summary>
		/// The navigation shows the private vault instead of the data source.
		/// </summary>
		public static bool IsCurrent { get; set; }

		public static bool IsSupported
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				return dataSource != null && dataSource.PrivateVaultConnectionType != PrivateVaultConnectionType.None;
			}
		}

		/// <summary>
		/// The data source of the private vault of the current data source, created once per data source.
		/// </summary>
		public static BaseConnectionDataSource PrivateDataSource
		{
			get
			{
				var owner = ConnectionManager.DataSource;

				if (owner == null || !IsSupported)
				{
					return null;
				}

				if (privateDataSource == null || privateDataSourceOwnerID != owner.ID)
				{
					privateDataSourceOwnerID = owner.ID;
					privateDataSource = Kernel.DataSourceService != null ? Kernel.DataSourceService.CreatePrivateVaultXmlDataSource() : null;
					connections = new Connection[0];
					IsLoaded = false;
				}

				return privateDataSource;
			}
		}

		public static bool IsLoaded { get; private set; }

		public static bool IsReady
		{
			get { return IsLoaded && PrivateDataSource != null; }
		}

		public static bool IsReadOnly
		{
			get { return PrivateDataSource == null || PrivateDataSource.IsReadOnly || OfflineManager.IsOffline; }
		}

		public static Connection[] Connections
		{
			get
			{
				if (!IsLoaded)
				{
					Refresh();
				}

				return connections;
			}
			set
			{
				// The entries read back from the private data source after a change.
				connections = value ?? new Connection[0];
				IsLoaded = true;
			}
		}

		public static Connection[] ConnectionsCache
		{
			get { return connections; }
		}

		/// <summary>
		/// The entries and, after each, the sub-entries it holds.
		/// </summary>
		public static Connection[] ConnectionWithSubConnections
		{
			get { return Connections.SelectMany(WithChildren).ToArray(); }
		}

		public static Connection[] CredentialsAndCredentialDataEntries
		{
			get
			{
				return Connections.Where(c => c.ConnectionType == ConnectionType.Credential
					|| (c.ConnectionType == ConnectionType.DataEntry && c.DataEntry.ConnectionTypes.Any(t => t.DataEntryConnectionType == DataEntryConnectionType.Credential))).ToArray();
			}
		}

		public static int EntryCount
		{
			get { return Connections.Count(c => c.ConnectionType != ConnectionType.Group); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads the entries of the private vault again.
		/// </summary>
		public static void Refresh()
		{
			var dataSource = PrivateDataSource;

			if (dataSource == null)
			{
				connections = new Connection[0];
				IsLoaded = false;
				return;
			}

			try
			{
				connections = dataSource.GetConnections() ?? new Connection[0];
				IsLoaded = true;
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				connections = new Connection[0];
				IsLoaded = false;
			}
		}

		/// <summary>
		/// Replaces the entries of the private vault with those of an entry list (its XML).
		/// </summary>
		public static void SaveConnectionContent(string content)
		{
			var dataSource = PrivateDataSource;

			if (dataSource == null || IsReadOnly || string.IsNullOrEmpty(content))
			{
				return;
			}

			var list = SerializationManager.LoadObjectFromString<List<Connection>>(content, true);

			if (dataSource.SaveConnections(list.ToArray()))
			{
				Refresh();
			}
		}

		public static bool IsPrivateConnection(Connection connection)
		{
			return connection != null && IsSupported && Connections.Any(c => c.ID == connection.ID);
		}

		public static Connection FindConnection(string connectionId)
		{
			Guid id;
			return Guid.TryParse(connectionId, out id) ? FindConnection(id) : null;
		}

		public static Connection FindConnection(Guid? connectionId)
		{
			return connectionId.HasValue ? ConnectionWithSubConnections.FirstOrDefault(c => c.ID == connectionId.Value) : null;
		}

		/// <summary>The private entry with this ID; with a folder given, the one in that folder first.</summary>
		public static Connection FindConnection(Guid id, string groupMain)
		{
			var found = ConnectionWithSubConnections.Where(c => c != null && c.ID == id).ToArray();
			if (found.Length == 0)
			{
				return null;
			}

			if (!string.IsNullOrEmpty(groupMain))
			{
				return found.FirstOrDefault(c => string.Equals(c.GroupMain, groupMain, StringComparison.OrdinalIgnoreCase)) ?? found[0];
			}

			return found[0];
		}

		public static string FindConnectionIDByName(string name, bool checkGlobalAvailability)
		{
			var found = Connections.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

			if (found == null && checkGlobalAvailability)
			{
				found = ConnectionManager.Connections.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
			}

			return found != null ? found.ID.ToString() : null;
		}

		/// <summary>
		/// The folder entry of a folder path; a new unsaved one when there is none and null is not allowed.
		/// </summary>
		public static Connection FindConnectionGroup(string groupName, bool allowNull = true)
		{
			var found = Connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Group && string.Equals(c.Group, groupName, StringComparison.OrdinalIgnoreCase));

			if (found != null || allowNull || string.IsNullOrEmpty(groupName))
			{
				return found;
			}

			return new Connection
			{
				ID = Guid.NewGuid(),
				ConnectionType = ConnectionType.Group,
				Group = groupName,
				Name = FileManager.GetFileName(groupName),
			};
		}

		/// <summary>
		/// The folder entry of the path and those of its sub-folders.
		/// </summary>
		public static Connection[] FindConnectionGroups(string groupName)
		{
			var prefix = (groupName ?? string.Empty) + "\\";
			return Connections.Where(c => c.ConnectionType == ConnectionType.Group
				&& (string.Equals(c.Group, groupName, StringComparison.OrdinalIgnoreCase) || (c.Group ?? string.Empty).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))).ToArray();
		}

		public static Connection[] FindConnectionsInGroup(string groupName)
		{
			return Connections.Where(c => c.ConnectionType != ConnectionType.Group && string.Equals(c.Group ?? string.Empty, groupName ?? string.Empty, StringComparison.OrdinalIgnoreCase)).ToArray();
		}

		/// <summary>
		/// The entries that sit in one folder only (the group field names no other folder).
		/// </summary>
		public static Connection[] ConnectionsNoMultiGroup()
		{
			return Connections.Where(c => (c.Group ?? string.Empty).IndexOf(';') < 0).ToArray();
		}

		public static string GetPrivateConnectionCacheID()
		{
			var dataSource = PrivateDataSource;
			return dataSource != null ? "PrivateVault_" + dataSource.ID.ToString("N") : string.Empty;
		}

		private static IEnumerable<Connection> WithChildren(Connection connection)
		{
			yield return connection;

			if (connection.Children == null)
			{
				yield break;
			}

			foreach (var child in connection.Children.SelectMany(WithChildren))
			{
				yield return child;
			}
		}

		#endregion
	}
}
