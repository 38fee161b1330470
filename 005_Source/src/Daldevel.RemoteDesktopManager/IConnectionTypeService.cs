// IConnectionTypeService: the service interface that ConnectionTypeService implements and callers reach through Kernel.ConnectionTypeService.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionTypeService : IBaseConnectionTypeService<ConnectionType, Daldevel.RemoteDesktopManager.Business.ConnectionTypeDescriptor>
	{
	}
}
