// IZohoVaultService: the service interface that ZohoVaultService implements and callers reach through Kernel.ZohoVaultService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IZohoVaultService : IService
	{
	}
}
