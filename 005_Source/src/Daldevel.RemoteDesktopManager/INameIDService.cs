// INameIDService: the service interface that NameIDService implements and callers reach through Kernel.NameIDService.
namespace Daldevel.RemoteDesktopManager
{
	public interface INameIDService : IService
	{
	}
}
