using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class KeeperManager
	{
		public static KeeperRecord[] GetAccounts(string email, string password)
		{
			if (string.IsNullOrEmpty(email))
			{
				throw new ArgumentException("The Keeper e-mail is required.", nameof(email));
			}

			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentException("The Keeper master password is required.", nameof(password));
			}

			throw new NotSupportedException("The Keeper service cannot be reached: this build has no client for it.");
		}
	}
}
