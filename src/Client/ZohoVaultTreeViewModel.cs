using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using PasswordManagement.ZohoVault;

namespace Client
{
	public class ZohoVaultTreeViewModel
	{
		private readonly string userName;
		private readonly string password;
		private readonly string passphrase;

		private Account[] accounts = new Account[0];
		private string filter = string.Empty;

		public ZohoVaultTreeViewModel(string userName, string password, string passphrase)
		{
			this.userName = userName;
			this.password = password;
			this.passphrase = passphrase;
			TreeView = new TreeList();
		}

		public ITreeList TreeView { get; private set; }

		/// <summary>Opens the vault and shows its accounts; an error of the service is shown to the user.</summary>
		public void LoadItemsInTree()
		{
			try
			{
				accounts = Vault.Open(userName, password, passphrase).Accounts ?? new Account[0];
			}
			catch (Exception ex)
			{
				accounts = new Account[0];
				Kernel.LogService.LogSilentError(ex);
				Kernel.UIService.ShowErrorMessage(ex.Message);
			}

			FilterEntries(filter);
		}

		/// <summary>Fills the tree again with the accounts whose name, user name or address holds the text (all when empty); the account is in the node's Tag.</summary>
		public void FilterEntries(string text)
		{
			filter = text ?? string.Empty;
			TreeView.Clear();

			foreach (var account in accounts.Where(a => a != null && Matches(a)).OrderBy(a => a.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase))
			{
				var node = TreeView.AppendNode(new object[] { account.Name ?? string.Empty }, null);
				node.Tag = account;
			}
		}

		private bool Matches(Account account)
		{
			return string.IsNullOrEmpty(filter)
				|| new[] { account.Name, account.UserName, account.Url }.Any(v => (v ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0);
		}
	}
}
