// IConnectionService: the service interface that ConnectionService implements and callers reach through Kernel.ConnectionService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionService : IService
	{
	}
}
