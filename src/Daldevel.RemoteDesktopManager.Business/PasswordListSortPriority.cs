namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PasswordListSortPriority
	{
		Default,
		SortPriority,
		User,
		Description,
		Host,
	}
}
