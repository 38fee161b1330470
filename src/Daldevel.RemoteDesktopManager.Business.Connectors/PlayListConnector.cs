/*
 * Runs a playlist connection by executing its list of connections through PlayListManager, with
 * bypass on only when the open mode is Bypass. On success it returns a ConnectionResult with no
 * process. Any exception is logged at info level and gives null.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(PlayListConnectionTypeDescriptor), false)]
    public class PlayListConnector : BaseConnector
    {
        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            try
            {
                PlayListManager.ExecutePlayList(connection.PlayList.ConnectionPlayList, openConnectionMode == OpenConnectionMode.Bypass);
                return new ConnectionResult(ConnectionType.PlayList, connection, openConnectionMode, null);
            }
            catch (System.Exception ex)
            {
                LogService.LogInfo(ex.ToString());
                return null;
            }

        }
    }
}
