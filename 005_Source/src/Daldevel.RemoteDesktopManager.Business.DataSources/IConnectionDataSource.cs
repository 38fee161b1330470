// A data source as the security providers see it when they are configured for it (every BaseConnectionDataSource).
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public interface IConnectionDataSource : IDataSource
	{
	}
}
