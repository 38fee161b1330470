namespace Client.Scaffolds
{
	using System.Linq;
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public partial class ConnectionModel
	{
		private NSArray<ConnectionModel> availableCredentials;

		// Made once, so that the credential popup's items are the objects its selected credential is compared with.
		[Export("AvailableCredentials")]
		public NSArray<ConnectionModel> AvailableCredentials
		{
			get
			{
				if (this.availableCredentials == null)
				{
					var credentials = ConnectionManager.CredentialsAndCredentialDataEntries
						.Where(c => c.ID != this.Connection.ID)
						.OrderBy(c => c.Name)
						.Select(c => new ConnectionModel(c))
						.ToArray();
					this.availableCredentials = NSArray<ConnectionModel>.FromNSObjects(credentials);
				}

				return this.availableCredentials;
			}
		}
	}
}
