// IRootConnectionService: the service interface that RootConnectionService implements and callers reach through Kernel.RootConnectionService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IRootConnectionService : IService
	{
	}
}
