namespace Daldevel.RemoteDesktopManager.Business
{
	public enum InventoryAttributeFormat
	{
		None,
		FileSize,
		ShortDate,
	}
}
