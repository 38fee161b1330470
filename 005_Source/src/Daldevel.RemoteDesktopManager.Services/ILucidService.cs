// ILucidService: the service interface that ServiceShortcuts.LucidService resolves from the ServiceContainer.
namespace Daldevel.RemoteDesktopManager.Services
{
	public interface ILucidService : IService
	{
	}
}
