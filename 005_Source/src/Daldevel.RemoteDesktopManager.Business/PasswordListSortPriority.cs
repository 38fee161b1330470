// The order in which a password list credential entry shows its accounts.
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
