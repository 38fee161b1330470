namespace Daldevel.RemoteDesktopManager.Business
{
	public enum FavoriteView
	{
		Navigation,
		Mru,
		TrayIcon,
		Dashboard,
	}
}
