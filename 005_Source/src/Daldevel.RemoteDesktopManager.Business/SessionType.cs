// The kind of session a ScreenConnect entry creates on the server: listed for anyone (Public), joined with a secure
// code (Private), or sent by email to the guest (Invitation).
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SessionType
	{
		Public,
		Private,
		Invitation,
	}
}
