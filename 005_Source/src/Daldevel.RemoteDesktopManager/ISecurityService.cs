// ISecurityService: the service interface that SecurityService implements and callers reach through Kernel.SecurityService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityService : IService
	{
	}
}
