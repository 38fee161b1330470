// The view of the data source's system message window, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SystemMessageView")]
	public class SystemMessageView : Client.BaseView
	{
		public SystemMessageView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SystemMessageView(NSCoder coder) : base(coder)
		{
		}
	}
}
