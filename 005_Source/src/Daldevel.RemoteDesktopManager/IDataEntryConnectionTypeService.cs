// IDataEntryConnectionTypeService: the service interface that DataEntryConnectionTypeService implements and callers reach through Kernel.DataEntryConnectionTypeService.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDataEntryConnectionTypeService : IBaseConnectionTypeService<DataEntryConnectionType, Daldevel.RemoteDesktopManager.Business.DataEntryConnectionTypeDescriptor>
	{
	}
}
