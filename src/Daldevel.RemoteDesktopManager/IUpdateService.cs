namespace Daldevel.RemoteDesktopManager
{
	public interface IUpdateService : IService
	{
		void CheckForUpdateAsync();
	}
}
