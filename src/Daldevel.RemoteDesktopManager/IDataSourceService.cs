using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDataSourceService : IService
	{
		event EventHandler DataSourceChanged;
		RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource DataSource { get; set; }
		string DataSourceID { get; }
		DataSourceSettings DataSourceSettings { get; }
		bool DisableDataSourceChanged { get; set; }
		bool IsReadyOrOffline { get; }
		DataSourceUserSettings UserSettings { get; }
		RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource CreatePrivateVaultXmlDataSource();
		RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource FindDataSourceByDBID(string dbid);
		void SaveUserSettings();
	}
}
