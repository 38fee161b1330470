using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRemoteCommandService : IService
	{
		bool SupportsRemoteCommands(Connection connection);
	}
}
