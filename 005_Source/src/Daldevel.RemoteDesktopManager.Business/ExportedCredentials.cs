// Credentials a custom data source hands to the program with an entry, and the path it exported them under.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class ExportedCredentials
	{
		public string ExportedPath { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;
	}
}
