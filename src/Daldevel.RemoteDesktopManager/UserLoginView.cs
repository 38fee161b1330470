using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("UserLoginView")]
	public class UserLoginView : Client.BaseView
	{
		public UserLoginView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public UserLoginView(NSCoder coder) : base(coder)
		{
		}
	}
}
