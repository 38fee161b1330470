using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	// A Spiceworks entry is a web page of the Spiceworks server, filled like any web entry (user name, password,
	// submit button), opened on the page of its mode: the accounts, a group of devices, one device or VNC.
	public partial class SpiceworksConnection : WebConnection
	{
		public string Host { get; set; } = string.Empty;

		public SpiceworksMode Mode { get; set; }

		public string GroupId { get; set; } = string.Empty;

		public string DeviceId { get; set; } = string.Empty;

		public bool ScriptErrorsSuppressed { get; set; }
	}
}
