// The places that list the local favorites.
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
