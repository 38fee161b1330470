namespace Daldevel.RemoteDesktopManager.Business
{
	public enum CyberArkAuthenticationMode
	{
		On,
		LDAP,
		RADIUS,
		Windows,
	}
}
