/*
 * Connect always returns null and ignores both arguments; unlike the other connectors here, this
 * class has no descriptor attribute.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	public class HyperVConnector : BaseConnector
    {
        #region Constructors

        public HyperVConnector()
        {
        }

        #endregion


        #region Connectors Method

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
		{
            // Returned for every call, whatever the connection or mode.
            return null;
        }
        #endregion
    }
}
