// WARNING
//
// This file has been generated automatically by Xamarin Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
namespace Daldevel.RemoteDesktopManager
{
	[Register ("ProfilerLevelViewController")]
	partial class ProfilerLevelViewController
	{
		[Outlet]
		AppKit.NSArrayController acProfilerLevels { get; set; }

		[Outlet]
		Client.HeaderView hvHeaderView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (acProfilerLevels != null) {
				acProfilerLevels.Dispose ();
				acProfilerLevels = null;
			}

			if (hvHeaderView != null) {
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}
		}
	}
}
