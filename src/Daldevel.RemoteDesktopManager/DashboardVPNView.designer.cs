using Client;
using Client.Controls;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("DashboardVPNView")]
    partial class DashboardVPNView
    {
        void ReleaseDesignerOutlets ()
        {
        }
    }
}
