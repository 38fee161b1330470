namespace Daldevel.RemoteDesktopManager.Business
{
	public class InventoryBatchParameters
	{
		public bool IncludeAccount { get; set; }
		public bool IncludeBios { get; set; }
		public bool IncludeCDRom { get; set; }
		public bool IncludeComputer { get; set; }
		public bool IncludeDevice { get; set; }
		public bool IncludeHotFixes { get; set; }
		public bool IncludeLogicalDisk { get; set; }
		public bool IncludeMemory { get; set; }
		public bool IncludeMonitor { get; set; }
		public bool IncludeMotherBoard { get; set; }
		public bool IncludeNetwork { get; set; }
		public bool IncludeOperatingSystem { get; set; }
		public bool IncludePrinters { get; set; }
		public bool IncludeProcessor { get; set; }
		public bool IncludeProgram { get; set; }
		public bool IncludeShare { get; set; }
		public bool IncludeSound { get; set; }
		public bool IncludeStartUp { get; set; }
		public bool IncludeVideo { get; set; }
	}
}
