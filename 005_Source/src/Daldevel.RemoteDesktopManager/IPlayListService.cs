// IPlayListService: the service interface that PlayListService implements and callers reach through Kernel.PlayListService.

namespace Daldevel.RemoteDesktopManager
{
	public interface IPlayListService : IService
	{
	}
}
