namespace Daldevel.RemoteDesktopManager
{
	public interface IOpenedConnectionService : IService
	{
	}
}
