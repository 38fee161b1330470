namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PasswordPwnedUsage
	{
		None,
		Check,
	}
}
