/*
 * Registered by attribute for the VMware console connection type, this connector takes an embedded
 * connection result and wraps it in an EmbeddedVMwareConsoleViewController, which becomes the view
 * shown for that connection.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.VMware;

namespace Daldevel.RemoteDesktopManager
{
    [ConnectorForConnectionTypeDescriptor(typeof(Daldevel.RemoteDesktopManager.Business.VMwareConsoleConnectionTypeDescriptor))]
    public class VMwareConsoleConnector : EmbeddedConnector
    {
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedVMwareConsoleViewController(result);
        }
    }
}
