using System;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client
{
	public class OnePasswordWebTreeViewModel
	{
		private const int GroupImageIndex = 0;
		private const int AccountImageIndex = 1;

		private OnePassword.Vault[] vaults;

		public OnePasswordWebTreeViewModel()
		{
			TreeView = new TreeList();
			Filter = string.Empty;
			ImageList = new ImageList();
			ImageList.Images.Add(Resources.GroupSmall, null);
			ImageList.Images.Add(ImageResources.CredentialDefaultSmall, null);
		}

		public ITreeList TreeView { get; private set; }

		/// <summary>The group image (0) and the entry image (1) of the nodes.</summary>
		public ImageList ImageList { get; private set; }

		/// <summary>Only the accounts whose name or vault name holds this text are listed (all when empty).</summary>
		public string Filter { get; set; }

		/// <summary>Fills the tree with the vaults and their accounts (the account in the node's Tag).</summary>
		public void LoadOnePasswordEntry(OnePassword.Vault[] vaults)
		{
			this.vaults = vaults;
			FilterEntries();
		}

		/// <summary>Fills the tree again from the loaded vaults, keeping the accounts that match the filter.</summary>
		public void FilterEntries()
		{
			TreeView.Clear();
			if (vaults == null)
			{
				return;
			}

			foreach (var vault in vaults.Where(v => v != null).OrderBy(v => v.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase))
			{
				var account = vault.Account;
				if (account == null || !Matches(vault.Name) && !Matches(account.Name))
				{
					continue;
				}

				var vaultNode = TreeView.AppendNode(new object[] { vault.Name ?? string.Empty }, null);
				vaultNode.Tag = vault;
				vaultNode.ImageIndex = GroupImageIndex;
				vaultNode.SelectImageIndex = GroupImageIndex;

				var accountNode = TreeView.AppendNode(new object[] { account.Name ?? string.Empty }, vaultNode);
				accountNode.Tag = account;
				accountNode.ImageIndex = AccountImageIndex;
				accountNode.SelectImageIndex = AccountImageIndex;
			}
		}

		private bool Matches(string name)
		{
			return string.IsNullOrEmpty(Filter) || (name ?? string.Empty).IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
