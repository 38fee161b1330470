// What a notice of the program does when the user clicks it (the action it carries in its user information).
namespace Daldevel.RemoteDesktopManager
{
	public enum NotificationAction
	{
		None,
		ActivateApplication,
		RefreshConnections,
	}
}
