using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using PasswordBoxManagement;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PasswordBoxManager
	{
		private static List<Account> accounts;

		public static bool IsInitialized
		{
			get { return accounts != null; }
		}

		public static IEnumerable<Account> AccountList()
		{
			return accounts ?? Enumerable.Empty<Account>();
		}

		/// <summary>Asks the user's sign-in and reads the accounts of the vault.</summary>
		public static void Init(CredentialsConnection credentialsConnection)
		{
			if (Kernel.UIService == null)
			{
				return;
			}

			var login = Kernel.UIService.ShowLoginUsernamePassword(null, null, "PasswordBox");
			if (login == null || login.Cancel || string.IsNullOrEmpty(login.UserName))
			{
				return;
			}

			try
			{
				accounts = Vault.Open(login.UserName, login.Password).Accounts.ToList();
			}
			catch (Exception ex)
			{
				Kernel.UIService.ShowErrorMessage("PasswordBox: " + ex.Message);
			}
		}

		/// <summary>The user picks one of the accounts (the vault is read first when needed); null when cancelled.</summary>
		public static Account SelectPasswordBoxEntry(CredentialsConnection credentialConnection)
		{
			if (!IsInitialized)
			{
				Init(credentialConnection);
			}

			var list = AccountList().OrderBy(a => a.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
			if (list.Length == 0)
			{
				return null;
			}

			var names = list.Select(a => string.IsNullOrEmpty(a.Group) ? a.Name : a.Group + "\\" + a.Name).ToArray();
			names = names.Select((n, i) => names.Count(x => x == n) > 1 ? n + " (" + list[i].Id + ")" : n).ToArray();
			var selected = Kernel.UIService.ShowSelectFromStringList("PasswordBox", string.Empty, names);
			var index = Array.IndexOf(names, selected);
			return index >= 0 ? list[index] : null;
		}

		public static bool TryGetItem(string accountId, out Account account)
		{
			account = AccountList().FirstOrDefault(a => string.Equals(a.Id, accountId, StringComparison.OrdinalIgnoreCase));
			return account != null;
		}
	}
}
