using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class CustomConnectionResult : ConnectionResult
    {
        public CustomConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode)
            : base(connectionType, connection, openConnectionMode)
        {
        }
    }
}
