namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public interface IConnectionDataSource : IDataSource
	{
	}
}
