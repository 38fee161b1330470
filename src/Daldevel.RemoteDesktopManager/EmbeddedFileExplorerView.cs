using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedFileExplorerView")]
	public class EmbeddedFileExplorerView : Client.Controls.RDMBaseView
	{
		public EmbeddedFileExplorerView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedFileExplorerView(NSCoder coder) : base(coder)
		{
		}
	}
}
