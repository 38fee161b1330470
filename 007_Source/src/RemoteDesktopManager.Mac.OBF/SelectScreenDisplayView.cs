// The view of SelectScreenDisplay, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectScreenDisplayView")]
	public class SelectScreenDisplayView : Client.BaseView
	{
		public SelectScreenDisplayView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectScreenDisplayView(NSCoder coder) : base(coder)
		{
		}
	}
}
