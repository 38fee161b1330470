// WARNING
//
// This file has been generated automatically by Xamarin Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	partial class EmbeddedNativeTftpViewController
	{
		[Outlet]
		Client.DragDestinationView downloadDragView { get; set; }

		[Outlet]
		Client.FileExplorerView feLocalFileExplorer { get; set; }

		[Outlet]
		Client.HeaderView hvHeaderView { get; set; }

		[Outlet]
		AppKit.NSView pnlLogs { get; set; }

		[Outlet]
		AppKit.NSSplitView svBottom { get; set; }

		[Outlet]
		AppKit.NSSplitView svMain { get; set; }

		[Outlet]
		Client.TransferView trTransfers { get; set; }

		[Outlet]
		AppKit.NSTextView txtLogs { get; set; }

		[Outlet]
		Client.DragDestinationView uploadDragView { get; set; }

		[Action ("butBrowseLocalFileClick:")]
		partial void butBrowseLocalFileClick (Foundation.NSObject sender);

		[Action ("butBrowseLocalFolderClick:")]
		partial void butBrowseLocalFolderClick (Foundation.NSObject sender);

		[Action ("butDownloadClick:")]
		partial void butDownloadClick (Foundation.NSObject sender);

		[Action ("butUploadClick:")]
		partial void butUploadClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (downloadDragView != null) {
				downloadDragView.Dispose ();
				downloadDragView = null;
			}
			if (feLocalFileExplorer != null) {
				feLocalFileExplorer.Dispose ();
				feLocalFileExplorer = null;
			}
			if (hvHeaderView != null) {
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}
			if (pnlLogs != null) {
				pnlLogs.Dispose ();
				pnlLogs = null;
			}
			if (svBottom != null) {
				svBottom.Dispose ();
				svBottom = null;
			}
			if (svMain != null) {
				svMain.Dispose ();
				svMain = null;
			}
			if (trTransfers != null) {
				trTransfers.Dispose ();
				trTransfers = null;
			}
			if (uploadDragView != null) {
				uploadDragView.Dispose ();
				uploadDragView = null;
			}
			if (txtLogs != null) {
				txtLogs.Dispose ();
				txtLogs = null;
			}
		}
	}
}
