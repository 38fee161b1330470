using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionErrorView")]
	public class ConnectionErrorView : Client.BaseView
	{
		public ConnectionErrorView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionErrorView(NSCoder coder) : base(coder)
		{
		}
	}
}
