using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    public partial class NavigationOpenedSessionsViewController
    {
        /// <summary>How the list is shown; only the normal list refreshes itself on the timer.</summary>
        public ViewMode ViewMode { get; set; } = ViewMode.Normal;

        /// <summary>
        /// Loads again the list of the chosen source: the sessions of this application, the opened sessions of the
        /// data source's log, or its state entries.
        /// </summary>
        public void LoadOpenedConnections()
        {
            switch (OpenedConnectionSource)
            {
                case OpenedConnectionSource.Session:
                    UpdateEntries();
                    break;
                case OpenedConnectionSource.Log:
                    UpdateEntriesGlobal();
                    break;
                case OpenedConnectionSource.State:
                    _stateEntryViewController?.LoadStateConnections();
                    break;
            }
        }
    }
}
