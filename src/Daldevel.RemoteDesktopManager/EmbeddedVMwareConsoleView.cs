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
