// ISecurityProviderService: the service interface that SecurityProviderService implements and callers reach through Kernel.SecurityProviderService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityProviderService : IService
	{
	}
}
