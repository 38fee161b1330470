// Stands in for the data types of the Passportal (N-able) client API: a client (customer) of the MSP, a folder of a
// client's vault, and a password entry. Plain holders of the fields the REST API returns; PassPortalHelper of the main
// code fills them. (They sit in this stub project because the main project file can't reference a new one yet.)
namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalClient
	{
		public int Id { get; set; }

		public string Name { get; set; }
	}

	public class PassPortalFolder
	{
		public int Id { get; set; }

		/// <summary>The folder that holds this one; below zero for a folder at the top of the client's vault.</summary>
		public int ParentId { get; set; } = -1;

		public int ClientId { get; set; }

		public string Name { get; set; }
	}

	public class PassPortalPassword
	{
		public int Id { get; set; }

		public int ClientId { get; set; }

		public string ClientName { get; set; }

		public string CredentialName { get; set; }

		public string Description { get; set; }

		public string Username { get; set; }
	}
}
