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
