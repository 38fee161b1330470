using System;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client
{
	public class PMProServerTreeViewModel
	{
		private const int GroupImageIndex = 0;
		private const int AccountImageIndex = 1;

		private PMProCredentialInfo[] credentials = new PMProCredentialInfo[0];

		public PMProServerTreeViewModel()
		{
			TreeView = new TreeList();
			Filter = string.Empty;
			ImageList = new ImageList();
			ImageList.Images.Add(Resources.GroupSmall, null);
			ImageList.Images.Add(ImageResources.CredentialDefaultSmall, null);
		}

		public ITreeList TreeView { get; private set; }

		/// <summary>The resource image (0) and the account image (1) of the nodes.</summary>
		public ImageList ImageList { get; private set; }

		/// <summary>Only the accounts whose name or resource name holds this text are listed (all when empty).</summary>
		public string Filter { get; set; }

		/// <summary>Reads the accounts from the entry's server and shows them; an error of the server is shown to the user.</summary>
		public void LoadItemsInTreeView(CredentialsConnection connection)
		{
			try
			{
				credentials = PMProManager.GetCredentials(connection);
			}
			catch (Exception ex)
			{
				credentials = new PMProCredentialInfo[0];
				Kernel.LogService.LogSilentError(ex);
				Kernel.UIService.ShowErrorMessage(ex.Message);
			}

			FilterEntries();
		}

		/// <summary>Fills the tree again from the loaded accounts (the account in the node's Tag), keeping those that match the filter.</summary>
		public void FilterEntries()
		{
			TreeView.Clear();

			var groups = credentials
				.Where(c => Matches(c.ResourcesName) || Matches(c.AccountName))
				.GroupBy(c => c.ResourcesName ?? string.Empty)
				.OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase);

			foreach (var group in groups)
			{
				var resourceNode = TreeView.AppendNode(new object[] { group.Key }, null);
				resourceNode.Tag = group.Key;
				resourceNode.ImageIndex = GroupImageIndex;
				resourceNode.SelectImageIndex = GroupImageIndex;

				foreach (var credential in group.OrderBy(c => c.AccountName ?? string.Empty, StringComparer.OrdinalIgnoreCase))
				{
					var accountNode = TreeView.AppendNode(new object[] { credential.AccountName ?? string.Empty }, resourceNode);
					accountNode.Tag = credential;
					accountNode.ImageIndex = AccountImageIndex;
					accountNode.SelectImageIndex = AccountImageIndex;
				}
			}
		}

		private bool Matches(string name)
		{
			return string.IsNullOrEmpty(Filter) || (name ?? string.Empty).IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
