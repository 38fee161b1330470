/*
 * Opens an add-on connection by passing the connection's add-on properties to the session add-on
 * given to the constructor, then wrapping what it returns in a ConnectionResult. If that add-on
 * also implements ISessionAddOn3, the extended call receives the whole connection and supplies a
 * result ID and process. Otherwise the older call returns only a process.
 */
using System.Diagnostics;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(AddOnConnectionTypeDescriptor), false)]
    public class AddOnConnector : BaseConnector
    {
        private readonly ISessionAddOn _sessionAddOn = null;

        public AddOnConnector(ISessionAddOn sessionAddOn)
        {
            _sessionAddOn = sessionAddOn;
        }

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            // A null result from the extended call makes Connect return null. The older path
            // builds a ConnectionResult whatever process comes back.
            ISessionAddOn3 extSesAddOn = _sessionAddOn as ISessionAddOn3;
            Process process;
            if (extSesAddOn != null)
            {
                ExternalConnectionAddOnResult result = extSesAddOn.ConnectExternal(connection.AddOn.Properties, connection);
                
                if (result == null)
                    return null;

                return new ConnectionResult(result.ResultID, ConnectionType.AddOn, connection.ConnectionSubType, connection, openConnectionMode, result.Process);
            }
            else
                process = _sessionAddOn.ConnectExternal(connection.AddOn.Properties);

            return new ConnectionResult(ConnectionType.AddOn, connection.ConnectionSubType, connection, openConnectionMode, process);
        }
    }
}
