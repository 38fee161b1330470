// IImageService: the service interface that ImageService implements and callers reach through Kernel.ImageService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IImageService : IService
	{
	}
}
