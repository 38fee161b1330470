using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectKeeperCredentialsView")]
	public class SelectKeeperCredentialsView : Client.BaseView
	{
		public SelectKeeperCredentialsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectKeeperCredentialsView(NSCoder coder) : base(coder)
		{
		}
	}
}
