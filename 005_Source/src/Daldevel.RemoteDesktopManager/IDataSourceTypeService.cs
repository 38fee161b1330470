// IDataSourceTypeService: the service interface that DataSourceTypeService implements and callers reach through Kernel.DataSourceTypeService.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDataSourceTypeService : IService
	{
		DataSourceTypeDescriptor[] DataSourceTypes { get; }
	}
}
