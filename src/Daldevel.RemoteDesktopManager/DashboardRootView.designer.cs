using Client;
using Client.Controls;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("DashboardRootView")]
    partial class DashboardRootView
    {
        void ReleaseDesignerOutlets ()
        {
        }
    }
}
