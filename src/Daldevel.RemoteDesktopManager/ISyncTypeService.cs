using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISyncTypeService : IBaseConnectionTypeService<SyncConnectionType, SyncTypeDescriptor>
	{
		new SyncTypeDescriptor[] Descriptors { get; }
	}
}
