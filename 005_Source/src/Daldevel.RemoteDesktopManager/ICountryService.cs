// ICountryService: the service interface that CountryService implements and callers reach through Kernel.CountryService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ICountryService : IService
	{
	}
}
