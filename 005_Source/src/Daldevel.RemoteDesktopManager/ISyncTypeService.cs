// ISyncTypeService: the service interface that SyncTypeService implements and callers reach through Kernel.SyncTypeService.
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISyncTypeService : IBaseConnectionTypeService<SyncConnectionType, SyncTypeDescriptor>
	{
		new SyncTypeDescriptor[] Descriptors { get; }
	}
}
