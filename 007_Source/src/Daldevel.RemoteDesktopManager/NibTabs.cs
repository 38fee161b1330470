// The tab views that settings nibs hold (the VPN, 1Password and PDF document editors): empty tabs, each with its
// view, whose content the controller sets when it awakes.
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	internal static class NibTabs
	{
		internal static NSTabView TabView(int tabs)
		{
			var tabView = new NSTabView();
			for (var i = 0; i < tabs; i++)
			{
				tabView.Add(new NSTabViewItem { View = new NSView() });
			}

			return tabView;
		}
	}
}
