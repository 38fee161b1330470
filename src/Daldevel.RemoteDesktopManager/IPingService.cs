namespace Daldevel.RemoteDesktopManager
{
	public interface IPingService : IService
	{
	}
}
