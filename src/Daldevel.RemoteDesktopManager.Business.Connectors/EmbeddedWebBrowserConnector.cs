/*
 * Supplies the embedded view for web connections. Both CreateFrame and the public
 * CreateEmbeddedFrame return a new EmbeddedWebBrowserPagerViewController built from the connection
 * result and the connection it carries.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(WebBrowserConnectionTypeDescriptor), true)]
    public class EmbeddedWebBrowserConnector : EmbeddedConnector
    {
        public EmbeddedWebBrowserConnector()
        {
        }

        public IEmbeddedView CreateEmbeddedFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedWebBrowserPagerViewController(result, result.Connection);
        }

        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return CreateEmbeddedFrame(result);
        }
    }
}
