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
