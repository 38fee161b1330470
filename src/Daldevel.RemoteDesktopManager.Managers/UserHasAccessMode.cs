namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum UserHasAccessMode
	{
		/// <summary>The user may open the data source.</summary>
		UserHasAccess,
	}
}
