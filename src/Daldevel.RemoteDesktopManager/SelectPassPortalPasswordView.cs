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
