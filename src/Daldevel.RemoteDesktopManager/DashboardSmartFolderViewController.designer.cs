using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	partial class DashboardSmartFolderViewController
	{
		[Outlet]
		AppKit.NSBox boxActions { get; set; }


		[Outlet]
		AppKit.NSView cvActionPanelContainer { get; set; }


		[Outlet]
		AppKit.NSBox rightBox { get; set; }


		[Outlet]
		AppKit.NSSplitView splitView { get; set; }


		[Outlet]
		AppKit.NSView svActionsPane { get; set; }


		[Outlet]
		Client.DashboardTabView tabView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (boxActions != null) {
				boxActions.Dispose ();
				boxActions = null;
			}

			if (cvActionPanelContainer != null) {
				cvActionPanelContainer.Dispose ();
				cvActionPanelContainer = null;
			}

			if (rightBox != null) {
				rightBox.Dispose ();
				rightBox = null;
			}

			if (splitView != null) {
				splitView.Dispose ();
				splitView = null;
			}

			if (svActionsPane != null) {
				svActionsPane.Dispose ();
				svActionsPane = null;
			}

			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}
		}
	}
}
