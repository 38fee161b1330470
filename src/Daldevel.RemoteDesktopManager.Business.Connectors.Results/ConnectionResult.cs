using System;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class ConnectionResult
    {
        public ConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode)
            : this(Guid.NewGuid(), connectionType, connection != null ? connection.ConnectionSubType : null, connection, openConnectionMode, null)
        {
        }

        public ConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, Process process)
            : this(Guid.NewGuid(), connectionType, connection != null ? connection.ConnectionSubType : null, connection, openConnectionMode, process)
        {
        }

        public ConnectionResult(ConnectionType connectionType, string connectionSubType, Connection connection, OpenConnectionMode openConnectionMode, Process process)
            : this(Guid.NewGuid(), connectionType, connectionSubType, connection, openConnectionMode, process)
        {
        }

        public ConnectionResult(Guid id, ConnectionType connectionType, string connectionSubType, Connection connection, OpenConnectionMode openConnectionMode, Process process)
        {
            ID = id == Guid.Empty ? Guid.NewGuid() : id;
            ConnectionType = connectionType;
            ConnectionSubType = connectionSubType;
            Connection = connection;
            OpenConnectionMode = openConnectionMode;
            Process = process;
            OpenedDate = DateTime.Now;
        }

        #region Properties

        public Guid ID { get; private set; }

        public ConnectionType ConnectionType { get; private set; }

        public string ConnectionSubType { get; private set; }

        public Connection Connection { get; set; }

        public OpenConnectionMode OpenConnectionMode { get; private set; }

        public Process Process { get; set; }

        public DateTime OpenedDate { get; private set; }

        /// <summary>
        /// When the opening completed; null until then.
        /// </summary>
        public DateTime? ConnectedDate { get; private set; }

        public int VpnDynamicPort { get; set; }

        public DefaultBoolean ForceLocalhost { get; set; }

        /// <summary>
        /// Set while preparing the result when the opening must stop (the user cancelled a prompt).
        /// </summary>
        public bool CancelOpenConnection { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The opening went through (events run, session logged): the result records when the session came up.
        /// </summary>
        public virtual void AfterConnect()
        {
            ConnectedDate = DateTime.Now;
        }

        /// <summary>
        /// Gives the result an ID of its own (a host opening one of its entries reports it as a new session).
        /// </summary>
        public void NewID()
        {
            ID = Guid.NewGuid();
        }

        #endregion
    }
}
