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

namespace PasswordManagement.ZohoVault
{
	using System;

	/// <summary>A Zoho vault opened with the user's sign-in and passphrase: its accounts.</summary>
	public class Vault
	{
		public Account[] Accounts { get; private set; } = new Account[0];

		/// <summary>
		/// Signs in to Zoho Vault and reads the accounts, decrypted with the passphrase. The service is not reachable
		/// from this build (no client for it ships), so this fails with an error.
		/// </summary>
		public static Vault Open(string userName, string password, string passphrase)
		{
			throw new NotSupportedException("The Zoho Vault service cannot be reached: this build has no client for it.");
		}
	}
}
