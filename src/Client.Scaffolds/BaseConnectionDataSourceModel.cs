using Daldevel.RemoteDesktopManager.Business.DataSources;
using Foundation;

namespace Client.Scaffolds
{
	[Register("BaseConnectionDataSourceModel")]
	public class BaseConnectionDataSourceModel : ObservableModel
	{
		public BaseConnectionDataSourceModel(BaseConnectionDataSource dataSource)
		{
			DataSource = dataSource;
		}

		public BaseConnectionDataSource DataSource { get; private set; }

		[Export("DisplayText")]
		public string DisplayText
		{
			get { return DataSource != null ? DataSource.DisplayText : string.Empty; }
		}

		[Export("Name")]
		public string Name
		{
			get { return DataSource != null ? DataSource.Name : string.Empty; }
			set { Change("Name", () => DataSource.Name = value); }
		}

		/// <summary>The offline cache of the data source no longer matches its settings and must be cleared.</summary>
		[Export("IsOfflineCacheDirty")]
		public bool IsOfflineCacheDirty
		{
			get { return DataSource != null && DataSource.IsOfflineCacheDirty; }
			set { Change("IsOfflineCacheDirty", () => DataSource.IsOfflineCacheDirty = value); }
		}
	}
}
