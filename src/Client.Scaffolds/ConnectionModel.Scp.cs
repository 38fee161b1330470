namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ConnectionModel
	{
		[Export("SCP")]
		public ScpConnectionModel SCP
		{
			get
			{
				if (this._scp == null || this._scp.ScpConnection != this.Connection.Scp)
					this._scp = new ScpConnectionModel(this.Connection.Scp);
				return this._scp;
			}
		}

		private ScpConnectionModel _scp;
	}

	public partial class ScpConnectionModel : ObservableModel
	{
		public ScpConnectionModel(ScpConnection scpConnection)
		{
			this.ScpConnection = scpConnection ?? new ScpConnection();
		}

		public ScpConnection ScpConnection { get; private set; }

		[Export("Host")]
		public string Host
		{
			get { return this.ScpConnection.Host; }
			set { this.Change("Host", () => this.ScpConnection.Host = value); }
		}

		[Export("Port")]
		public int Port
		{
			get { return this.ScpConnection.Port; }
			set { this.Change("Port", () => this.ScpConnection.Port = value); }
		}

		[Export("UserName")]
		public string UserName
		{
			get { return this.ScpConnection.UserName; }
			set { this.Change("UserName", () => this.ScpConnection.UserName = value); }
		}

		[Export("Password")]
		public string Password
		{
			get { return this.ScpConnection.Password; }
			set { this.Change("Password", () => this.ScpConnection.Password = value); }
		}
	}
}
