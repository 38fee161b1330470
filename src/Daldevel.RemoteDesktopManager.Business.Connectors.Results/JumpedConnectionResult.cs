using System;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class JumpedConnectionResult : ConnectionResult
    {
        public JumpedConnectionResult(Guid id, ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, ConnectionResult jumpHostResult)
            : base(id, connectionType, connection != null ? connection.ConnectionSubType : null, connection, openConnectionMode, null)
        {
            JumpHostResult = jumpHostResult;
        }

        /// <summary>
        /// The session of the jump host the entry was opened through.
        /// </summary>
        public ConnectionResult JumpHostResult { get; private set; }
    }
}
