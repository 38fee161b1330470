using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteProcessor
	{
		public string Name { get; set; }

		public uint CurrentClockSpeed { get; set; }

		public int L2CacheSize { get; set; }

		public int L3CacheSize { get; set; }

		public uint NumberOfCores { get; set; }

		public uint NumberOfLogicalProcessors { get; set; }
	}
}
