/*
 * Signs in to a password service with the credentials given to the constructor, then shows that
 * user's clients and their nested folders in an outline view and lists the selected node's
 * passwords in a filterable table. AwakeFromNib sets up bindings and a tree-selection observer,
 * loads the clients through RefreshClients, and only then sets isReady, so later selection changes
 * reload the passwords. Both refresh methods run the same chain: request the user (kept in
 * RequestUserResult), get a token, then fetch clients and folders or passwords, stopping at the
 * first failed step. The OK button or a double-click copies the selected row's password into
 * PassPortalPassword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPassPortalPasswordViewController")]
	public partial class SelectPassPortalPasswordViewController : BaseViewController
	{
		private readonly string passphrase;
		private readonly string password;
		private readonly string url;
		private readonly string username;
		private string filter;
		/// <summary>
		/// Stays false until AwakeFromNib has loaded the clients, so selection notifications raised
		/// while the tree is first filled do not start password loads.
		/// </summary>
		private bool isReady;
		/// <summary>
		/// Holds the last password list fetched by RefreshPasswords; filter changes re-filter this
		/// result instead of fetching again, unless it is still null.
		/// </summary>
		private PassPortalPasswordsResult passPortalFoldersResult;
		private PassPortalPassword passPortalPassword;
		private PassPortalRequestUserResult requestUserResult;

		private readonly ObservingHandler observingHandler = new ObservingHandler();

		public SelectPassPortalPasswordViewController (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPassPortalPasswordViewController (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// Keeps the credentials so that RequestUser can be called again whenever no cached
		/// RequestUserResult exists.
		/// </summary>
		public SelectPassPortalPasswordViewController (string url, string username, string password, string passphrase) : base ("SelectPassPortalPasswordView", NSBundle.MainBundle)
		{
			this.url = url;
			this.username = username;
			this.password = password;
			this.passphrase = passphrase;
		}

		public PassPortalPassword PassPortalPassword
		{
			get { return passPortalPassword; }
			set { passPortalPassword = value; }
		}

		/// <summary>
		/// A caller may set this before the view loads; AwakeFromNib then passes true to
		/// RefreshClients, which reuses it rather than requesting the user again.
		/// </summary>
		public PassPortalRequestUserResult RequestUserResult
		{
			get { return requestUserResult; }
			set { requestUserResult = value; }
		}

		public new SelectPassPortalPasswordView View => (SelectPassPortalPasswordView) base.View;

		/// <summary>
		/// Exported so the search field can bind to it; the Will/DidChangeValue pair notifies
		/// bindings, and RefreshPasswords(true) re-filters without the wait window.
		/// </summary>
		[Export("filter")]
		private string Filter
		{
			get { return filter; }
			set
			{
				WillChangeValue("filter");
				filter = value;
				DidChangeValue("filter");

				RefreshPasswords(true);
			}
		}

		/// <summary>
		/// Root and folder nodes both carry their owning client, so selecting a folder still yields
		/// the client its passwords belong to.
		/// </summary>
		private PassPortalClient SelectedPassPortalClient
		{
			get
			{
				if (tcClients.SelectedObjects == null || tcClients.SelectedObjects.Length < 1)
				{
					return null;
				}
				return (tcClients.SelectedObjects[0] as PassPortalClientNode)?.PassPortalClient;
			}
		}

		/// <summary>
		/// Null when nothing is selected or when a root client node is selected.
		/// </summary>
		private PassPortalFolder SelectedPassPortalFolder
		{
			get
			{
				if (tcClients.SelectedObjects == null || tcClients.SelectedObjects.Length < 1)
				{
					return null;
				}
				return (tcClients.SelectedObjects[0] as PassPortalFolderNode)?.PassPortalFolder;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			hvHeaderView.NSImage = ImageResources.CredentialPassPortalLarge;
			hvHeaderView.Title = UIResources.FrmSelectPassPortalPassword_WizardTitle;
			tvPasswords.DoubleClick += PasswordsTableViewDoubleClick;

			if (DialogHost != null)
			{
				// The OK button's enabled state follows the password array controller's canRemove
				// key, passed through HasSelectionTransformer.
				DialogHost.OKButton.Bind(new NSString("enabled"), acPasswords, "canRemove", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));
			}

			// Each change to the tree selection calls HandleTreeControllerSelectionChanged.
			observingHandler.StartObserving(tcClients, "selectionIndexPaths", NSKeyValueObservingOptions.New, HandleTreeControllerSelectionChanged);

			acPasswords.SortDescriptors = new[]
			{
				new NSSortDescriptor("Description", true)
			};

			RefreshClients(RequestUserResult != null);

			isReady = true;
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			return RetrieveSelectedPassPortalPassword();
		}

		protected override void Dispose(bool disposing)
		{
			observingHandler.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the folder tree below a node by recursion: for a root node it picks the client's
		/// folders with ParentId below zero, and for a folder node the client's folders whose
		/// ParentId equals that folder's Id. Example: for client 5 with folders A (Id 1, ParentId
		/// -1) and B (Id 2, ParentId 1), the tree becomes root, then A, then B.
		/// </summary>
		private void AddSubClients(PassPortalClientNode passPortalClientNode, PassPortalClient passPortalClient, PassPortalFolder[] folders)
		{
			if (passPortalClientNode == null)
			{
				return;
			}

			var rootFolders = new PassPortalFolder[0];
			if (passPortalClientNode is PassPortalRootClientNode)
			{
				rootFolders = folders.Where(p => p.ParentId < 0 && p.ClientId == passPortalClient.Id).ToArray();
			}

			if (passPortalClientNode is PassPortalFolderNode passPortalFolderNode)
			{
				var parentFolder = passPortalFolderNode.PassPortalFolder;
				rootFolders = folders.Where(p => p.ParentId == parentFolder.Id && p.ClientId == passPortalClient.Id).ToArray();
			}

			foreach (var passPortalFolder in rootFolders)
			{
				var currentPassPortalClientNode = new PassPortalFolderNode(passPortalFolder, passPortalClient);
				passPortalClientNode.AddClient(currentPassPortalClientNode);
				AddSubClients(currentPassPortalClientNode, passPortalClient, folders);
			}
		}

		/// <summary>
		/// Returns false and leaves PassPortalPassword unchanged when no row is selected, which
		/// keeps OnBeforeOKClick from closing the dialog.
		/// </summary>
		private bool RetrieveSelectedPassPortalPassword()
		{
			if (acPasswords.SelectedObjects == null || acPasswords.SelectedObjects.Length < 1)
			{
				return false;
			}

			var passPortalPasswordNode = acPasswords.SelectedObjects[0] as PassPortalPasswordNode;

			if (passPortalPasswordNode == null)
			{
				return false;
			}

			PassPortalPassword = passPortalPasswordNode.PassPortalPassword;
			return true;
		}

		/// <summary>
		/// Reloads the whole client tree; when useCachedRequestUser is false the user is always
		/// requested again.
		/// </summary>
		private void RefreshClients(bool useCachedRequestUser = false)
		{
			Kernel.UIService.ShowWaitProgress(MsgResources.PleaseWaitWhileTheClientsAndPasswordsAreLoading);

			try
			{
				// The tree is emptied first, so any failed step below leaves it empty.
				tcClients.Content = new NSMutableArray();

				if (RequestUserResult == null || !useCachedRequestUser)
				{
					RequestUserResult = PassPortalHelper.RequestUser(url, username, password, passphrase);
				}

				// A null result is only logged, with no message shown to the user.
				if (RequestUserResult == null)
				{
					Kernel.LogService.LogDebug("RefreshClients Request nulll");
					return;
				}

				if (!RequestUserResult.Response)
				{
					Kernel.UIService.ShowErrorMessage(RequestUserResult.Message);
					return;
				}

				var authenticationResult = PassPortalHelper.GetAuthenticationToken(url, RequestUserResult.Key, RequestUserResult.Secret);
				if (!authenticationResult.Response)
				{
					Kernel.UIService.ShowErrorMessage(authenticationResult.Message);
					return;
				}

				var passPortalClientsResult = PassPortalHelper.GetClients(url, authenticationResult.Token, authenticationResult.UserId);
				if (!passPortalClientsResult.Response)
				{
					Kernel.UIService.ShowErrorMessage(passPortalClientsResult.Message);
					return;
				}

				var passPortalClients = passPortalClientsResult.Clients;

				if (passPortalClients == null)
				{
					Kernel.UIService.ShowErrorMessage(MsgResources.UnableToFetchTheClients);
					return;
				}

				if (!passPortalClients.Any())
				{
					Kernel.UIService.ShowErrorMessage(MsgResources.NoAssignedClientsCouldBeFound);
					return;
				}

				var passPortalFoldersResult = PassPortalHelper.GetFolders(url, authenticationResult.Token);
				if (!passPortalFoldersResult.Response)
				{
					Kernel.UIService.ShowErrorMessage(passPortalFoldersResult.Message);
					return;
				}

				foreach (var passPortalClient in passPortalClients)
				{
					var passPortalClientNode = new PassPortalRootClientNode(passPortalClient);
					tcClients.AddObject(passPortalClientNode);
					AddSubClients(passPortalClientNode, passPortalClient, passPortalFoldersResult.Folders);
				}

				// A null item with true expands every node recursively, starting from the top
				// level.
				ovClients.ExpandItem(null, true);
			}
			catch (Exception ex)
			{
				// Exceptions are logged without a message; the finally block hides the wait window
				// on every path, early returns included.
				Kernel.LogService.LogSilentError(ex);
			}
			finally
			{
				Kernel.UIService.HideWaitProgress();
			}
		}

		/// <summary>
		/// With useLoadingWindow true, as when the filter changes, no wait window is shown and the
		/// cached result is re-filtered if one exists; with false it shows the window and always
		/// fetches the list for the current tree selection.
		/// </summary>
		private void RefreshPasswords(bool useLoadingWindow = false)
		{
			if (!useLoadingWindow)
				Kernel.UIService.ShowWaitProgress(MsgResources.PleaseWaitWhileTheClientsAndPasswordsAreLoading);

			try
			{
				acPasswords.Clear();

				// Unlike RefreshClients, this reuses any cached RequestUserResult and gets a fresh
				// token on each fetch.
				if (!useLoadingWindow || passPortalFoldersResult == null)
				{
					if (RequestUserResult == null)
					{
						RequestUserResult = PassPortalHelper.RequestUser(url, username, password, passphrase);
					}

					if (RequestUserResult == null)
					{
						Kernel.LogService.LogDebug("RefreshPasswords Request null");
						return;
					}

					if (!RequestUserResult.Response)
					{
						Kernel.UIService.ShowErrorMessage(RequestUserResult.Message);
						return;
					}

					var authenticationResult = PassPortalHelper.GetAuthenticationToken(url, RequestUserResult.Key, RequestUserResult.Secret);
					if (!authenticationResult.Response)
					{
						Kernel.UIService.ShowErrorMessage(authenticationResult.Message);
						return;
					}

					var passPortalClient = SelectedPassPortalClient;
					// With no client selected the list stays empty.
					if (passPortalClient == null)
						return;
					// Folder id 0 is sent when a root client node is selected.
					var folderId = SelectedPassPortalFolder?.Id ?? 0;
					passPortalFoldersResult = PassPortalHelper.GetClientsPasswords(url, authenticationResult.Token, passPortalClient.Id, passPortalClient.Name, folderId);
				}

				// A failed password request leaves the list empty without showing a message.
				if (!passPortalFoldersResult.Response)
				{
					return;
				}

				var passwords = passPortalFoldersResult.Passwords;
				if (passwords == null)
				{
					return;
				}

				var passwordNodes = new List<PassPortalPasswordNode>();

				// Case-insensitive substring match on description or username; a null or empty
				// filter keeps every password. Example: filter "Adm" becomes "adm" and keeps a
				// description of "Domain Admin".
				var filter = StringUtils.NullToEmpty(Filter).ToLower();
				foreach (var passPortalPassword in passwords)
				{
					if (!passPortalPassword.Description.ToLower().Contains(filter) && !passPortalPassword.Username.ToLower().Contains(filter))
						continue;
					passwordNodes.Add(new PassPortalPasswordNode(passPortalPassword));
				}

				acPasswords.AddRange(passwordNodes);
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogSilentError(ex);
			}
			finally
			{
				if (!useLoadingWindow)
					Kernel.UIService.HideWaitProgress();
			}
		}

		/// <summary>
		/// Selection changes before isReady is set are ignored; afterwards each one fetches again,
		/// showing the wait window.
		/// </summary>
		private void HandleTreeControllerSelectionChanged(string keyPath, NSObject ofObject, NSDictionary change)
		{
			if (isReady)
				RefreshPasswords();
		}

		/// <summary>
		/// A double-click on a row does the same as OK and closes the dialog when a row is
		/// selected.
		/// </summary>
		private void PasswordsTableViewDoubleClick(object sender, EventArgs e)
		{
			if (RetrieveSelectedPassPortalPassword())
			{
				if (DialogHost != null)
					DialogHost.Close(System.Windows.Forms.DialogResult.OK);
			}
		}

		/// <summary>
		/// Rebuilds the tree while reusing the cached user request; the token, clients and folders
		/// are fetched again.
		/// </summary>
		partial void MnuRefreshClick(NSObject sender)
		{
			RefreshClients(true);
		}

		/// <summary>
		/// Top-level tree node, shown under its client's name.
		/// </summary>
		private class PassPortalRootClientNode : PassPortalClientNode
		{
			public PassPortalRootClientNode(PassPortalClient passPortalClient) : base(passPortalClient)
			{
			}

			public override string Name => PassPortalClient.Name;
		}

		/// <summary>
		/// Tree node for one folder; it keeps the owning client so password lookups can pass both
		/// ids.
		/// </summary>
		private class PassPortalFolderNode : PassPortalClientNode
		{
			private readonly PassPortalFolder passPortalFolder;

			public PassPortalFolderNode(PassPortalFolder passPortalFolder, PassPortalClient passPortalClient) : base(passPortalClient)
			{
				this.passPortalFolder = passPortalFolder;
			}

			public PassPortalFolder PassPortalFolder => passPortalFolder;

			public override string Name => passPortalFolder.Name;
		}

		/// <summary>
		/// Base of the tree nodes; its exported name, children, count, image and leaf keys are read
		/// by the tree controller and outline view bindings.
		/// </summary>
		private abstract class PassPortalClientNode : NSObject
		{
			private readonly PassPortalClient passPortalClient;

			[Export("name")]
			public abstract string Name { get; }

			private readonly List<PassPortalClientNode> clients = new List<PassPortalClientNode>();

			protected PassPortalClientNode(PassPortalClient passPortalClient)
			{
				this.passPortalClient = passPortalClient;
			}

			#region bindings

			/// <summary>
			/// One image shared by every node.
			/// </summary>
			private static readonly NSImage image = ImageResources.GroupFolderSmall;

			[Export("children")]
			public PassPortalClientNode[] Children
			{
				// Returns a new array on each read, so callers cannot change the child list.
				get { return clients.ToArray(); }
			}

			public PassPortalClient PassPortalClient => passPortalClient;

			[Export("count")]
			public int Count
			{
				get { return clients.Count; }
			}

			[Export("image")]
			public NSImage Image
			{
				get { return image; }
			}

			[Export("leaf")]
			public bool isLeaf
			{
				// A node with no child folders is reported as a leaf.
				get { return clients.Count == 0; }
			}

			public void AddClient(PassPortalClientNode passPortalClient)
			{
				clients.Add(passPortalClient);
			}

			#endregion
		}

		/// <summary>
		/// Wraps one password so the table columns can bind to its description, credential name and
		/// username.
		/// </summary>
		private class PassPortalPasswordNode : NSObject
		{
			private readonly PassPortalPassword passPortalPassword;

			public PassPortalPasswordNode(PassPortalPassword passPortalPassword)
			{
				this.passPortalPassword = passPortalPassword;
			}

			[Export ("itemDescription")]
			public string ItemDescription => passPortalPassword.Description;

			public PassPortalPassword PassPortalPassword => passPortalPassword;

			[Export ("type")]
			public string Type => passPortalPassword.CredentialName;

			[Export ("username")]
			public string Username => passPortalPassword.Username;
		}
	}
}
