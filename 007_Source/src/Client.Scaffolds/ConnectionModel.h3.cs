namespace Client.Scaffolds
{
	using System.Linq;
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public partial class ConnectionModel
	{
		[Export("AvailableCredentials")]
		public NSArray<ConnectionModel> AvailableCredentials
		{
			get
			{
				var credentials = ConnectionManager.CredentialsAndCredentialDataEntries
					.Where(c => c.ID != this.Connection.ID)
					.OrderBy(c => c.Name)
					.Select(c => new ConnectionModel(c))
					.ToArray();

				return NSArray<ConnectionModel>.FromNSObjects(credentials);
			}
		}
	}
}
