// IRDPService: the service interface that RDPService implements and callers reach through Kernel.RDPService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IRDPService : IService
	{
	}
}
