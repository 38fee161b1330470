// The view of ViewOTP, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ViewOTPView")]
	public class ViewOTPView : Client.BaseView
	{
		public ViewOTPView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ViewOTPView(NSCoder coder) : base(coder)
		{
		}
	}
}
