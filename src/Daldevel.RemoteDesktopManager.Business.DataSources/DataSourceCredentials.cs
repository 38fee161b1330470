using System.Security;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class DataSourceCredentials
	{
		public string UserName { get; set; }

		public SecureString Password { get; set; }
	}
}
