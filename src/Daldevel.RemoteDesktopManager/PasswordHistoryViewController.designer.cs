using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    partial class PasswordHistoryView
    {
        void ReleaseDesignerOutlets()
        {
        }
    }

    partial class PasswordHistoryViewController
    {
        [Outlet]
        NSArrayController acPasswordHistory { get; set; }

        [Outlet]
        HeaderView hvHeaderView { get; set; }

        [Outlet]
        NSTableView tvPasswordHistory { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (acPasswordHistory != null)
            {
                acPasswordHistory.Dispose();
                acPasswordHistory = null;
            }

            if (hvHeaderView != null)
            {
                hvHeaderView.Dispose();
                hvHeaderView = null;
            }

            if (tvPasswordHistory != null)
            {
                tvPasswordHistory.Dispose();
                tvPasswordHistory = null;
            }
        }
    }
}
