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
