// PasswordPwnedUsage: whether a new password is checked against the passwords known from data breaches.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PasswordPwnedUsage
	{
		None,
		Check,
	}
}
