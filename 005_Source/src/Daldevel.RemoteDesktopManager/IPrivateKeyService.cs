// IPrivateKeyService: the service interface that PrivateKeyService implements and callers reach through Kernel.PrivateKeyService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IPrivateKeyService : IService
	{
	}
}
