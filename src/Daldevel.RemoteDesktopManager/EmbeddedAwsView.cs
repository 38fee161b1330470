using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedAwsView")]
	public class EmbeddedAwsView : Client.Controls.RDMBaseView
	{
		public EmbeddedAwsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedAwsView(NSCoder coder) : base(coder)
		{
		}
	}
}
