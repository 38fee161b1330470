// X11AuthenticationProtocol: the authentication protocol an SSH terminal offers for X11 forwarding
// (PuTTY's "Remote X11 authentication protocol"); Default is MIT-MAGIC-COOKIE-1.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum X11AuthenticationProtocol
	{
		Default,
		MITMAGICCOOKIE1,
		XDM_AUTHORIZATION_1,
	}
}
