using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SyncConnectionAction
	{
		public SyncConnectionAction(Connection source)
		{
			this.Source = source;
		}

		/// <summary>The synchronizer entry.</summary>
		public Connection Source { get; private set; }

		public List<Connection> NewConnections { get; } = new List<Connection>();

		public List<Connection> DeletedConnections { get; } = new List<Connection>();

		public List<Connection> MovedConnections { get; } = new List<Connection>();
	}
}
