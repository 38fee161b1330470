// IBackupService: the service interface that BackupService implements and callers reach through Kernel.BackupService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IBackupService : IService
	{
	}
}
