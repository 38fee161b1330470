using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditSecurityGroupView")]
	public class BatchEditSecurityGroupView : Client.BaseView
	{
		public BatchEditSecurityGroupView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditSecurityGroupView(NSCoder coder) : base(coder)
		{
		}
	}
}
