using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public interface IDataSource
	{
		Guid ID { get; }

		string Name { get; }

		bool IsOffline { get; }

		DataSourceSettings GetDataSourceSettings();
	}
}
