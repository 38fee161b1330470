// IRegistrationService: the service interface that RegistrationService implements and callers reach through Kernel.RegistrationService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IRegistrationService : IService
	{
	}
}
