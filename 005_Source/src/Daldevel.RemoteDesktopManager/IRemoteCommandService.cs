// IRemoteCommandService: the service interface that RemoteCommandService implements and callers reach through Kernel.RemoteCommandService.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRemoteCommandService : IService
	{
		bool SupportsRemoteCommands(Connection connection);
	}
}
