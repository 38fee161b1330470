/*
 * Embeds OneDrive explorer connections: the attributes bind the connector to the OneDrive explorer
 * descriptor, and CreateFrame wraps each connection result in a new OneDrive view controller.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Client;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(OneDriveExplorerConnectionTypeDescriptor), true)]
    [ConnectorForConnectionTypeDescriptor(typeof(OneDriveExplorerConnectionTypeDescriptor), false)]
    public class EmbeddedOneDriveConnector : EmbeddedConnector
    {
        public EmbeddedOneDriveConnector() : base()
        {
        }

        /// <summary>
        /// Each call builds a new controller, and the connector keeps no reference to it.
        /// </summary>
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedOneDriveViewController(result);
        }
    }
}
