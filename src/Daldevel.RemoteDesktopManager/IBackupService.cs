namespace Daldevel.RemoteDesktopManager
{
	public interface IBackupService : IService
	{
	}
}
