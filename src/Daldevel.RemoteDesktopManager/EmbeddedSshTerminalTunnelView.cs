using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedSshTerminalTunnelView")]
	public class EmbeddedSshTerminalTunnelView : Client.Controls.RDMBaseView
	{
		public EmbeddedSshTerminalTunnelView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedSshTerminalTunnelView(NSCoder coder) : base(coder)
		{
		}
	}
}
