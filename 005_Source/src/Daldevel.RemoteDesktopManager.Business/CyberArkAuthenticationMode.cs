// How the user signs in to a CyberArk vault: with CyberArk's own accounts (On), or through LDAP, RADIUS or Windows.
// The legacy web services only know CyberArk's own accounts.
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
