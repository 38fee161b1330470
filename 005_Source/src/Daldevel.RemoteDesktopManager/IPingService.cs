// IPingService: the service interface that PingService implements and callers reach through Kernel.PingService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IPingService : IService
	{
	}
}
