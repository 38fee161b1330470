// Result of an entry opened in a tab: the connection result plus the tab container that holds its view,
// whether the tab is closed, and the recording of the session if one is made.
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class EmbeddedConnectionResult : ConnectionResult
    {
        public EmbeddedConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode)
            : base(connectionType, connection, openConnectionMode)
        {
            RepositoryID = connection != null ? connection.RepositoryID : string.Empty;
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

        public bool HasSessionRecording { get; set; }

        /// <summary>
        /// Whether the session must be recorded (a session whose recording is mandatory can't go on unrecorded).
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
