// IClientTerminalBroadcastService: the service interface that ClientTerminalBroadcastService implements and callers reach through Kernel.ClientTerminalBroadcastService.
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
	public interface IClientTerminalBroadcastService : Daldevel.RemoteDesktopManager.IService
	{
	}
}
