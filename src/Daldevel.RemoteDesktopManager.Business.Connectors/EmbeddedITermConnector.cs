/*
 * Supplies the embedded view for iTerm connections and is registered twice for the iTerm
 * descriptor, once with each flag value. Creating the view controller is its only step, and any
 * exception during that is logged and turned into a null frame.
 */
using System;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(ITermConnectionTypeDescriptor), true)]
    [ConnectorForConnectionTypeDescriptor(typeof(ITermConnectionTypeDescriptor), false)]
    public class EmbeddedITermConnector : EmbeddedConnector
    {
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult connectionResult)
        {
            try
            {
                return new EmbeddediTermViewController(connectionResult);
            }
            catch (Exception exception)
            {
                LogService.LogError(exception);
                return null;
            }
        }
    }
}
