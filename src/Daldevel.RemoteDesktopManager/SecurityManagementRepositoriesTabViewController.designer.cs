// WARNING
//
// This file has been generated automatically by Visual Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	partial class SecurityManagementRepositoriesTabViewController
	{
		[Outlet]
		Client.Controls.ActionBar abActions { get; set; }

		[Outlet]
		AppKit.NSArrayController acList { get; set; }

		[Outlet]
		AppKit.NSTableView tvList { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (acList != null) {
				acList.Dispose ();
				acList = null;
			}

			if (tvList != null) {
				tvList.Dispose ();
				tvList = null;
			}

			if (abActions != null) {
				abActions.Dispose ();
				abActions = null;
			}
		}
	}
}
