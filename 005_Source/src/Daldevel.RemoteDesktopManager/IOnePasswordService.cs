// IOnePasswordService: the service interface that OnePasswordService implements and callers reach through Kernel.OnePasswordService.
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using OnePassword;

namespace Daldevel.RemoteDesktopManager
{
	public interface IOnePasswordService : IService
	{
		Keychain GetKeyChain(string databaseName);
		Keychain GetKeyChain(string databaseName, string password);
		Keychain GetKeyChain(CredentialsConnection credentialsConnection);
	}
}
