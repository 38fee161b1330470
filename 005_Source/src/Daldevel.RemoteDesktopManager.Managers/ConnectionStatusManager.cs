// ConnectionStatusManager: the status of an entry (default, expired...) as the loading of entries sets it.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionStatusManager
	{
		/// <summary>
		/// The entry has no status of its own (the loading may mark it expired).
		/// </summary>
		public static bool IsDefault(Connection connection)
		{
			return connection != null && connection.Status == ConnectionStatus.Default;
		}
	}
}
