using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class OpenedConnectionManager
	{
		private static readonly List<ConnectionWatcher> watchers = new List<ConnectionWatcher>();

		/// <summary>The navigation shows the opened sessions.</summary>
		public static bool IsCurrent { get; set; }

		public static Connection LastOpenConnection { get; private set; }

		public static OpenedConnection[] OpenedConnections
		{
			get
			{
				return Watchers.Where(w => !w.IsEmbedded).Select(w => new OpenedConnection
				{
					ConnectionID = w.Connection != null ? w.Connection.ID : Guid.Empty,
					ID = w.Connection != null ? w.Connection.ID.ToString() : w.ID.ToString(),
					Title = w.Connection != null ? w.Connection.Name : string.Empty,
					StartTime = w.ConnectionResult.OpenedDate,
					OpenedMode = w.ConnectionResult.OpenConnectionMode.ToString(),
					Image = w.Connection != null ? w.Connection.SmallImage : null,
				}).Concat(Kernel.EmbeddedViewService.EmbeddedConnectionsConnected.Select(c => new OpenedConnection
				{
					ConnectionID = c.Connection.ID,
					ID = c.Connection.ID.ToString(),
					Title = c.Title,
					StartTime = c.StartTime,
					OpenedMode = c.OpenConnectionMode.ToString(),
					Image = c.Connection.SmallImage,
				})).ToArray();
			}
		}

		// The entries of the sessions open now.
		public static Connection[] OpenedEntries
		{
			get { return Watchers.Where(w => w.Connection != null).Select(w => w.Connection).ToArray(); }
		}

		private static ConnectionWatcher[] Watchers
		{
			get
			{
				RemoveClosed();
				lock (watchers)
				{
					return watchers.ToArray();
				}
			}
		}

		// Drops the sessions that ended; the VPN of one whose program ended on its own closes as when it is closed. A
		// program's end is read out of the lock: the thread raising it holds the process while it calls here.
		private static void RemoveClosed()
		{
			ConnectionWatcher[] ended;
			lock (watchers)
			{
				ended = watchers.ToArray();
			}

			ended = ended.Where(w => w.IsClosed).ToArray();
			lock (watchers)
			{
				ended = ended.Where(watchers.Remove).ToArray();
			}

			foreach (var watcher in ended.Where(w => !w.ClosedByUser))
				watcher.CloseVPN();
		}

		public static void AddOpenedConnection(ConnectionWatcher watcher)
		{
			if (watcher == null || watcher.ConnectionResult == null)
				return;

			lock (watchers)
			{
				watchers.Add(watcher);
			}

			var process = watcher.ConnectionResult.Process;
			if (process != null)
			{
				try
				{
					process.EnableRaisingEvents = true;
					process.Exited += (sender, e) => RemoveClosed();
				}
				catch (InvalidOperationException)
				{
				}
			}

			LastOpenConnection = watcher.Connection;
		}

		public static void ClearLastOpenConnection()
		{
			LastOpenConnection = null;
		}

		// Closes the sessions of the entry (or the session) with this ID.
		public static void Close(Guid id)
		{
			foreach (var watcher in Watchers.Where(w => w.ID == id || (w.Connection != null && w.Connection.ID == id)))
				watcher.Close();

			RemoveClosed();
		}

		public static ConnectionWatcher Find(Guid id)
		{
			return Watchers.FirstOrDefault(w => w.ID == id) ?? Watchers.FirstOrDefault(w => w.Connection != null && w.Connection.ID == id);
		}

		public static bool HasOpenedConnectionOnClose()
		{
			return Watchers.Length > 0;
		}

		// A session opened from one of the entries in this folder (or its sub-folders).
		public static bool HasOpenedSubConnection(Connection connection)
		{
			if (connection == null || string.IsNullOrEmpty(connection.Group))
				return false;

			var folder = connection.Group;
			return Watchers.Any(w => w.Connection != null && w.Connection.ID != connection.ID
				&& (w.Connection.Group == folder || w.Connection.Group.StartsWith(folder + "\\", StringComparison.OrdinalIgnoreCase)));
		}

		public static bool IsAnonymousOpened()
		{
			return Watchers.Any(w => w.ExecutionMode == ExecutionMode.AnonymousSession);
		}

		public static bool IsOpened(Connection connection)
		{
			return connection != null && Watchers.Any(w => w.Connection != null && w.Connection.ID == connection.ID);
		}

		public static bool IsOpenedEmbedded(Connection connection)
		{
			return connection != null && Watchers.Any(w => w.IsEmbedded && w.Connection != null && w.Connection.ID == connection.ID);
		}

		// Opens the entry in the given execution mode; the action runs once it is open.
		public static void OpenConnection(Connection connection, ExecutionMode mode, Action opened)
		{
			var result = ConnectionManager.OpenConnection(connection, new OpenConnectionParameter(OpenConnectionMode.Default));
			if (result == null)
				return;

			var watcher = Find(result.ID);
			if (watcher != null)
				watcher.ExecutionMode = mode;

			opened?.Invoke();
		}

		public static void Terminate()
		{
			foreach (var watcher in Watchers)
				watcher.Close();

			lock (watchers)
			{
				watchers.Clear();
			}
		}

		// The entry was saved: the sessions keep the new copy.
		public static void UpdateConnectionInfo(Connection connection)
		{
			if (connection == null)
				return;

			foreach (var watcher in Watchers.Where(w => w.Connection != null && w.Connection.ID == connection.ID))
				watcher.ConnectionResult.Connection = connection;
		}

		public static void UpdateOpenedConnections()
		{
			RemoveClosed();
		}
	}
}
