using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionDocumentView")]
	public class ConnectionDocumentView : Client.BaseView
	{
		public ConnectionDocumentView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionDocumentView(NSCoder coder) : base(coder)
		{
		}
	}
}
