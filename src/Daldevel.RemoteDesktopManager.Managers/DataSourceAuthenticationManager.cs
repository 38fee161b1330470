using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DataSourceAuthenticationManager
	{
		/// <summary>Ends the session of the data source: the next use signs in again.</summary>
		public static void Logoff(BaseConnectionDataSource dataSource)
		{
			if (dataSource != null)
			{
				dataSource.IsLogged = false;
			}
		}
	}
}
