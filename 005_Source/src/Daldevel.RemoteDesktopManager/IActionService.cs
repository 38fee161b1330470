// IActionService: the service interface that ActionService implements and callers reach through Kernel.ActionService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IActionService : IService
	{
	}
}
