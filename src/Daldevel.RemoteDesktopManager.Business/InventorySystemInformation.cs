using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public partial class InventorySystemInformation
	{
		public string ComputerName { get; set; }

		public string IPAddress { get; set; }

		public string MACAddress { get; set; }

		public string OSName { get; set; }

		public string SerialNumber { get; set; }

		/// <summary>The physical memory, in kilobytes.</summary>
		public ulong TotalPhysicalMemory { get; set; }

		public RemoteComputerSystem System { get; set; }

		public RemoteOperatingSystem OperatingSystem { get; set; }

		public RemoteBios Bios { get; set; }

		public RemoteMotherboard[] Motherboards { get; set; }

		public RemoteProcessor[] Processors { get; set; }

		public RemoteMemory[] Memory { get; set; }

		public RemoteCDRom[] CDRoms { get; set; }

		public RemoteDevice.RemoteSimpleDevice[] SoundDevice { get; set; }

		public RemoteVideo[] Videos { get; set; }

		public RemoteMonitor[] Monitors { get; set; }

		public RemoteDevice Devices { get; set; }

		public RemoteLogicalDisk[] LogicalDrives { get; set; }

		public RemoteNetworkAdapter[] NetworkAdapters { get; set; }

		public RemoteShare[] Shares { get; set; }

		public RemotePrinter[] Printers { get; set; }

		public RemoteUserAccount[] LocalAccounts { get; set; }

		public RemoteProgram[] Products { get; set; }

		public RemoteQuickFixEngineering[] QuickFixEngineerings { get; set; }

		public RemoteTimeZone TimeZone { get; set; }
	}
}
