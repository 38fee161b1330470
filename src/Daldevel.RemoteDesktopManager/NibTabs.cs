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
