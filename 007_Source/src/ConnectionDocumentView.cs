// The view of ConnectionDocument, as its controller loads it (its controls are the controller's outlets).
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
