namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class ConnectionCopyParametersModel : ObservableModel
	{
		public ConnectionCopyParametersModel(ConnectionCopyParameters connectionCopyParameters)
		{
			this.ConnectionCopyParameters = connectionCopyParameters ?? new ConnectionCopyParameters();
		}

		public ConnectionCopyParameters ConnectionCopyParameters { get; private set; }

		[Export("ChangeID")]
		public bool ChangeID
		{
			get { return this.ConnectionCopyParameters.ChangeID; }
			set { this.Change("ChangeID", () => this.ConnectionCopyParameters.ChangeID = value); }
		}

		[Export("IncludePasswordHistory")]
		public bool IncludePasswordHistory
		{
			get { return this.ConnectionCopyParameters.IncludePasswordHistory; }
			set { this.Change("IncludePasswordHistory", () => this.ConnectionCopyParameters.IncludePasswordHistory = value); }
		}

		[Export("IncludeSubConnections")]
		public bool IncludeSubConnections
		{
			get { return this.ConnectionCopyParameters.IncludeSubConnections; }
			set { this.Change("IncludeSubConnections", () => this.ConnectionCopyParameters.IncludeSubConnections = value); }
		}

		[Export("ResolveVariables")]
		public bool ResolveVariables
		{
			get { return this.ConnectionCopyParameters.ResolveVariables; }
			set { this.Change("ResolveVariables", () => this.ConnectionCopyParameters.ResolveVariables = value); }
		}
	}
}
