// The history page: whether its row buttons (delete, resurrect, revert) may act, notified with the selection.
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class ConnectionHistoryViewController
    {
        /// <summary>The row actions may run: a row is selected or clicked (the buttons' "enabled" binding).</summary>
        [Export("ContainerBusy")]
        public bool ContainerBusy => HasSelectionOrClickedRow;
    }
}
