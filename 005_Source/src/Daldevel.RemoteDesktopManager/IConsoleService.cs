// IConsoleService: the service interface that ConsoleService implements and callers reach through Kernel.ConsoleService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IConsoleService : IService
	{
	}
}
