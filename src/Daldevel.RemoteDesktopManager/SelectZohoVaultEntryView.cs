using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectZohoVaultEntryView")]
	public class SelectZohoVaultEntryView : Client.BaseView
	{
		public SelectZohoVaultEntryView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectZohoVaultEntryView(NSCoder coder) : base(coder)
		{
		}
	}
}
