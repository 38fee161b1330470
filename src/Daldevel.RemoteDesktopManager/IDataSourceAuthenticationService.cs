namespace Daldevel.RemoteDesktopManager
{
	public interface IDataSourceAuthenticationService : IService
	{
	}
}
