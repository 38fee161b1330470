// Follows one opened session: its connection result, the VPN opened for it, and whether it is still running.
using System;
using Daldevel.RemoteDesktopManager.Business;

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
			Kill(ConnectionResult.Process);
			if (VpnResult != null)
				Kill(VpnResult.Process);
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
