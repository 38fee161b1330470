// Stands in for the Zoho Vault client library: the account type the program's signatures name.
namespace PasswordManagement.ZohoVault
{
	/// <summary>One account (secret) of a Zoho vault.</summary>
	public class Account
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		public string Url { get; set; }
	}
}
