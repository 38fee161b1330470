using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteMemory
	{
		public string Name { get; set; }

		public string Capacity { get; set; }

		public string DeviceLocator { get; set; }

		public string Speed { get; set; }

		public int MemoryType { get; set; }
	}
}
