using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IPrivateKeyService : IService
	{
		void ApplyPrivateKey(Connection connection);
	}
}
