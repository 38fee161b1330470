// The view of SelectSession, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectSessionView")]
	public class SelectSessionView : Client.BaseView
	{
		public SelectSessionView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectSessionView(NSCoder coder) : base(coder)
		{
		}
	}
}
