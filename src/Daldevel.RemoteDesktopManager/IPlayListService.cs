namespace Daldevel.RemoteDesktopManager
{
	public interface IPlayListService : IService
	{
		bool SavePlayList(Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playList, bool overwrite = true);
	}
}
