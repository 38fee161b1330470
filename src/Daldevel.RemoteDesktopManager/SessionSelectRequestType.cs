namespace Daldevel.RemoteDesktopManager
{
	// What the native ARD client asks the Mac it connects to when a user is logged on there (the values it reads).
	public enum SessionSelectRequestType : uint
	{
		Share = 1,
		Virtual = 2,
		AskToShare = 3,
	}
}
