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
