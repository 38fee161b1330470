using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		/// <summary>
		/// The loaded entries that open a session (no folders, credentials, data entries, contacts nor documents).
		/// </summary>
		public static Connection[] Sessions
		{
			get
			{
				return Connections.Where(c => c != null
					&& c.ConnectionType != ConnectionType.Group
					&& c.ConnectionType != ConnectionType.Credential
					&& c.ConnectionType != ConnectionType.DataEntry
					&& c.ConnectionType != ConnectionType.Contact
					&& c.ConnectionType != ConnectionType.Document).ToArray();
			}
		}

		/// <summary>
		/// The password of the entry, its credential entry applied.
		/// </summary>
		public static string ExtractPassword(Connection connection)
		{
			return ExtractPassword(connection, true);
		}

		/// <summary>
		/// The credentials of the entry, its credential entry applied; allowOTP resolves the values
		/// (a one-time password included) even where the entry would only name them.
		/// </summary>
		public static CredentialInfo ExtractCredentials(Connection connection, bool allowOTP)
		{
			return ExtractCredentials(connection, true, allowOTP);
		}

		/// <summary>
		/// The folder entry of a folder path among the loaded entries; null when none.
		/// </summary>
		public static Connection FindConnectionGroup(string groupName)
		{
			return Connections.FirstOrDefault(c => c != null && c.ConnectionType == ConnectionType.Group
				&& string.Equals(c.Group, groupName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The name of a duplicate: "Name - Copy", then "Name - Copy (2)", ... the first that no loaded entry has.
		/// </summary>
		public static string FormatDuplicateConnectionLabel(string name)
		{
			var baseName = (name ?? string.Empty) + " - Copy";
			var candidate = baseName;
			var index = 2;

			while (Connections.Any(c => c != null && string.Equals(c.Name, candidate, StringComparison.OrdinalIgnoreCase)))
			{
				candidate = string.Format("{0} ({1})", baseName, index++);
			}

			return candidate;
		}
	}
}
