// The view of BatchEditGeneral, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralView")]
	public class BatchEditGeneralView : Client.BaseView
	{
		public BatchEditGeneralView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralView(NSCoder coder) : base(coder)
		{
		}
	}
}
