using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteBios
	{
		public string Name { get; set; }

		public string Manufacturer { get; set; }

		public string SerialNumber { get; set; }

		public string Version { get; set; }
	}
}
