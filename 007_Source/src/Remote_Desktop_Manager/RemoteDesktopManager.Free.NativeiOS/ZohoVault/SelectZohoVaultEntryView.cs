// The view of SelectZohoVaultEntry, as its controller loads it (its controls are the controller's outlets).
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
