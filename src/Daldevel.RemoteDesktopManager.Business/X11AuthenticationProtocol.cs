namespace Daldevel.RemoteDesktopManager.Business
{
	public enum X11AuthenticationProtocol
	{
		Default,
		MITMAGICCOOKIE1,
		XDM_AUTHORIZATION_1,
	}
}
