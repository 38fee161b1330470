using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
	public interface IClientTerminalBroadcastService : Daldevel.RemoteDesktopManager.IService
	{
	}
}
