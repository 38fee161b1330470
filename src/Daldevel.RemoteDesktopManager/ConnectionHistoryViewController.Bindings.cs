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
