// IOpenedConnectionService: the service interface that OpenedConnectionService implements and callers reach through Kernel.OpenedConnectionService.

namespace Daldevel.RemoteDesktopManager
{
	public interface IOpenedConnectionService : IService
	{
	}
}
