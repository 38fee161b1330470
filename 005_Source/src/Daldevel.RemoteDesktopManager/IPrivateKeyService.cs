// IPrivateKeyService: the service interface that PrivateKeyService implements and callers reach through Kernel.PrivateKeyService.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IPrivateKeyService : IService
	{
		void ApplyPrivateKey(Connection connection);
	}
}
