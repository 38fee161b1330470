using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashboardGroupView")]
    partial class DashboardGroupView
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
