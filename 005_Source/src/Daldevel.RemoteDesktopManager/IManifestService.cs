// IManifestService: the service interface that ManifestService implements and callers reach through Kernel.ManifestService.

namespace Daldevel.RemoteDesktopManager
{
	public interface IManifestService : IService
	{
	}
}
