/*
 * Embeds Google Drive connections: the attributes bind the connector to the Google Drive
 * descriptor, and CreateFrame passes each connection result to a new Google Drive view controller.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Client;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    /// <summary>
    /// Applied twice, once with true and once with false, so both values of the attribute's boolean
    /// argument are covered.
    /// </summary>
    [ConnectorForConnectionTypeDescriptor(typeof(GoogleDriveConnectionTypeDescriptor), true)]
    [ConnectorForConnectionTypeDescriptor(typeof(GoogleDriveConnectionTypeDescriptor), false)]
    public class EmbeddedGoogleDriveConnector : EmbeddedConnector
    {
        public EmbeddedGoogleDriveConnector() : base()
        { }

        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedGoogleDriveViewController(result);
        }
    }
}
