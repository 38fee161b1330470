using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteNetworkAdapter
	{
		public string Description { get; set; }

		public string[] IPAddress { get; set; }

		public string MACAddress { get; set; }
	}
}
