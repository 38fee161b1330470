using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class EmbeddedConnectionResult : CustomConnectionResult
    {
        public EmbeddedConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode)
            : base(connectionType, connection, openConnectionMode)
        {
            RepositoryID = connection != null ? connection.RepositoryID : string.Empty;
            DataSourceID = connection != null ? connection.DataSourceID : Guid.Empty;
        }

        public IFormConnectionContainer EmbeddedContainer { get; set; }

        /// <summary>
        /// The tab of the session has been closed.
        /// </summary>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// The repository the entry was opened from.
        /// </summary>
        public string RepositoryID { get; set; }

        /// <summary>
        /// The data source the entry was opened from.
        /// </summary>
        public Guid DataSourceID { get; set; }

        public bool HasSessionRecording { get; set; }

        /// <summary>
        /// Whether the session must be recorded (Mandatory: it is not opened when its recording cannot start).
        /// </summary>
        public SessionRecordingMode SessionRecordingMode { get; set; }

        public Guid SessionRecordingID { get; set; }

        public string SessionRecordingFileName { get; set; }

        /// <summary>
        /// Closes the tab of the session.
        /// </summary>
        public void Close()
        {
            if (IsClosed)
            {
                return;
            }

            IsClosed = true;

            if (EmbeddedContainer != null)
            {
                EmbeddedViewManager.Close(EmbeddedContainer);
            }
        }
    }
}
