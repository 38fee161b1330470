// Stands in for the link to Password Vault Manager, another program of the maker that keeps its own vault and answers
// the program on this computer. It is not here: no entry is found, and a stored entry has no name to read again.
using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PVMManager
	{
		/// <summary>An entry of the vault: its ID, its path ("Folder\Name") and its user name.</summary>
		public class PVMInfo
		{
			public string ID { get; set; }

			public string Name { get; set; }

			public string UserName { get; set; }
		}

		public static IEnumerable<PVMInfo> GetEntries()
		{
			return new PVMInfo[0];
		}

		/// <summary>The name of the entry with this ID; empty when the vault has none.</summary>
		public static string GetName(string uuid)
		{
			return string.Empty;
		}

		/// <summary>A name as it is shown: without the spaces around it.</summary>
		public static string Normalize(string name)
		{
			return (name ?? string.Empty).Trim();
		}
	}
}
