// A connection string an entry gives (a credential entry of the connection string kind): the string, and the provider
// and kind of data source it is meant for.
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
