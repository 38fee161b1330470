// IRDMSService: the service interface that RDMSService implements and callers reach through Kernel.RDMSService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IRDMSService : IService
	{
	}
}
