/*
 * Pairs proxy server entries with a plain connector registered only with the false flag.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(ProxyServerConnectionTypeDescriptor), false)]
    public class ProxyServerConnector : BaseConnector
    {   
        #region Constructors

        public ProxyServerConnector()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for every connection and open mode, so callers get no ConnectionResult from
        /// this connector.
        /// </summary>
        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            return null;
        }

        #endregion
    }
}
