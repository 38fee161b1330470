namespace Daldevel.RemoteDesktopManager
{
	public interface ITrayNotifierService : IService
	{
		void ExecuteNotificationAction(NotificationAction action);
	}
}
