using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class RefreshConnectionResult
	{
		public RefreshConnectionResult(bool hasRefreshed)
			: this(hasRefreshed, new Connection[0])
		{
		}

		public RefreshConnectionResult(bool hasRefreshed, Connection connection)
			: this(hasRefreshed, connection == null ? new Connection[0] : new[] { connection })
		{
		}

		public RefreshConnectionResult(bool hasRefreshed, Connection[] connections)
		{
			HasRefreshed = hasRefreshed;
			Connections = connections ?? new Connection[0];
		}

		public bool HasRefreshed { get; private set; }

		public Connection[] Connections { get; private set; }

		/// <summary>
		/// The first refreshed entry (the one asked for when a single entry was refreshed).
		/// </summary>
		public Connection Connection
		{
			get { return Connections.Length > 0 ? Connections[0] : null; }
		}
	}
}
