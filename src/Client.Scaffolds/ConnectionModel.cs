namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ConnectionModel : ObservableModel
	{
		public ConnectionModel(Connection connection)
		{
			this.Connection = connection ?? new Connection();
		}

		public Connection Connection { get; private set; }

		[Export("ID")]
		public Guid ID
		{
			get { return this.Connection.ID; }
		}

		[Export("IsShared")]
		[Export("isShared")]
		public bool IsShared
		{
			get { return this.Connection.Shared; }
			set { this.Change("IsShared", () => this.Connection.Shared = value); }
		}

		// The Mac editors name the same settings twice.
		[Export("VPNMac")]
		public VPNConnectionModel VPNMac
		{
			get { return this.VPN; }
		}

		[Export("ProxyTunnelMac")]
		public ProxyTunnelConnectionModel ProxyTunnelMac
		{
			get { return this.ProxyTunnel; }
		}

		// Forgets the credential settings wrapper, so the next read wraps the entry's current credentials.
		public void ResetCredentialsModel()
		{
			this.WillChangeValue("Credentials");
			this._credentials = null;
			this.DidChangeValue("Credentials");
		}
	}
}
