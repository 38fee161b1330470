using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class DataConnectionString
	{
		public string ConnectionString { get; set; }

		public ConnectionStringDataProviderType DataProviderType { get; set; }

		public ConnectionStringDataSourceType DataSourceType { get; set; }
	}
}
