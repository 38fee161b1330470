// ILocalLogService: the service interface that LocalLogService implements and callers reach through Kernel.LocalLogService.
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ILocalLogService : IService
	{
	}
}
