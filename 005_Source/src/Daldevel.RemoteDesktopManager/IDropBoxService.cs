// IDropBoxService: the service interface that DropBoxService implements and callers reach through Kernel.DropBoxService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IDropBoxService : IService
	{
	}
}
