using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionView")]
	public class ConnectionView : Client.BaseView
	{
		public ConnectionView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionView(NSCoder coder) : base(coder)
		{
		}
	}
}
