using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISessionToolTypeService : IBaseConnectionTypeService<SessionToolConnectionType, Daldevel.RemoteDesktopManager.Business.SessionToolConnectionTypeDescriptor>
	{
	}
}
