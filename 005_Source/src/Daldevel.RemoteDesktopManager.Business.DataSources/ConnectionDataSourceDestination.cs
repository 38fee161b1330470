// Where an entry is saved or deleted: the data source's vault, the user's private vault, or both.
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public enum ConnectionDataSourceDestination
	{
		Default,
		Current,
		Private,
		PrivateRepo,
		All,
		AllDataSource,
	}
}
