namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class NotificationManager
	{
		public static void Refresh()
		{
			var dataSource = ConnectionManager.DataSource;
			if (dataSource == null || !ConnectionManager.IsReady)
			{
				return;
			}

			DataSourceManager.ProcessDataSourceSystemMessage(ConnectionManager.DataSourceSettings, dataSource);
		}
	}
}
