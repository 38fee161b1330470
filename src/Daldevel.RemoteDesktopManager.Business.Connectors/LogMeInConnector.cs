/*
 * Opens LogMeIn connections in a web browser by passing the connection, its LogMeIn settings,
 * their URL and the chosen browser application to the browser service. The service's result is
 * returned directly.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(LogMeInConnectionTypeDescriptor), false)]
    public class LogMeInConnector : WebBrowserConnector
    {
        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            return WebBrowserService.OpenBrowser(connection, connection.LogMeIn, connection.LogMeIn.Url, connection.LogMeIn.WebBrowserApplication, openConnectionMode);
        }
    }
}
