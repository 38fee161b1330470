// The view of ActionPanel, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ActionPanelView")]
	public class ActionPanelView : Client.BaseView
	{
		public ActionPanelView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ActionPanelView(NSCoder coder) : base(coder)
		{
		}
	}
}
