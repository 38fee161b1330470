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
