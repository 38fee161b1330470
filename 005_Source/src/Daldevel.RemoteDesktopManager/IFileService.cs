// IFileService: the service interface that FileService implements and callers reach through Kernel.FileService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IFileService : IService
	{
	}
}
