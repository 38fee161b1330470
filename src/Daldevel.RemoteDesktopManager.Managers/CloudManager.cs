using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class CloudManager
	{
		private static readonly RDMOManager.CloudManagerWrapper wrapper = new RDMOManager.CloudManagerWrapper();

		/// <summary>The web client of the data source's cloud account (the user name it signs in with).</summary>
		public static IRDMOClient CreateWebClient(BaseConnectionDataSource dataSource, string userName)
		{
			return new RDMOWebApiClient(wrapper);
		}

		public static DaldevelAuthenticationContext CreateAuthenticationContext()
		{
			return wrapper.CreateAuthenticationContext();
		}
	}
}
