// What a check of the access of a user to the data source asks.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum UserHasAccessMode
	{
		/// <summary>The user may open the data source.</summary>
		UserHasAccess,
	}
}
