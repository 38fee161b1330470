// IDataSourceAuthenticationService: the service interface that DataSourceAuthenticationService implements and callers reach through Kernel.DataSourceAuthenticationService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IDataSourceAuthenticationService : IService
	{
	}
}
