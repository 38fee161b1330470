// DataSourceInfoView: the information page a data source gives of itself, for the sources that describe themselves
// (their information sub data source writes an HTML page); null for the others.
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
	public static class DataSourceInfoView
	{
		public static DataSourceInfoViewController CreateController(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null || !dataSource.SupportDataSourceInfoHtml)
			{
				return null;
			}

			return new DataSourceInfoViewController(dataSource);
		}
	}
}
