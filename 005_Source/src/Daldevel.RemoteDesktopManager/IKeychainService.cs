// IKeychainService: the service interface that KeychainService implements and callers reach through Kernel.KeychainService.
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IKeychainService : IService
	{
	}
}
