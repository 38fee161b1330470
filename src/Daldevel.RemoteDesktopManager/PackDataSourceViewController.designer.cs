using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	partial class PackDataSourceViewController
	{
		[Outlet]
		AppKit.NSTextField lblOptimizedEntries { get; set; }

		[Outlet]
		AppKit.NSTextField lblProcessing { get; set; }

		[Outlet]
		AppKit.NSTextField lblSpaceSaved { get; set; }

		[Outlet]
		AppKit.NSMenu menuTvElement { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator pbPackDataSource { get; set; }

		[Outlet]
		AppKit.NSTableView tvElements { get; set; }

		[Outlet]
		AppKit.NSTableView tvElementsLog { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (lblOptimizedEntries != null)
			{
				lblOptimizedEntries.Dispose();
				lblOptimizedEntries = null;
			}

			if (lblProcessing != null)
			{
				lblProcessing.Dispose();
				lblProcessing = null;
			}

			if (lblSpaceSaved != null)
			{
				lblSpaceSaved.Dispose();
				lblSpaceSaved = null;
			}

			if (pbPackDataSource != null)
			{
				pbPackDataSource.Dispose();
				pbPackDataSource = null;
			}

			if (tvElements != null)
			{
				tvElements.Dispose();
				tvElements = null;
			}

			if (tvElementsLog != null)
			{
				tvElementsLog.Dispose();
				tvElementsLog = null;
			}

			if (menuTvElement != null)
			{
				menuTvElement.Dispose();
				menuTvElement = null;
			}
		}
	}
}
