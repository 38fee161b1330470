namespace Core
{
	public interface ISelectKeeperEntry
	{
		bool Canceled { get; set; }

		Daldevel.RemoteDesktopManager.Business.KeeperRecord SelectedEntry { get; set; }
	}
}
