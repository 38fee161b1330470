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
