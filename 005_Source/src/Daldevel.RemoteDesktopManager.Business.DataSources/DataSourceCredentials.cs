// A user name and password handed to a data source from outside (the PowerShell module).
using System.Security;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class DataSourceCredentials
	{
		public string UserName { get; set; }

		public SecureString Password { get; set; }
	}
}
