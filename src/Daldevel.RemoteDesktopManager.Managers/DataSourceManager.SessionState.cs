namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class DataSourceManager
	{
		/// <summary>The session with the current data source; null when none is open.</summary>
		public static Business.DataSourceSessionState CurrentSessionState
		{
			get
			{
				var dataSource = DataSource;
				return dataSource == null ? null : new Business.DataSourceSessionState(dataSource.ID, dataSource.RepositoryID, SecurityManager.CurrentLoggedUserName, IsReady, OfflineManager.IsOffline);
			}
		}

		/// <summary>The credentials of the user's private vault are offered with those of the data source.</summary>
		public static bool MergeCredentials
		{
			get { return PrivateConnectionManager.IsSupported; }
		}

		/// <summary>Runs the upgrades the database still needs; true when it is up to date (or is no database).</summary>
		public static bool UpgradeDatabase()
		{
			var upgrader = DataSource != null ? DataSource.Upgrader : null;
			return upgrader == null || upgrader.Upgrade(false);
		}
	}
}
