/*
 * Embeds native TFTP connections by pairing the native TFTP descriptor with a view controller
 * built from each connection result.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Client;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(NativeTftpConnectionTypeDescriptor), true)]
    [ConnectorForConnectionTypeDescriptor(typeof(NativeTftpConnectionTypeDescriptor), false)]
    class EmbeddedNativeTftpConnector : EmbeddedConnector
    {
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedNativeTftpViewController(result);
        }
    }
}
