namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class InventoryReportConnection
	{
		public TriStateBoolean PingBeforeInventory { get; set; }
	}
}
