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
