// ConnectionOverrideManager: the user's own overrides of entry settings, as the data source keeps them for that user.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionOverrideManager
	{
		/// <summary>The overrides of the current user as the data source saved them (its roaming setting).</summary>
		public static string ConnectionUserOverridesSaverString { get; set; }
	}
}
