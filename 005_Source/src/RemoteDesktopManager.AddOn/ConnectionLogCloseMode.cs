// How the log learns that a session ended: it doesn't, the program sees it end (its tab closes, its process exits),
// or the user says so.
namespace RemoteDesktopManager.AddOn
{
	public enum ConnectionLogCloseMode
	{
		None,
		Automatic,
		Manual,
	}
}
