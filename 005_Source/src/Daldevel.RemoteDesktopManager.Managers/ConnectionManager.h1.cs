// ConnectionManager: the warning shown when an action needs a data source whose subscription has expired.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static void ShowWarningExpirationDataSource()
		{
			Kernel.UIService.ShowRDMOExpiredSubscriptionMessage(Properties.MsgResources.TheSubscriptionIsExpired);
		}
	}
}
