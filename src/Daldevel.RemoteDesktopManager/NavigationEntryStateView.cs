using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NavigationEntryStateView")]
	public class NavigationEntryStateView : Client.BaseView
	{
		public NavigationEntryStateView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NavigationEntryStateView(NSCoder coder) : base(coder)
		{
		}
	}
}
