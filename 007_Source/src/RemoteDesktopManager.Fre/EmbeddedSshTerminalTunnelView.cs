// The view of EmbeddedSshTerminalTunnel, as its controller loads it (its controls are the controller's outlets).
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
