using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	partial class TemplateOptionsViewController
	{
		[Outlet]
		Client.HeaderView hvHeaderView { get; set; }

		[Outlet]
		AppKit.NSTableView tvTemplates { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tvTemplates != null)
			{
				tvTemplates.Dispose ();
				tvTemplates = null;
			}

			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}

			if (abActions != null)
			{
				abActions.Dispose ();
				abActions = null;
			}
		}
	}
}
