using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NavigationOpenedSessionsView")]
	public class NavigationOpenedSessionsView : Client.BaseView
	{
		public NavigationOpenedSessionsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NavigationOpenedSessionsView(NSCoder coder) : base(coder)
		{
		}
	}
}
