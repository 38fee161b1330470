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
	[Register ("CopyOptionsViewController")]
	partial class CopyOptionsViewController
	{
		[Outlet]
		Client.HeaderView hvHeaderView { get; set; }

		[Outlet]
		AppKit.NSTextView tvPreview { get; set; }

		[Outlet]
		AppKit.NSPanel winPreview { get; set; }

		[Action ("butClosePreviewWindowClick:")]
		partial void PreviewCloseButtonClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (hvHeaderView != null) {
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}
			if (tvPreview != null) {
				tvPreview.Dispose ();
				tvPreview = null;
			}
			if (winPreview != null) {
				winPreview.Dispose ();
				winPreview = null;
			}
		}
	}
}
