// IDataSourceTypeService: the service interface that DataSourceTypeService implements and callers reach through Kernel.DataSourceTypeService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IDataSourceTypeService : IService
	{
	}
}
