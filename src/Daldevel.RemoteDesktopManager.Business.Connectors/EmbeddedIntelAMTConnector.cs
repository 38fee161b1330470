/*
 * Registers an embedded connector for the Intel AMT connection type, whose CreateFrame override
 * wraps the supplied connection result in an Intel AMT view controller.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(IntelAMTConnectionTypeDescriptor), true)]
    public class EmbeddedIntelAMTConnector : EmbeddedConnector
    {
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedIntelAMTViewController(result);
        }
    }
}
