// The schema of the database of the current data source brought to the version the program expects.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class DataSourceManager
	{
		/// <summary>Runs the upgrades the database still needs; true when it is up to date (or is no database).</summary>
		public static bool UpgradeDatabase()
		{
			var upgrader = DataSource != null ? DataSource.Upgrader : null;
			return upgrader == null || upgrader.Upgrade(false);
		}
	}
}
