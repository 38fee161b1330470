// The view of EmbeddedInventoryReport, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedInventoryReportView")]
	public class EmbeddedInventoryReportView : Client.Controls.RDMBaseView
	{
		public EmbeddedInventoryReportView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedInventoryReportView(NSCoder coder) : base(coder)
		{
		}
	}
}
