// What the program may ask when a session it opened is closed: nothing (it can't tell when the session ends), the
// closing, or the closing with the comment the entry requires.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum AllowedClosePopup
	{
		None,
		Close,
		CloseWithComment,
	}
}
