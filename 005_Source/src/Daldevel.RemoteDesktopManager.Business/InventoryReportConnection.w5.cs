// InventoryReportConnection: whether the host is pinged before its inventory is taken (unset: the application's option).
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class InventoryReportConnection
	{
		public TriStateBoolean PingBeforeInventory { get; set; }
	}
}
