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
