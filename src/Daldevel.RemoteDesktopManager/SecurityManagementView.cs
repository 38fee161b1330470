using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityManagementView")]
	public class SecurityManagementView : BaseView
	{
		public SecurityManagementView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecurityManagementView(NSCoder coder) : base(coder)
		{
		}
	}
}
