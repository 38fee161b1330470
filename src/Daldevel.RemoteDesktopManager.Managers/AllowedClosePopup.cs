namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum AllowedClosePopup
	{
		None,
		Close,
		CloseWithComment,
	}
}
