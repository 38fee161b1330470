// IRtfHelperService: the service interface that RtfHelperService implements and callers reach through Kernel.RtfHelperService.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRtfHelperService : IService
	{
	}
}
