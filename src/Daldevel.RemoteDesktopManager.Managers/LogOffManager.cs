using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class LogOffManager
	{
		/// <summary>
		/// Logs off the session opened on the entry. While the session is being disconnected (isDisconnecting),
		/// only the log-off is sent; else a tab that is not connected is closed.
		/// </summary>
		public static void LogOffConnection(Connection connection, bool isDisconnecting = false)
		{
			if (connection == null)
			{
				return;
			}

			var view = EmbeddedViewManager.GetEmbeddedView(connection);
			if (view is BaseEmbeddedViewController embeddedView && embeddedView.Connected)
			{
				embeddedView.LogOffMacro();
				return;
			}

			if (!isDisconnecting)
			{
				ConnectionManager.CloseConnection(connection);
			}
		}
	}
}
