// ISessionToolTypeService: the service interface that SessionToolConnectionTypeService implements and callers reach through Kernel.SessionToolTypeService.
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISessionToolTypeService : IBaseConnectionTypeService<SessionToolConnectionType, Daldevel.RemoteDesktopManager.Business.SessionToolConnectionTypeDescriptor>
	{
	}
}
