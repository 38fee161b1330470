// ICredentialTypeService: the service interface that CredentialTypeService implements and callers reach through Kernel.CredentialTypeService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ICredentialTypeService : IService
	{
	}
}
