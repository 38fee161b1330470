using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SystemMessageView")]
	public class SystemMessageView : Client.BaseView
	{
		public SystemMessageView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SystemMessageView(NSCoder coder) : base(coder)
		{
		}
	}
}
