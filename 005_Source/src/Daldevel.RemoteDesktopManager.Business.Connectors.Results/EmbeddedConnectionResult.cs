// Result of an entry opened in a tab: the connection result plus the tab container that holds its view.
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class EmbeddedConnectionResult : ConnectionResult
    {
        public EmbeddedConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode)
            : base(connectionType, connection, openConnectionMode)
        {
        }

        public IFormConnectionContainer EmbeddedContainer { get; set; }
    }
}
