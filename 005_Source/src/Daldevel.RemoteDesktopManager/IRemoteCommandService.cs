// IRemoteCommandService: the service interface that RemoteCommandService implements and callers reach through Kernel.RemoteCommandService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IRemoteCommandService : IService
	{
	}
}
