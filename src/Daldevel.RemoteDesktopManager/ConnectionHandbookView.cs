using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionHandbookView")]
	public class ConnectionHandbookView : Client.BaseView
	{
		public ConnectionHandbookView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionHandbookView(NSCoder coder) : base(coder)
		{
		}
	}
}
