using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class RDMOManager
	{
		public static RDMOSaveBackupResult Backup(BaseConnectionDataSource dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
		{
			const string What = "The data source cannot be backed up to the cloud";
			Refuse(What);
			return new RDMOSaveBackupResult(false, What);
		}

		/// <summary>The backups kept for the data source: none can be read without a session.</summary>
		public static RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
		{
			return new RDMOBackupHistory[0];
		}

		public static Connection[] Restore(string dataSourceName, int historyId)
		{
			Refuse("The backup cannot be restored from the cloud");
			return null;
		}
	}
}
