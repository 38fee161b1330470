using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOExpiredSubscriptionView")]
	public class RDMOExpiredSubscriptionView : Client.BaseView
	{
		public RDMOExpiredSubscriptionView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOExpiredSubscriptionView(NSCoder coder) : base(coder)
		{
		}
	}
}
