using Client;
using Client.Controls;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("DashboardRootViewController")]
    partial class DashboardRootViewController
    {
        [Outlet]
        AppKit.NSView cvActionPanelContainer { get; set; }


        [Outlet]
        AppKit.NSView cvAdminActionPanelContainer { get; set; }


        [Outlet]
        AppKit.NSBox groupBox { get; set; }


        [Outlet]
        AppKit.NSBox groupBoxAdmin { get; set; }


        [Outlet]
        AppKit.NSBox rightBox { get; set; }


        [Outlet]
        AppKit.NSView svActionPane { get; set; }


        [Outlet]
        AppKit.NSSplitView svDashboardRoot { get; set; }


        void ReleaseDesignerOutlets ()
        {
            if (cvActionPanelContainer != null) {
                cvActionPanelContainer.Dispose ();
                cvActionPanelContainer = null;
            }

            if (cvAdminActionPanelContainer != null) {
                cvAdminActionPanelContainer.Dispose ();
                cvAdminActionPanelContainer = null;
            }

            if (groupBox != null) {
                groupBox.Dispose ();
                groupBox = null;
            }

            if (groupBoxAdmin != null) {
                groupBoxAdmin.Dispose ();
                groupBoxAdmin = null;
            }

            if (rightBox != null) {
                rightBox.Dispose ();
                rightBox = null;
            }

            if (svActionPane != null) {
                svActionPane.Dispose ();
                svActionPane = null;
            }

            if (svDashboardRoot != null) {
                svDashboardRoot.Dispose ();
                svDashboardRoot = null;
            }
        }
    }
}
