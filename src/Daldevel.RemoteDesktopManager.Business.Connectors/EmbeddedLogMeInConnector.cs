/*
 * Registers an embedded connector for the LogMeIn connection type, whose CreateFrame override
 * wraps the supplied connection result in a LogMeIn view controller.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(LogMeInConnectionTypeDescriptor), true)]
    public class EmbeddedLogMeInConnector : EmbeddedConnector
    {
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedLogMeInViewController(result);
        }
    }
}
