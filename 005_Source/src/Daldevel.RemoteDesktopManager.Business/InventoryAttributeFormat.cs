// InventoryAttributeFormat: how the inventory report shows a value: as is, as a file size, or as a short date.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum InventoryAttributeFormat
	{
		None,
		FileSize,
		ShortDate,
	}
}
