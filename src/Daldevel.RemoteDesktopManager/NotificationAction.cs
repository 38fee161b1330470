namespace Daldevel.RemoteDesktopManager
{
	public enum NotificationAction
	{
		None,
		ActivateApplication,
		RefreshConnections,
	}
}
