using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedGoogleDriveViewController")]
	public class EmbeddedGoogleDriveViewController : BaseEmbeddedViewController
	{
		private const string RootFolderId = "root";

		private readonly string remotePasteboardType = MyUTTypes.UTTypeIdentifier + ".googledrive." + Guid.NewGuid();
		private readonly NSImage folderIcon = NSImage.ImageNamed(NSImageName.Folder);
		private GoogleDriveClient client;
		private FtpNode rootNode;

		#region Constructors

		public EmbeddedGoogleDriveViewController(IntPtr handle) : base(handle)
		{
		}

		public EmbeddedGoogleDriveViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult, nameof(EmbeddedGoogleDriveViewController))
		{
		}

		#endregion

		#region Outlets

		[Outlet]
		private FileExplorerView feLocalFileExplorer { get; set; }

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		[Outlet]
		private RDMOutlineView ovRemote { get; set; }

		[Outlet]
		private NSTreeController tcRemote { get; set; }

		[Outlet]
		private TransferView trTransfers { get; set; }

		#endregion

		#region Properties

		private FtpNode[] SelectedRemoteNodes
		{
			get
			{
				if (tcRemote.SelectedNodes != null && tcRemote.SelectedNodes.Length > 0)
				{
					return tcRemote.SelectedNodes.Select(n => n.RepresentedObject as FtpNode).Where(n => n != null).ToArray();
				}

				return new FtpNode[0];
			}
		}

		#endregion

		#region Set up

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeaderView.Title = BusinessResources.ConnectionType_GoogleDrive;

			ovRemote.RegisterForDraggedTypes(new[] { feLocalFileExplorer.DragUTI });
			ovRemote.DataSource = new RemoteDataSource(this);
			ovRemote.SetDeleteAction(sender => DeleteNodes(SelectedRemoteNodes), () => SelectedRemoteNodes.Any(n => !n.IsRoot));
			ovRemote.SetCopyAction(sender => CopyRemote(SelectedRemoteNodes), () => SelectedRemoteNodes.Any(n => n.Leaf));
			ovRemote.SetPasteAction(sender => Upload(SelectedRemoteNodes.FirstOrDefault(), FileHelper.GetPathsFromPasteboard(feLocalFileExplorer.PasteboardType)),
				() => SelectedRemoteNodes.Length == 1 && FileHelper.GetPathsFromPasteboard(feLocalFileExplorer.PasteboardType) != null);

			feLocalFileExplorer.RegisterForMoreDragTypes(new[] { remotePasteboardType });
			feLocalFileExplorer.CanPasteFromOutside += () => NSPasteboard.GeneralPasteboard.GetDataForType(remotePasteboardType) != null;
			feLocalFileExplorer.PasteFromOutside += node => Download(FileHelper.GetPathsFromPasteboard(remotePasteboardType), node);
			feLocalFileExplorer.OnValidateDrop += info => info.DraggingPasteboard.GetDataForType(remotePasteboardType) != null ? NSDragOperation.Copy : NSDragOperation.None;
			feLocalFileExplorer.OnDragDrop += (info, node) =>
			{
				var data = info.DraggingPasteboard.GetDataForType(remotePasteboardType);
				var ids = data == null ? null : (NSKeyedUnarchiver.UnarchiveObject(data) as NSArray)?.ToManagedArray<NSString>().Select(s => s.ToString()).ToArray();
				Download(ids, node);
				return ids != null;
			};
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (!base.Setup(connection, openConnectionMode))
			{
				return false;
			}

			var settings = connection.GoogleDrive;
			client = new GoogleDriveClient
			{
				Auth_ClientId = APPKeyValues.GoogleDriveAppClientId,
				Auth_ClientSecret = APPKeyValues.GoogleDriveAppClientSecret,
				Auth_RedirectUri = APIHost.GoogleDriveOauthRedirectURI,
				Auth_RefreshToken = settings.RefreshToken,
			};

			if (settings.UseProxy)
			{
				client.ProxyHost = settings.ProxyHost;
				client.ProxyPort = settings.ProxyPort;
				client.ProxyType = settings.ProxyType.ToProtocolsProxyType();
				client.ProxyUser = settings.ProxyUserName;
				client.ProxyPassword = settings.ProxyPassword.ToSecretString();
			}

			if (string.IsNullOrEmpty(settings.RefreshToken) || client.Connect() != CompletionCode.Success)
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.TheAccountNotValidatedYet, client.LastError ?? string.Empty);
				return false;
			}

			feLocalFileExplorer.SetPath(string.IsNullOrEmpty(settings.LocalPath) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : settings.LocalPath, true);

			rootNode = new FtpNode(string.IsNullOrEmpty(settings.UserName) ? connection.Name : settings.UserName, RootFolderId, folderIcon, OnRefresh);
			tcRemote.Content = new NSMutableArray();
			tcRemote.AddObject(rootNode);
			rootNode.RefreshChildren();
			return true;
		}

		#endregion

		#region Remote tree

		/// <summary>Lists the folder (the node's path is the folder's ID) and puts its items as the node's children.</summary>
		private void OnRefresh(object sender, EventArgs e)
		{
			var node = sender as FtpNode;
			if (node == null || node.Leaf)
			{
				return;
			}

			Task.Run(() =>
			{
				var items = client.ListFolder(node.Path);
				if (items == null)
				{
					Kernel.LogService.LogSilentError(client.LastError ?? "Google Drive listing failed");
					return;
				}

				var children = items
					.OrderByDescending(i => i.IsFolder)
					.ThenBy(i => i.Name, StringComparer.OrdinalIgnoreCase)
					.Select(i => i.IsFolder
						? new FtpNode(i.Name, i.Id, folderIcon, node, OnRefresh, OnRename)
						: new FtpNode(i.Name, i.Id, NSWorkspace.SharedWorkspace.IconForFileType(Path.GetExtension(i.Name)), node, i.Size, FormatManager.FormatDate(i.ModifiedTime, false), OnRefresh, OnRename))
					.ToArray();

				Kernel.UIService.Invoke(() => node.RefreshChildren(children));
			});
		}

		private void OnRename(object sender, FtpNode.RenameEventArgs e)
		{
			var node = sender as FtpNode;
			if (node == null || node.IsRoot || string.IsNullOrEmpty(e.NewName))
			{
				return;
			}

			Task.Run(() =>
			{
				if (!client.Rename(node.Path, e.NewName))
				{
					Kernel.LogService.LogSilentError(client.LastError ?? "Google Drive rename failed");
				}

				Kernel.UIService.Invoke(() => node.Parent?.RefreshChildren());
			});
		}

		private void DeleteNodes(FtpNode[] nodes)
		{
			nodes = nodes.Where(n => !n.IsRoot).ToArray();
			if (nodes.Length == 0 || UIHelper.ShowYesNoQuestion(MsgResources.AreYouSureYouWantToDeleteTheSelectedItems, false) != System.Windows.Forms.DialogResult.Yes)
			{
				return;
			}

			Task.Run(() =>
			{
				foreach (var node in nodes)
				{
					if (!client.Delete(node.Path))
					{
						Kernel.LogService.LogSilentError(client.LastError ?? "Google Drive delete failed");
					}
				}

				Kernel.UIService.Invoke(() =>
				{
					foreach (var parent in nodes.Select(n => n.Parent).Distinct())
					{
						parent?.RefreshChildren();
					}
				});
			});
		}

		[Action("mnuNewFolderClick:")]
		private void OnNewFolder(NSObject sender)
		{
			var node = SelectedRemoteNodes.FirstOrDefault() ?? rootNode;
			if (node.Leaf)
			{
				node = node.Parent ?? rootNode;
			}

			var name = Kernel.UIService.ShowTextFieldDialog(UIResources.mnuNewFolder, null, null);
			if (string.IsNullOrEmpty(name))
			{
				return;
			}

			Task.Run(() =>
			{
				if (client.CreateFolder(name, node.Path) == null)
				{
					Kernel.LogService.LogSilentError(client.LastError ?? "Google Drive folder creation failed");
				}

				Kernel.UIService.Invoke(() => node.RefreshChildren());
			});
		}

		[Action("mnuRefreshClick:")]
		private void OnRefreshClick(NSObject sender)
		{
			foreach (var node in SelectedRemoteNodes.Where(n => !n.Leaf).DefaultIfEmpty(rootNode))
			{
				node.RefreshChildren();
			}
		}

		/// <summary>Puts the IDs of the files on the pasteboard, for a paste on a local folder.</summary>
		private void CopyRemote(FtpNode[] nodes)
		{
			var ids = nodes.Where(n => n.Leaf).Select(n => n.Path).ToArray();
			if (ids.Length > 0)
			{
				FileHelper.CopyPaths(ids, remotePasteboardType);
			}
		}

		private FtpNode FindNode(string id, FtpNode node)
		{
			if (node == null)
			{
				return null;
			}

			if (node.Path == id)
			{
				return node;
			}

			return node.Children.ToManagedArray<FtpNode>().Select(child => FindNode(id, child)).FirstOrDefault(found => found != null);
		}

		#endregion

		#region Transfers

		private void Upload(FtpNode folder, string[] localPaths)
		{
			if (folder == null || localPaths == null)
			{
				return;
			}

			if (folder.Leaf)
			{
				folder = folder.Parent ?? rootNode;
			}

			foreach (var path in localPaths.Where(File.Exists))
			{
				var transfer = trTransfers.AddTransfer((nint)Guid.NewGuid().GetHashCode(), path, folder.Name, false, UIResources.lblUploading);
				var target = folder;
				Task.Run(() =>
				{
					var item = client.UploadFile(path, target.Path);
					Kernel.UIService.Invoke(() =>
					{
						transfer.Complete(item != null ? TransferView.Transfer.CompletionStatus.Success : TransferView.Transfer.CompletionStatus.Error);
						target.RefreshChildren();
					});
				});
			}
		}

		private void Download(string[] fileIds, PathNode localFolder)
		{
			if (fileIds == null || localFolder == null)
			{
				return;
			}

			if (localFolder.Leaf)
			{
				localFolder = localFolder.Parent;
			}

			foreach (var id in fileIds)
			{
				var node = FindNode(id, rootNode);
				if (node == null || !node.Leaf || localFolder == null)
				{
					continue;
				}

				var localPath = Path.Combine(localFolder.Path, string.Join("_", node.Name.Split(Path.GetInvalidFileNameChars())));
				if (File.Exists(localPath) && !Kernel.UIService.ShowConfirmationMessage(MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt, View.Window.ToIWindow(), false))
				{
					continue;
				}

				var transfer = trTransfers.AddTransfer((nint)Guid.NewGuid().GetHashCode(), node.Name, localPath, true, UIResources.lblDownloading);
				var target = localFolder;
				Task.Run(() =>
				{
					var result = client.DownloadFile(id, localPath);
					Kernel.UIService.Invoke(() =>
					{
						transfer.Complete(result.ToCompletionStatus());
						target.RefreshChildren();
					});
				});
			}
		}

		#endregion

		#region Nested types

		private class RemoteDataSource : NSOutlineViewDataSource
		{
			private readonly EmbeddedGoogleDriveViewController controller;

			public RemoteDataSource(EmbeddedGoogleDriveViewController controller)
			{
				this.controller = controller;
			}

			public override NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				var node = (item as NSTreeNode)?.RepresentedObject as FtpNode;
				if (node == null || node.Leaf)
				{
					return NSDragOperation.None;
				}

				return info.DraggingPasteboard.GetDataForType(controller.feLocalFileExplorer.DragUTI) != null ? NSDragOperation.Copy : NSDragOperation.None;
			}

			public override bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				var node = (item as NSTreeNode)?.RepresentedObject as FtpNode;
				var data = info.DraggingPasteboard.GetDataForType(controller.feLocalFileExplorer.DragUTI);
				if (node == null || node.Leaf || data == null)
				{
					return false;
				}

				var paths = (NSKeyedUnarchiver.UnarchiveObject(data) as NSArray)?.ToManagedArray<NSString>().Select(s => s.ToString()).ToArray();
				controller.Upload(node, paths);
				return paths != null;
			}

			public override bool OutlineViewwriteItemstoPasteboard(NSOutlineView outlineView, NSArray items, NSPasteboard pboard)
			{
				var nodes = items.ToManagedArray<NSTreeNode>()?.Select(n => n.RepresentedObject as FtpNode).Where(n => n != null && n.Leaf).ToArray();
				if (nodes == null || nodes.Length == 0)
				{
					return false;
				}

				var ids = NSArray.FromObjects(nodes.Select(n => (object)n.Path).ToArray());
				pboard.DeclareTypes(new[] { controller.remotePasteboardType }, null);
				return pboard.SetDataForType(NSKeyedArchiver.ArchivedDataWithRootObject(ids), controller.remotePasteboardType);
			}
		}

		#endregion
	}
}
