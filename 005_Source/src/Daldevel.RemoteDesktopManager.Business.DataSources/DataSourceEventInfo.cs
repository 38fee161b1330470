// What the usage statistics keep of a data source when it is opened.
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class DataSourceEventInfo
	{
		public DataSourceType DataSourceType { get; set; }

		public string TypeName { get; set; }

		public int ItemCount { get; set; }

		public bool IsAdvancedDataSource { get; set; }
	}
}
