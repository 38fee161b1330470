using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionRootView")]
	public class ConnectionRootView : Client.BaseView
	{
		public ConnectionRootView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionRootView(NSCoder coder) : base(coder)
		{
		}
	}
}
