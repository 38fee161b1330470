using System;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	// A port forward entry: the SSH tunnel view (its forward and its terminal log), the terminal set up with the
	// settings of the port forward entry.
	[Register("EmbeddedPortForwardViewController")]
	public class EmbeddedPortForwardViewController : EmbeddedSshTerminalTunnelViewController
	{
		public EmbeddedPortForwardViewController(IntPtr handle) : base(handle) { }

		public EmbeddedPortForwardViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult) { }

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			var result = base.Setup(connection, openConnectionMode);

			EmbeddedPortForwardConnector.SetTerminal(Terminal as SshTerminal, ConnectionResult.Connection);

			return result;
		}
	}
}
