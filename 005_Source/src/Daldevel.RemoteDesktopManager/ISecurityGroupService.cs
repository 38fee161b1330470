// ISecurityGroupService: the service interface that SecurityGroupService implements and callers reach through Kernel.SecurityGroupService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityGroupService : IService
	{
	}
}
