// The view of SelectPassPortalPassword, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPassPortalPasswordView")]
	public class SelectPassPortalPasswordView : Client.BaseView
	{
		public SelectPassPortalPasswordView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPassPortalPasswordView(NSCoder coder) : base(coder)
		{
		}
	}
}
