using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteComputerSystem
	{
		public string Domain { get; set; }

		public string Manufacturer { get; set; }

		public string Model { get; set; }

		public string SystemType { get; set; }

		public uint NumberOfProcessors { get; set; }
	}
}
