/*
 * Opens web connections. Connect hands the connection's web settings, URL and browser application
 * to WebBrowserService. The two OpenEmbeddedBrowser overloads route either a connection or a URL
 * and title through EmbeddedWebBrowserConnector in embedded mode.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(WebBrowserConnectionTypeDescriptor), false)]
    public class WebBrowserConnector : BaseConnector
    {
        public WebBrowserConnector()
            : base()
        {
        }

        /// <summary>
        /// Builds a new web connection instance through CreateConnectionDynamicInstance and sets
        /// its URL, embedded flag and name from the arguments. It then connects it in embedded
        /// mode.
        /// </summary>
        public static ConnectionResult OpenEmbeddedBrowser(string url, string title)
        {
            Connection con = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.Web, true);
            con.WebBrowserUrl = url;
            con.OpenEmbedded = true;
            con.Name = title;

            EmbeddedWebBrowserConnector embeddedWebBrowserConn = new EmbeddedWebBrowserConnector();

            return embeddedWebBrowserConn.Connect(con, OpenConnectionMode.Embedded);
        }

        public static ConnectionResult OpenEmbeddedBrowser(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            EmbeddedWebBrowserConnector embeddedWebBrowserConn = new EmbeddedWebBrowserConnector();

            return embeddedWebBrowserConn.Connect(connection, OpenConnectionMode.Embedded);
        }

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            if (connection == null)
            {
                return null;
            }

            ConnectionResult connectionResult = WebBrowserService.OpenBrowser(connection, connection.Web, connection.WebBrowserUrl, connection.WebBrowserApplication, openConnectionMode);

            // A null result, or one with no process, is returned at once without the pause.
            if (connectionResult == null || connectionResult.Process == null)
            {
                return connectionResult;
            }

            try
            {
                // When a browser process was started, the call pauses 250 ms before returning, and
                // any exception from the pause is ignored.
                Thread.Sleep(250);
            }
            catch { }

            return connectionResult;
        }
    }
}
