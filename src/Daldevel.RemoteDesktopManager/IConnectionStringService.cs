namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionStringService : IService
	{
	}
}
