// The view of EmbeddedVMwareConsole, as its controller loads it (its controls are the controller's outlets).
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedVMwareConsoleView")]
	public class EmbeddedVMwareConsoleView : Client.Controls.RDMBaseView
	{
		public EmbeddedVMwareConsoleView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedVMwareConsoleView(NSCoder coder) : base(coder)
		{
		}
	}
}
