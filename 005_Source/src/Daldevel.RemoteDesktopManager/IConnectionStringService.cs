// IConnectionStringService: the service interface that ConnectionStringService implements and callers reach through Kernel.ConnectionStringService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionStringService : IService
	{
	}
}
