// Stands in for the PasswordBox client library: signing in to a PasswordBox vault. The service is not reachable
// from this build (no client for it ships), so the sign-in fails with an error.
using System;

namespace PasswordBoxManagement
{
	/// <summary>A PasswordBox vault opened with the user's sign-in: its accounts.</summary>
	public class Vault
	{
		public Account[] Accounts { get; private set; } = new Account[0];

		public static Vault Open(string userName, string password)
		{
			throw new NotSupportedException("The PasswordBox service cannot be reached: this build has no client for it.");
		}
	}
}
