using System;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IOfflineService : IService
	{
		bool AllowExport { get; }
		bool IsOffline { get; }
		bool IsOnlineOrWritableOffline { get; }
		OfflineMode OfflineMode { get; }
		bool AllowOffline(OfflineMode mode = OfflineMode.Online);
		void ChangeOfflineSecurity(OfflineSecurity offlineSecurity, string offlinePassword, bool promptForPassword);
		string ConnectionString(BaseConnectionDataSource dataSource);
		void GoOffline(BaseConnectionDataSource connectionDataSource);
		void GoOnline();
		void MergeOfflineChanges();
		bool OfflineModeAvailable(BaseConnectionDataSource connectionDataSource);
	}
}
