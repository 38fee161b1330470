using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteLogicalDisk
	{
		public string Name { get; set; }

		public string DriveType { get; set; }

		public string FileSystem { get; set; }

		public ulong FreeSpace { get; set; }

		public ulong Size { get; set; }
	}
}
