// ConnectionManager: the warning shown when an action needs a data source whose subscription has expired; the focus on an entry.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static void ShowWarningExpirationDataSource()
		{
			Kernel.UIService.ShowRDMOExpiredSubscriptionMessage(Properties.MsgResources.TheSubscriptionIsExpired);
		}

		/// <summary>Selects the entry in the navigation of the main window.</summary>
		public static void FocusConnection(Business.Connection connection)
		{
			var mainForm = Kernel.UIService.FrmMain;
			if (connection != null && mainForm != null)
			{
				mainForm.SelectConnections(connection);
			}
		}
	}
}
