// ISelectKeeperEntry: what the dialog behind UIService returns (SelectKeeperEntry in UIService implements it).
namespace Core
{
	public interface ISelectKeeperEntry
	{
		bool Canceled { get; set; }

		Daldevel.RemoteDesktopManager.Business.KeeperRecord SelectedEntry { get; set; }
	}
}
