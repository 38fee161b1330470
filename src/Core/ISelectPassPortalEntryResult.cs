namespace Core
{
	public interface ISelectPassPortalEntryResult
	{
		bool Canceled { get; set; }

		int ClientID { get; set; }

		string ClientName { get; set; }

		string CredentialName { get; set; }

		string Description { get; set; }

		int ID { get; set; }

		string Username { get; set; }
	}
}
