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
