using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	partial class SelectPassPortalPasswordViewController
	{
		[Outlet]
		AppKit.NSArrayController acPasswords { get; set; }

		[Outlet]
		Client.HeaderView hvHeaderView { get; set; }

		[Outlet]
		AppKit.NSOutlineView ovClients { get; set; }

		[Outlet]
		AppKit.NSTreeController tcClients { get; set; }

		[Outlet]
		AppKit.NSTableView tvPasswords { get; set; }

		[Action ("mnuRefreshClick:")]
		partial void MnuRefreshClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (acPasswords != null) {
				acPasswords.Dispose ();
				acPasswords = null;
			}

			if (hvHeaderView != null) {
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}

			if (ovClients != null) {
				ovClients.Dispose ();
				ovClients = null;
			}

			if (tcClients != null) {
				tcClients.Dispose ();
				tcClients = null;
			}

			if (tvPasswords != null) {
				tvPasswords.Dispose ();
				tvPasswords = null;
			}
		}
	}
}
