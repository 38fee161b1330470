using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class TeamViewerConnectionResult : ConnectionResult
    {
        public TeamViewerConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, Process process)
            : base(connectionType, connection, openConnectionMode, process)
        {
        }
    }
}
