using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedS3View")]
	public class EmbeddedS3View : Client.Controls.RDMBaseView
	{
		public EmbeddedS3View(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedS3View(NSCoder coder) : base(coder)
		{
		}
	}
}
