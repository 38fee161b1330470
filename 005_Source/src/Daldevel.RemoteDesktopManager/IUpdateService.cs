// IUpdateService: the service interface that UpdateService implements and callers reach through Kernel.UpdateService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IUpdateService : IService
	{
		void CheckForUpdateAsync();
	}
}
