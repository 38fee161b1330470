// ITerminalScriptService: the service interface that TerminalScriptService implements and callers reach through Kernel.TerminalScriptService.
using Client;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITerminalScriptService : IService
	{
	}
}
