using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDataSourceTypeService : IService
	{
		/// <summary>
		/// One new data source of each type this build serves, as the dialogs that add a data source offer them.
		/// </summary>
		BaseConnectionDataSource[] DataSourceTypes { get; }
	}
}
