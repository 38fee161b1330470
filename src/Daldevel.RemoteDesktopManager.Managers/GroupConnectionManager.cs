using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class GroupConnectionManager
	{
		/// <summary>
		/// The folders among the entries, with the given one when it is a folder, sorted by path.
		/// </summary>
		public static Connection[] GetAvailableGroups(Connection[] allConnections, Connection includeConnection)
		{
			var groups = (allConnections ?? new Connection[0]).Where(c => c != null && c.ConnectionType == ConnectionType.Group).ToList();

			if (includeConnection != null && includeConnection.ConnectionType == ConnectionType.Group && groups.All(g => g.ID != includeConnection.ID))
			{
				groups.Add(includeConnection);
			}

			return groups.OrderBy(g => g.Group, StringComparer.OrdinalIgnoreCase).ToArray();
		}

		/// <summary>
		/// The folders among the entries; only those holding credential entries when asked.
		/// </summary>
		public static List<Connection> GetConnectionGroupList(Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
		{
			var all = connections ?? new Connection[0];
			var groups = all.Where(c => c != null && c.ConnectionType == ConnectionType.Group);

			if (showCredentialGroupOnly)
			{
				var credentialFolders = new HashSet<string>(all.Where(c => c != null && c.ConnectionType == ConnectionType.Credential).Select(c => c.Group ?? string.Empty), StringComparer.OrdinalIgnoreCase);
				groups = groups.Where(g => credentialFolders.Any(f => string.Equals(f, g.Group, StringComparison.OrdinalIgnoreCase) || f.StartsWith((g.Group ?? string.Empty) + "\\", StringComparison.OrdinalIgnoreCase)));
			}

			return groups.OrderBy(g => g.Group, StringComparer.OrdinalIgnoreCase).ToList();
		}
	}
}
