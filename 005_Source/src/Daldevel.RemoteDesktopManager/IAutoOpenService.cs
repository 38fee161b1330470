// IAutoOpenService: the service interface that AutoOpenService implements and callers reach through Kernel.AutoOpenService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IAutoOpenService : IService
	{
	}
}
