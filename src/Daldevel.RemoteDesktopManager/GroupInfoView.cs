using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("GroupInfoView")]
	public class GroupInfoView : Client.BaseView
	{
		public GroupInfoView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GroupInfoView(NSCoder coder) : base(coder)
		{
		}
	}
}
