// Marks a data source kept in the maker's cloud (signed in through the cloud's web login).
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public interface ICloudDataSource
	{
	}
}
