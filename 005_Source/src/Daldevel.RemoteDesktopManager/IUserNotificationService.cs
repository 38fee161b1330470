// IUserNotificationService: the service interface that UserNotificationService implements and callers reach through Kernel.UserNotificationService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IUserNotificationService : IService
	{
	}
}
