// ISecurityRoleService: the service interface that SecurityRoleService implements and callers reach through Kernel.SecurityRoleService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityRoleService : IService
	{
	}
}
