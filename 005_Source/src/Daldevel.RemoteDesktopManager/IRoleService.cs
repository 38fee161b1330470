// IRoleService: the service interface that RoleService implements and callers reach through Kernel.RoleService.
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRoleService : IService
	{
	}
}
