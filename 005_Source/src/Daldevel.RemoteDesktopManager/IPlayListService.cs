// IPlayListService: the service interface that PlayListService implements and callers reach through Kernel.PlayList.

namespace Daldevel.RemoteDesktopManager
{
	public interface IPlayListService : IService
	{
		bool SavePlayList(Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playList, bool overwrite = true);
	}
}
