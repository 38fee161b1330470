// ILocalizationService: the service interface that LocalizationService implements and callers reach through Kernel.LocalizationService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ILocalizationService : IService
	{
	}
}
