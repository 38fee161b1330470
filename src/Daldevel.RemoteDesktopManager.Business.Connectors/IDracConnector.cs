/*
 * Handles iDRAC connections under the false descriptor flag by opening the configured URL in a web
 * browser rather than an embedded view.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(IDracConnectionTypeDescriptor), false)]
	public class IDracConnector : WebBrowserConnector
	{
		#region Constructors

		public IDracConnector()
		{
		
		}

		#endregion


		#region Connectors Method

		public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
			// Passes the iDRAC settings object, its URL and its chosen browser application to
			// WebBrowserService, and returns that result as is.
			return WebBrowserService.OpenBrowser(connection, connection.IDrac, connection.IDrac.Url, connection.IDrac.WebBrowserApplication, openConnectionMode);
		}

        #endregion
    }
}
