// ITrayNotifierService: the service interface that TrayNotifierService implements and callers reach through Kernel.TrayNotifierService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ITrayNotifierService : IService
	{
		void ExecuteNotificationAction(NotificationAction action);
	}
}
