// ConnectionRightMouseMenu: which context menu an entry list or tree shows on a right click (by the view it is in).
namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionRightMouseMenu
	{
		Default,
		Navigation,
		Favorite,
		None,
	}
}
