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
