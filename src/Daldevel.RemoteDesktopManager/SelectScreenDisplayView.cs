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
