using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		/// <summary>The entries and, after each, the sub-entries it holds (at any depth).</summary>
		public static Connection[] ConnectionWithSubConnections
		{
			get { return (Connections ?? new Connection[0]).SelectMany(WithSubConnections).ToArray(); }
		}

		/// <summary>The entries (sub-entries included) that use <paramref name="connection"/> as their credentials.</summary>
		public static LinkedConnectionInfo[] FindLinkedConnections(Connection connection)
		{
			if (connection == null)
			{
				return new LinkedConnectionInfo[0];
			}

			var id = connection.ID.ToString();
			return ConnectionWithSubConnections
				.Where(c => c.ID != connection.ID && string.Equals(c.CredentialConnectionID, id, System.StringComparison.OrdinalIgnoreCase))
				.Select(c => new LinkedConnectionInfo(c))
				.ToArray();
		}

		private static IEnumerable<Connection> WithSubConnections(Connection connection)
		{
			yield return connection;

			if (connection.Children == null)
			{
				yield break;
			}

			foreach (var child in connection.Children.SelectMany(WithSubConnections))
			{
				yield return child;
			}
		}
	}
}
