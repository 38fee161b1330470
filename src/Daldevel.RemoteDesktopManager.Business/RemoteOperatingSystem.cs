using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteOperatingSystem
	{
		public string Name { get; set; }

		public string CSName { get; set; }

		public string Manufacturer { get; set; }

		public string Version { get; set; }

		public ulong FreePhysicalMemory { get; set; }

		public ulong FreeVirtualMemory { get; set; }

		public ulong SizeStoredInPagingFiles { get; set; }

		public ulong TotalVirtualMemorySize { get; set; }

		public ulong TotalVisibleMemorySize { get; set; }
	}
}
