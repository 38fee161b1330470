using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
	public class ConnectionWatcher
	{
		public ConnectionWatcher(ConnectionResult connectionResult, VpnResult vpnResult)
		{
			ConnectionResult = connectionResult;
			VpnResult = vpnResult;
		}

		public ConnectionResult ConnectionResult { get; private set; }

		public VpnResult VpnResult { get; private set; }

		public Guid ID
		{
			get { return ConnectionResult.ID; }
		}

		public Connection Connection
		{
			get { return ConnectionResult.Connection; }
		}

		public ExecutionMode ExecutionMode { get; set; }

		public bool IsEmbedded
		{
			get { return ConnectionResult is EmbeddedConnectionResult; }
		}

		// An outside program that has ended, or a tab that was closed.
		public bool IsClosed
		{
			get
			{
				if (ClosedByUser)
					return true;

				if (ConnectionResult is EmbeddedConnectionResult embedded)
					return embedded.IsClosed || EmbeddedViewManager.GetEmbeddedView(embedded) == null;

				var process = ConnectionResult.Process;
				if (process != null)
				{
					try
					{
						return process.HasExited;
					}
					catch (InvalidOperationException)
					{
						return true;
					}
				}

				return false;
			}
		}

		public bool ClosedByUser { get; private set; }

		public void Close()
		{
			ClosedByUser = true;
			(ConnectionResult as EmbeddedConnectionResult)?.Close();
			Kill(ConnectionResult.Process);
			CloseVPN();
		}

		// The session ended: the VPN opened for it closes as the program closes a VPN (through its add-on), unless other
		// sessions still need it; one whose close waited for other sessions closes with the last of them.
		public void CloseVPN()
		{
			if (VpnResult != null || VPNManager.IsClosing(Connection))
				VPNManager.CloseVPN(Connection);
		}

		private static void Kill(System.Diagnostics.Process process)
		{
			if (process == null)
				return;

			try
			{
				if (!process.HasExited)
					process.Kill();
			}
			catch (InvalidOperationException)
			{
			}
		}
	}
}
