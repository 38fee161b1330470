// ITrayiconService: the service interface that TrayiconService implements and callers reach through Kernel.TrayiconService.
using Client;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITrayiconService : IService
	{
	}
}
