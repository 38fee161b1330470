/*
 * Runs a OneDrive session tab: a remote outline tree of OneDriveNode objects sits beside a local
 * file explorer and a transfer list. The OneDriveApi client is built lazily on first use, either
 * from a stored refresh token or, when no token can be used, through a sign-in sheet; most remote
 * operations return early while it is null. Copy, paste, move, rename, new-folder and delete call
 * the async API synchronously with Task.Run(...).Result and then refresh the affected nodes.
 * Uploads and downloads instead become OneDriveAction entries on a blocking queue, which one
 * background worker drains, reporting each outcome to the transfer view on the UI thread. Items
 * travel between the panes through the general or dragging pasteboard as keyed-archived arrays of
 * dictionaries built by OneDriveItemInformation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using KoenZomers.OneDrive.Api;
using KoenZomers.OneDrive.Api.Entities;
using KoenZomers.OneDrive.Api.Exceptions;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name, so a nib or storyboard can
	/// instantiate it and connect the outlets and actions below.
	/// </summary>
	[Register ("EmbeddedOneDriveViewController")]
	public class EmbeddedOneDriveViewController : BaseEmbeddedViewController
	{
		#region Controller enums

		/// <summary>
		/// ExecuteOneDriveAction moves an action from Queued (set in its constructors) to
		/// Transferring when the worker picks it up, and then to Transferred or Failed.
		/// </summary>
		public enum OneDriveActionStatus
		{
			Queued = 0,
			Transferring = 1,
			Transferred = 2,
			Failed = 3
		}

		/// <summary>
		/// Selects the branch in ExecuteOneDriveAction: Upload sends a local file into the remote
		/// Parent node, and Download saves a remote path into the LocalParent folder.
		/// </summary>
		public enum OneDriveActionType
		{
			Upload = 0,
			Download = 1
		}

		#endregion

		#region Controller DND variables

		/// <summary>
		/// These GUIDs are static, so every controller in the process shares them, while
		/// dndInstanceId differs per controller. The pasteboard type strings built from both are
		/// therefore unique to one tab, and drags or copies made in one OneDrive tab are not
		/// recognised by the handlers of another.
		/// </summary>
		private static readonly string dndMoveDrive = Guid.NewGuid().ToString();
		private static readonly string dndDrive = Guid.NewGuid().ToString();
		private readonly string dndInstanceId = Guid.NewGuid().ToString();

		#endregion

		#region Controller variables

		/// <summary>
		/// Backing fields for the KVO-exported properties below. CCMenuDelegate.MenuWillOpen
		/// recomputes all of them each time the remote context menu opens.
		/// </summary>
		private bool canMoveRemote;
		private bool canPasteRemote;
		private bool hasRemoteSelection;
		private readonly NSImage imgFolderIcon = NSImage.ImageNamed(NSImageName.Folder);
		private bool remoteClickedRowIsDirectory;
		private bool selectionContainsRoot;
		/// <summary>
		/// Created only by the constructor that takes an EmbeddedConnectionResult. Under the other
		/// two constructors it stays null, which is why Terminate uses ?. on it.
		/// </summary>
		private readonly Business.BlockingQueue<OneDriveAction> uploadDownloadQueue;
		/// <summary>
		/// Set to true once by StartUploadDownloadWorker and never reset, so each controller starts
		/// at most one queue worker.
		/// </summary>
		private bool uploadDownloadWorkerStarted;

		#endregion

		#region Variables

		private OneDriveApi _oneDriveApi;
		private OneDriveNode _rootNode;
		private FileExplorerView _feLocalFileExplorer;
		private HeaderView _hvHeaderView;
		private RDMOutlineView _ovRemote;
		private NSMenu _ovRemoteMenu;
		private NSView _pnlLogs;
		private NSSplitView _svBottom;
		private NSSplitView _svMain;
		private NSTreeController _tcRemote;
		private TransferView _trTransfers;

		#endregion

		#region Properties

		[Export ("canMoveRemote")]
		public bool CanMoveRemote
		{
			get { return canMoveRemote; }
			set
			{
				// Wrapping the assignment in WillChangeValue/DidChangeValue with the exported key
				// notifies key-value observers, such as Cocoa bindings, of the change. The same
				// pattern repeats in each exported property below.
				WillChangeValue ("canMoveRemote");
				this.canMoveRemote = value;
				DidChangeValue ("canMoveRemote");
			}
		}

		[Export ("canPasteRemote")]
		public bool CanPasteRemote
		{
			get { return canPasteRemote; }
			set
			{
				WillChangeValue ("canPasteRemote");
				this.canPasteRemote = value;
				DidChangeValue ("canPasteRemote");
			}
		}

		[Export ("hasRemoteSelection")]
		public bool HasRemoteSelection
		{
			get { return hasRemoteSelection; }
			set
			{
				WillChangeValue ("hasRemoteSelection");
				this.hasRemoteSelection = value;
				DidChangeValue ("hasRemoteSelection");
			}
		}

		[Export ("remoteClickedRowIsDirectory")]
		public bool RemoteClickedRowIsDirectory
		{
			get { return remoteClickedRowIsDirectory; }
			set
			{
				WillChangeValue ("remoteClickedRowIsDirectory");
				this.remoteClickedRowIsDirectory = value;
				DidChangeValue ("remoteClickedRowIsDirectory");
			}
		}

		[Export ("selectionContainsRoot")]
		public bool SelectionContainsRoot
		{
			get { return selectionContainsRoot; }
			set
			{
				WillChangeValue ("selectionContainsRoot");
				this.selectionContainsRoot = value;
				DidChangeValue ("selectionContainsRoot");
			}
		}

		public new EmbeddedOneDriveView View => (EmbeddedOneDriveView) base.View;

		/// <summary>
		/// The first read calls GetOneDriveApi. If that throws or returns null, the field stays
		/// null and the next read tries again, which can bring up the sign-in sheet again. Callers
		/// copy the value to a local once and return early on null.
		/// </summary>
		private OneDriveApi oneDriveApi
		{
			get
			{
				if (_oneDriveApi == null)
				{
					try
					{
						this._oneDriveApi = GetOneDriveApi ();
					}
					catch (Exception)
					{
						return null;
					}
				}

				return this._oneDriveApi;
			}
		}

		/// <summary>
		/// Pasteboard type for drags that start in the remote outline view (written by
		/// CCOutlineViewDataSource.OutlineViewwriteItemstoPasteboard). The outline view accepts it
		/// as a move, and the local explorer accepts it as a download.
		/// </summary>
		private string dndInternalDriveType => $"dnd{dndMoveDrive}{dndInstanceId}";

		/// <summary>
		/// ClickedRow is -1 when the user did not click on a row, for example when opening a menu
		/// over empty space. This is true only for a real row index.
		/// </summary>
		private bool remoteClickedRowSelected => ovRemote.ClickedRow > -1 && ovRemote.ClickedRow < ovRemote.RowCount;

		/// <summary>
		/// Pasteboard type for items that CopyRemoteItems puts on the general pasteboard (the
		/// remote clipboard). Paste, move and paste-into-local read it.
		/// </summary>
		private string dndExternalDriveType => $"dnd{dndDrive}{dndInstanceId}";

		/// <summary>
		/// Maps the clicked outline row to its OneDriveNode through the tree controller's
		/// NSTreeNode wrapper. It yields null when no row was clicked or the row does not represent
		/// a OneDriveNode.
		/// </summary>
		private OneDriveNode clickedNode
		{
			get
			{
				var row = this.ovRemote.ClickedRow;
				if (row <= -1 || row >= this.ovRemote.RowCount) return null;
				var nsTreeNode = this.ovRemote.ItemAtRow(row) as NSTreeNode;
				return nsTreeNode?.RepresentedObject as OneDriveNode;
			}
		}

		/// <summary>
		/// When the selection has more than one node, or no row was clicked, the tree controller's
		/// selection is used. Otherwise only the clicked row is used. Example: A and B are selected
		/// and C is right-clicked, so the count is 2 and A and B are returned. If only A is
		/// selected and C is right-clicked, C is returned. With nothing to report, the result is an
		/// empty array rather than null.
		/// </summary>
		private OneDriveNode[] selectedNodes
		{
			get
			{
				var nodes = new OneDriveNode[0];
				if (this.tcRemote.SelectedNodes != null && (this.tcRemote.SelectedNodes.Length > 1 || !this.remoteClickedRowSelected))
				{
					nodes = this.tcRemote.SelectedNodes.Select(x => x.RepresentedObject as OneDriveNode).ToArray();
				}
				else if (this.remoteClickedRowSelected)
				{
					var node = this.clickedNode;
					if (node != null) nodes = new[] { node };
				}

				return nodes;
			}
		}

		#endregion

		#region Outlets

		/// <summary>
		/// Outlets are connected when the nib loads. Each one has an explicit backing field so that
		/// CleanUI can dispose it and set it to null.
		/// </summary>
		[Outlet]
		private FileExplorerView feLocalFileExplorer
		{
			get { return _feLocalFileExplorer; }
			set { _feLocalFileExplorer = value; }
		}

		[Outlet]
		private HeaderView hvHeaderView
		{
			get { return _hvHeaderView; }
			set { _hvHeaderView = value; }
		}

		[Outlet]
		private RDMOutlineView ovRemote
		{
			get { return _ovRemote; }
			set { _ovRemote = value; }
		}

		[Outlet]
		private NSMenu ovRemoteMenu
		{
			get { return _ovRemoteMenu; }
			set { _ovRemoteMenu = value; }
		}

		[Outlet]
		private NSView pnlLogs
		{
			get { return _pnlLogs; }
			set { _pnlLogs = value; }
		}

		[Outlet]
		private NSSplitView svBottom
		{
			get { return _svBottom; }
			set { _svBottom = value; }
		}

		[Outlet]
		private NSSplitView svMain
		{
			get { return _svMain; }
			set { _svMain = value; }
		}

		[Outlet]
		private NSTreeController tcRemote
		{
			get { return _tcRemote; }
			set { _tcRemote = value; }
		}

		[Outlet]
		private TransferView trTransfers
		{
			get { return _trTransfers; }
			set { _trTransfers = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Used when the native side creates the controller from an existing handle. It does not
		/// create uploadDownloadQueue.
		/// </summary>
		public EmbeddedOneDriveViewController (nint handle) : base (handle)
		{
		}

		/// <summary>
		/// Loads the nib of the same name. It also leaves uploadDownloadQueue null.
		/// </summary>
		public EmbeddedOneDriveViewController() : base(nameof(EmbeddedOneDriveViewController))
		{
		}

		public EmbeddedOneDriveViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, nameof(EmbeddedOneDriveViewController))
		{
			// This is the only place the transfer queue is created, so uploads and downloads need
			// a controller built through this constructor.
			uploadDownloadQueue = new Business.BlockingQueue<OneDriveAction>();
		}

		#endregion

		#region Methods

		#region AwakeFromNib

		/// <summary>
		/// Connects the outline view's delegate, data source, menu delegate and key-action
		/// handlers, along with the local explorer's paste and drop events. The outline view
		/// accepts the local explorer's drag type (upload) and its own internal type (move), and
		/// the explorer accepts the internal type (download). The logs panel is taken out of the
		/// view, and Reload then runs blocking network calls and may show the authentication sheet.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			this.hvHeaderView.Title = BusinessResources.ConnectionType_SkyDrive;
			this.hvHeaderView.Image = ImageResources.SessionOneDriveLarge;

			this.ovRemote.Delegate = new CCOutlineViewDelegate();
			this.ovRemote.RegisterForDraggedTypes(new []{ feLocalFileExplorer.DragUTI, dndInternalDriveType });
			this.ovRemote.DataSource = new CCOutlineViewDataSource(this);
			this.ovRemoteMenu.Delegate = new CCMenuDelegate (this);
			this.ovRemote.SetDeleteAction(DeleteClick, IsDeleteRemoteEnabled);
			this.ovRemote.SetCopyAction(CopyClick, IsCopyRemoteEnabled);
			this.ovRemote.SetPasteAction(PasteClick, IsPasteRemoteEnabled);
			this.ovRemote.SetMoveAction(MoveClick, IsMoveRemoteEnabled);

			this.feLocalFileExplorer.RegisterForMoreDragTypes (new []{ dndInternalDriveType });
			this.feLocalFileExplorer.CanPasteFromOutside += FileExplorerView_CanPasteFromOutside;
			this.feLocalFileExplorer.PasteFromOutside += FileExplorerView_PasteFromOutside;
			this.feLocalFileExplorer.OnDragDrop += FileExplorerView_OnDragDrop;
			this.feLocalFileExplorer.OnValidateDrop += FileExplorerView_OnValidateDrop;

			this.svMain.Delegate = new CCSplitViewDelegate(this);

			// The panel leaves the view hierarchy, but the outlet still holds it, so CleanUI can
			// dispose it later.
			this.pnlLogs.RemoveFromSuperview ();
			this.Reload();
		}

		#endregion

		public override bool Setup(RemoteDesktopManager.Business.Connection connection, OpenConnectionMode openConnectionMode)
		{
			// Starts the local pane at the connection's LocalPath, or at the user's Desktop when
			// that path is null or empty. It reads the Connection property before base.Setup runs.
			this.feLocalFileExplorer.SetPath(!String.IsNullOrEmpty(Connection.SkyDrive.LocalPath) ? Connection.SkyDrive.LocalPath : Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true);

			return base.Setup(connection, openConnectionMode);
		}

		/// <summary>The tab is gone: the transfer worker waiting on the queue ends.</summary>
		public override void Terminate()
		{
			// ?. covers controllers built by the constructors that never create the queue.
			uploadDownloadQueue?.Stop();
			base.Terminate();
		}

		/// <summary>
		/// Static so that it matches WaitCallback. arg is the object[] { controller, queue } packed
		/// by StartUploadDownloadWorker. It runs one action at a time in FIFO order until the queue
		/// reports IsStopped, and any exception ends the loop without being reported.
		/// </summary>
		private static void ProcessUploadDownloadQueue(object arg)
		{
			try
			{
				// Lowest priority keeps the transfer thread from competing with UI work.
				Thread.CurrentThread.Priority = ThreadPriority.Lowest;

				var args = (object[])arg;
				var instance = (EmbeddedOneDriveViewController)args[0];
				var queue = args[1] as Business.BlockingQueue<OneDriveAction>;
				if (queue == null) return;

				while (!queue.IsStopped)
				{
					var action = queue.Dequeue();
					instance.ExecuteOneDriveAction(action);
				}
			}
			catch (Exception)
			{
				// ignored
			}
		}

		/// <summary>
		/// Rebuilds the child list of oneDriveNode from an API listing. Each path is the parent
		/// reference path plus the item name with "/drive/root:" removed. For example,
		/// "/drive/root:/Docs" plus "a.txt" gives "/Docs/a.txt". Folders get the generic folder
		/// icon and no size or date. Files get the workspace icon for their extension, their byte
		/// size and their modification time as a string.
		/// </summary>
		private void RefreshOneDriveFolderContent(OneDriveNode oneDriveNode, OneDriveItem[] oneDriveItems)
		{
			// Returns without touching the node when no API client could be obtained, even though
			// the listing is passed in.
			if (this.oneDriveApi == null) return;

			var nodeList = new List<OneDriveNode>();
			foreach (var item in oneDriveItems)
			{
				var path = item.ParentReference.Path + "/" + item.Name;
				path = FormatPath(path);
				OneDriveNode node = null;

				if (item.Folder != null)
				{
					node = new OneDriveNode(item.Name, path, item.Id, imgFolderIcon, oneDriveNode, NodeRefreshRequested, NodeRenamed);
				}
				else
				{
					node = new OneDriveNode(item.Name, path, item.Id, NSWorkspace.SharedWorkspace.IconForFileType(Path.GetExtension(item.Name)),
											oneDriveNode, item.Size, item.LastModifiedDateTime.ToString(), NodeRefreshRequested, NodeRenamed);
				}

				if(node != null)
					nodeList.Add(node);
			}

			// Passes the complete array in a single call so the node swaps its children at once.
			oneDriveNode.RefreshChildren(nodeList.ToArray());
		}

		private bool HasPasteLocalContent()
		{
			// True when the local explorer has put files on the general pasteboard, which is what
			// drives the upload side of Paste.
			return NSPasteboard.GeneralPasteboard.GetDataForType(feLocalFileExplorer.PasteboardType) != null;
		}

		private bool HasPasteRemoteContent()
		{
			// True when this tab's remote copy data is on the general pasteboard. Both the Move
			// and remote Paste commands depend on it.
			return NSPasteboard.GeneralPasteboard.GetDataForType(dndExternalDriveType) != null;
		}

		/// <summary>
		/// Replaces the tree controller's content with the single root node at index 0. UI objects
		/// are touched only inside Kernel.UIService.Invoke. _rootNode is set before the children
		/// are refreshed, so the FindRemoteNode* lookups work from here on. Row 0 is expanded last,
		/// after the root exists in the outline.
		/// </summary>
		private void ReloadRoot(OneDriveNode rootNode)
		{
			Kernel.UIService.Invoke(() =>
				{
					this.tcRemote.Content = ObjectHelper.NSNil;
					this.tcRemote.InsertObject (rootNode, NSIndexPath.FromIndex (0));
				});

			this._rootNode = rootNode;
			rootNode.RefreshChildren();
			Kernel.UIService.Invoke(() => this.ovRemote.ExpandItem(this.ovRemote.ItemAtRow(0)));
		}

		/// <summary>
		/// Writes two representations. One is plain text with one path per line for other
		/// applications; for example, "/A" and "/B/c.txt" become "/A\n/B/c.txt\n". The other is a
		/// keyed-archived array of item dictionaries under this tab's copy type. ClearContents
		/// first removes any local-file data, so a later Paste does not also trigger an upload from
		/// an older local copy.
		/// </summary>
		private void CopyRemoteItems(OneDriveItemInformation[] itemsToCopy)
		{
			if (itemsToCopy == null || itemsToCopy.Length < 1)
				return;

			var itemList = new NSMutableArray();
			var text = string.Empty;

			foreach (var item in itemsToCopy)
			{
				itemList.Add(item.GetDictionary());
				text += $"{item.Path}{Environment.NewLine}";
			}

			var nsText = NSData.FromString(text);
			var nsData = NSKeyedArchiver.ArchivedDataWithRootObject(itemList);
			NSPasteboard.GeneralPasteboard.ClearContents();
			// Types must be declared on the pasteboard before data is set for them.
			NSPasteboard.GeneralPasteboard.DeclareTypes(new[] { FileHelper.StringPasteboardType, dndExternalDriveType }, null);
			var textSucess = NSPasteboard.GeneralPasteboard.SetDataForType(nsText, FileHelper.StringPasteboardType);
			var dataSucess = NSPasteboard.GeneralPasteboard.SetDataForType(nsData, dndExternalDriveType);
		}

		/// <summary>
		/// Performs a server-side copy of each pasteboard item into nodeToPaste. If an item's name
		/// already exists among the target's loaded children, the user confirms an overwrite and
		/// the existing item is deleted first. Declining, or a failed delete, stops the whole
		/// remaining batch. Example: pasting [a, b] where b exists and the user declines copies a
		/// only. Every API call blocks the calling thread until it finishes.
		/// </summary>
		private void PasteRemote(OneDriveNode nodeToPaste, OneDriveItemInformation[] pasteboardData = null)
		{
			if (nodeToPaste == null)
				return;

			if (pasteboardData == null)
				pasteboardData = PasteboardToOneDriveItemInfos();

			if (pasteboardData == null || pasteboardData.Length < 1)
				return;

			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			// Check if file already exist
			foreach (var item in pasteboardData)
			{
				foreach (var child in Extensions.ToManagedArray<OneDriveNode>(nodeToPaste.Children))
				{
					if (child.Name == item.Name)
					{
						if (Kernel.UIService.ShowConfirmationMessage(MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt, View.Window.ToIWindow(), false))
						{
							if (!System.Threading.Tasks.Task.Run(() => oneDriveApi.Delete(nodeToPaste.Path + "/" + item.Name)).Result)
								return;
							nodeToPaste.RefreshChildren();
						}
						else
						{
							return;
						}
					}
				}

				// The target is refreshed only when the copy call reports success. A false result
				// skips to the next item silently.
				if (System.Threading.Tasks.Task.Run(() => oneDriveApi.Copy (item.Path, nodeToPaste.Path, item.Name)).Result)
				{
					nodeToPaste.RefreshChildren();
				}
			}
		}

		/// <summary>
		/// Moves each item into nodeToMoveTo with the same overwrite-or-abort rule as PasteRemote.
		/// After each successful move, the item's former parent is looked up by ParentID in the
		/// loaded tree and refreshed so the item disappears there. The target itself is refreshed
		/// once after the loop.
		/// </summary>
		private void MoveRemote(OneDriveNode nodeToMoveTo, OneDriveItemInformation[] pasteboardData = null)
		{
			if (nodeToMoveTo == null)
				return;

			if (pasteboardData == null)
				pasteboardData = PasteboardToOneDriveItemInfos();

			if (pasteboardData == null || pasteboardData.Length < 1)
				return;

			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			foreach (var item in pasteboardData)
			{
				foreach (var child in Extensions.ToManagedArray<OneDriveNode>(nodeToMoveTo.Children))
				{
					if (child.Name == item.Name)
					{
						if (Kernel.UIService.ShowConfirmationMessage(MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt, View.Window.ToIWindow(), false))
						{
							if (!System.Threading.Tasks.Task.Run(() => oneDriveApi.Delete(nodeToMoveTo.Path + "/" + item.Name)).Result)
								return;
							nodeToMoveTo.RefreshChildren();
						}
						else
						{
							return;
						}
					}
				}

				if (System.Threading.Tasks.Task.Run(() => oneDriveApi.Move(item.Path, nodeToMoveTo.Path)).Result)
				{
					this.FindRemoteNodeById(item.ParentID).RefreshChildren();
				}
			}

			nodeToMoveTo.RefreshChildren();
		}

		/// <summary>
		/// Creates folderName under parentNode. An existing child with that name (file or folder)
		/// must be deleted, after confirmation, before the create call. Declining leaves everything
		/// unchanged. The parent is refreshed before the create so the deleted entry disappears
		/// even when creation then fails, and again after a successful create.
		/// </summary>
		private void CreateRemoteFolder(OneDriveNode parentNode, string folderName)
		{
			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			foreach (var child in Extensions.ToManagedArray<OneDriveNode>(parentNode.Children))
			{
				if (child.Name == folderName)
				{
					if (Kernel.UIService.ShowConfirmationMessage(MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt, View.Window.ToIWindow(), false))
					{
						if (!System.Threading.Tasks.Task.Run(() => oneDriveApi.Delete(child.Path)).Result)
							return;
					}
					else
					{
						return;
					}
				}
			}

			parentNode.RefreshChildren();
			var parentPath = parentNode.Path;

			if (System.Threading.Tasks.Task.Run(() => oneDriveApi.CreateFolder(parentPath, folderName)).Result == null)
				return;

			parentNode.RefreshChildren();
		}

		/// <summary>
		/// Runs on a thread-pool thread started by NodeRenamed. The conflict check skips the node
		/// itself by comparing IDs, so renaming to its own name is not treated as a clash. The
		/// parent is refreshed in every outcome except a failed delete, so the list is rebuilt from
		/// the server after a refused overwrite or a failed rename as well.
		/// </summary>
		private void RenameRemote(OneDriveApi oneDriveApi, OneDriveNode nodeToRename, string newName)
		{
			foreach (var child in Extensions.ToManagedArray<OneDriveNode>(nodeToRename.Parent.Children))
			{
				if (child.Name == newName && child.ID != nodeToRename.ID)
				{
					if (Kernel.UIService.ShowConfirmationMessage(MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt, View.Window.ToIWindow(), false))
					{
						if (!System.Threading.Tasks.Task.Run(() => oneDriveApi.Delete(nodeToRename.Parent.Path + "/" + newName)).Result)
							return;
						nodeToRename.Parent.RefreshChildren();
					}
					else
					{
						nodeToRename.Parent.RefreshChildren();
						return;
					}
				}
			}

			if (System.Threading.Tasks.Task.Run(() => oneDriveApi.Rename(nodeToRename.Path, newName)).Result)
			{
				nodeToRename.Parent.RefreshChildren();
				// Child paths are built from the server's parent path, which contains this
				// folder's old name. Loaded children therefore have to be re-listed after a
				// successful rename.
				if (nodeToRename.ChildrenCount > 0)
				{
					nodeToRename.RefreshChildren();
				}
			}
			else
			{
				nodeToRename.Parent.RefreshChildren();
			}
		}

		/// <summary>
		/// Deletes the items one after another, waiting for each call. The deleted item's parent is
		/// re-listed after every deletion whatever the call returned, so deleting three items from
		/// one folder lists that folder three times.
		/// </summary>
		private void DeleteRemote(OneDriveNode[] itemsToDelete)
		{
			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			foreach (var item in itemsToDelete)
			{
				System.Threading.Tasks.Task.Run(() => oneDriveApi.Delete(item.Path)).Wait();
				this.RefreshRemote(item.Parent);
			}
		}

		/// <summary>
		/// Runs on the queue worker thread. The status becomes Transferring before the client is
		/// checked. Every change to trTransfers or to node children goes through
		/// Kernel.UIService.Invoke, and the transfer row is found by the action ID that was passed
		/// to AddTransfer when the action was queued.
		/// </summary>
		private void ExecuteOneDriveAction(OneDriveAction oneDriveAction)
		{
			oneDriveAction.ActionStatus = OneDriveActionStatus.Transferring;

			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			try
			{
				if (oneDriveAction.ActionType == OneDriveActionType.Upload)
				{
					foreach (var child in Extensions.ToManagedArray<OneDriveNode>(oneDriveAction.Parent.Children))
					{
						// The uploaded name is the last '/'-separated segment of the local path;
						// for example, "/Users/me/report.pdf" gives "report.pdf". This is compared
						// with the loaded children of the target folder.
						if (child.Name == oneDriveAction.SourcePath.Split('/').Last())
						{
							if (Kernel.UIService.ShowConfirmationMessage(MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt, View.Window.ToIWindow(), false))
							{
								if (!System.Threading.Tasks.Task.Run(() => oneDriveApi.Delete(child.Path)).Result)
								{
									oneDriveAction.ActionStatus = OneDriveActionStatus.Failed;
									Kernel.UIService.Invoke(()=>
									{
										var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
										trTransfer.Complete(TransferView.Transfer.CompletionStatus.Error);
										oneDriveAction.Parent.RefreshChildren();
									});

									return;
								}
							}
							else
							{
								oneDriveAction.ActionStatus = OneDriveActionStatus.Failed;
								Kernel.UIService.Invoke(()=>
								{
									var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
									// A declined overwrite is reported as Cancelled rather than
									// Error, and the file is not uploaded.
									trTransfer.Complete(TransferView.Transfer.CompletionStatus.Cancelled);
									oneDriveAction.Parent.RefreshChildren();
								});

								return;
							}
						}
					}

					var fileItem = System.Threading.Tasks.Task.Run(() => oneDriveApi.UploadFile(oneDriveAction.SourcePath, oneDriveAction.Parent.Path)).Result;

					if (fileItem != null)
					{
						oneDriveAction.ActionStatus = OneDriveActionStatus.Transferred;
						Kernel.UIService.Invoke(()=>
						{
							var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
							trTransfer.Complete(TransferView.Transfer.CompletionStatus.Success);
							oneDriveAction.Parent.RefreshChildren();
						});
					}
					else
					{
						oneDriveAction.ActionStatus = OneDriveActionStatus.Failed;
						Kernel.UIService.Invoke(()=>
						{
							var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
							trTransfer.Complete(TransferView.Transfer.CompletionStatus.Error);
						});
					}
				}
				else if (oneDriveAction.ActionType == OneDriveActionType.Download)
				{
					// The source is looked up among the remote nodes already loaded in the
					// outline. Only leaf nodes are downloaded, and a folder ends as an Error row
					// without any transfer.
					var item = FindRemoteNodeByPath(oneDriveAction.SourcePath);
					if (!item.Leaf)
					{
						Kernel.UIService.Invoke(()=>
						{
							var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
							trTransfer.Complete(TransferView.Transfer.CompletionStatus.Error);
							oneDriveAction.LocalParent.RefreshChildren();
						});
						return;
					}

					// The file is saved into the local folder under its remote name, as
					// LocalParent.Path + "/" + name.
					if (System.Threading.Tasks.Task.Run(() => oneDriveApi.DownloadItemAndSaveAs(oneDriveAction.SourcePath, oneDriveAction.LocalParent.Path + "/" + item.Name)).Result)
					{
						oneDriveAction.ActionStatus = OneDriveActionStatus.Transferred;
						Kernel.UIService.Invoke(()=>
						{
							var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
							trTransfer.Complete(TransferView.Transfer.CompletionStatus.Success);
							oneDriveAction.LocalParent.RefreshChildren();
						});
					}
					else
					{
						oneDriveAction.ActionStatus = OneDriveActionStatus.Failed;
						Kernel.UIService.Invoke(()=>
						{
							var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
							trTransfer.Complete(TransferView.Transfer.CompletionStatus.Error);
						});
					}
				}
			}
			catch (Exception)
			{
				// Any exception in either branch ends as Failed. The row lookup here uses ?. so an
				// unknown ID does not throw again on the UI thread.
				oneDriveAction.ActionStatus = OneDriveActionStatus.Failed;
				Kernel.UIService.Invoke(()=>
				{
					var trTransfer = trTransfers.Transfers.FirstOrDefault(a => a.ID == oneDriveAction.ID);
					trTransfer?.Complete(TransferView.Transfer.CompletionStatus.Error);
				});
			}
		}

		/// <summary>
		/// Re-lists the folder by its ID and rebuilds its children. NodeRefreshRequested calls this
		/// through Kernel.UIService.Invoke, so the listing waits on the network on that thread.
		/// </summary>
		private void RefreshRemote(OneDriveNode oneDriveNode)
		{
			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			var oneDriveItems = System.Threading.Tasks.Task.Run(() => oneDriveApi.GetChildrenByFolderId(oneDriveNode.ID)).Result;
			this.RefreshOneDriveFolderContent(oneDriveNode, oneDriveItems.Collection);
		}

		/// <summary>
		/// The client type follows Connection.SkyDrive.OneDriveType. Consumer uses fixed client
		/// credentials, and ForBusiness uses the client ID and secret stored on the connection. An
		/// empty refresh token is turned into TokenRetrievalFailedException, which opens the
		/// authentication sheet. Any other failure returns null.
		/// </summary>
		private OneDriveApi GetOneDriveApi()
		{
			OneDriveApi oneDriveApi = null;
			switch (Connection.SkyDrive.OneDriveType)
			{
				case OneDriveType.Consumer:
					oneDriveApi = new OneDriveConsumerApi("ONEDRIVE_CONSUMER_CLIENT_ID", "ONEDRIVE_CONSUMER_CLIENT_SECRET");
					break;
				case OneDriveType.ForBusiness:
					oneDriveApi = new OneDriveForBusinessO365Api(Connection.SkyDrive.ForBusinessClientID, Connection.SkyDrive.ForBusinessSecretID);
					break;
			}
			try
			{
				if (string.IsNullOrEmpty(Connection.SkyDrive.RefreshToken))
					throw new TokenRetrievalFailedException();

				// The exception is captured inside the task and rethrown here, so the catch below
				// sees the original exception type rather than an AggregateException wrapped by
				// Wait().
				Exception ex = null;
				System.Threading.Tasks.Task.Run(async()=>
				{
					try
					{
						await oneDriveApi.AuthenticateUsingRefreshToken(Connection.SkyDrive.RefreshToken);
					}
					catch(Exception e)
					{
						ex = e;
					}
				}).Wait();

				if(ex != null)
					throw ex;
			}
			catch (Exception ex)
			{
				// Only a token failure leads to interactive sign-in. The sheet's own OneDriveApi
				// instance is returned, not the one created above, and null is returned when the
				// sheet ends without an access token.
				if (ex.IsExceptionOfType(typeof(TokenRetrievalFailedException)))
				{
					var authView = new OneDriveAuthenticationViewController(Connection.SkyDrive);
					var result = DialogHelper.RunSheetForController(authView, View.Window);
					if (authView.OneDriveApi.AccessToken == null)
					{
						return null;
					}

					return authView.OneDriveApi;
				}

				return null;
			}

			return oneDriveApi;
		}

		/// <summary>
		/// Copies the arguments into an object[] that the thread pool hands to callback as its
		/// state.
		/// </summary>
		private void ProcessInThread(WaitCallback callback, IEnumerable<object> arguments)
		{
			var argumentList = arguments.ToList();
			ThreadPool.QueueUserWorkItem(callback, argumentList.ToArray());
		}

		// One worker takes the transfers from the queue, started with the first one.
		private void StartUploadDownloadWorker()
		{
			// The check-and-set runs on the thread that queues transfers, and the flag is never
			// cleared, so later calls only enqueue.
			if (!uploadDownloadWorkerStarted)
			{
				uploadDownloadWorkerStarted = true;
				this.ProcessInThread(ProcessUploadDownloadQueue, new object[] { this, uploadDownloadQueue });
			}
		}

		/// <summary>
		/// Each remote path becomes a Download action aimed at localNode. When itemsToDownload is
		/// null, the items come from this tab's copy data on the general pasteboard. The transfer
		/// row is added before the action is enqueued, so the worker can always find the row by ID
		/// when it finishes.
		/// </summary>
		private void DownloadRemote(PathNode localNode, OneDriveItemInformation[] itemsToDownload = null)
		{
			if (localNode == null)
				return;

			if (itemsToDownload == null)
				itemsToDownload = PasteboardToOneDriveItemInfos();

			if (itemsToDownload == null || itemsToDownload.Length < 1)
				return;

			var paths = itemsToDownload.Select(x => x.Path).ToArray();

			foreach (var path in paths)
			{
				var action = new OneDriveAction(localNode, path, OneDriveActionType.Download);

				trTransfers.AddTransfer(action.ID, localNode.Path, path, true, UIResources.lblDownloading);
				uploadDownloadQueue.Enqueue(action);

				StartUploadDownloadWorker();
			}
		}

		/// <summary>
		/// Each local file path becomes an Upload action into oneDriveNode, taken from the local
		/// explorer's pasteboard data when none are given. Directories are skipped, so dropping a
		/// folder uploads nothing from it. As with downloads, the transfer row exists before the
		/// worker can dequeue the action.
		/// </summary>
		private void UploadRemote(OneDriveNode oneDriveNode, string[] pathsToUpload = null)
		{
			if (oneDriveNode == null)
				return;

			if (pathsToUpload == null)
			{
				pathsToUpload = FileHelper.GetPathsFromPasteboard(feLocalFileExplorer.PasteboardType);
			}

			if (pathsToUpload == null || pathsToUpload.Length < 1)
				return;

			foreach (var item in pathsToUpload)
			{
				if (FileUtils.IsDirectory(item)) continue;
				var action = new OneDriveAction(oneDriveNode, item, OneDriveActionType.Upload);

				trTransfers.AddTransfer(action.ID, item, oneDriveNode.Path, false, UIResources.lblUploading);
				var success = uploadDownloadQueue.Enqueue(action);

				StartUploadDownloadWorker();
			}
		}

		/// <summary>
		/// Fetches the drive root and creates a root node titled with the connection's LiveID and
		/// path "/". It lists the root's children, installs the root in the outline, and then
		/// reveals DefaultDirectory when it is set and is not "/". Example: "/Work/Reports" is
		/// passed on as "Work/Reports".
		/// </summary>
		private void Reload()
		{
			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			var rootFolderItem = System.Threading.Tasks.Task.Run(() =>oneDriveApi.GetDriveRoot()).Result;
			var rootNode = new OneDriveNode(Connection.SkyDrive.LiveID, "/", rootFolderItem.Id , imgFolderIcon, NodeRefreshRequested);
			var children = System.Threading.Tasks.Task.Run(() =>oneDriveApi.GetChildrenByParentItem(rootFolderItem)).Result;
			this.RefreshOneDriveFolderContent(rootNode, children.Collection);

			this.ReloadRoot(rootNode);

			if (Connection.SkyDrive.DefaultDirectory != this._rootNode.Path)
			{
				if (!string.IsNullOrEmpty(Connection.SkyDrive.DefaultDirectory))
				{
					this.CreateFolderPath(Connection.SkyDrive.DefaultDirectory.TrimStart('/'));
				}
			}
		}

		/// <summary>
		/// Depth-first search over nodes already loaded in the tree, without network calls. It
		/// returns the first node with a matching ID, or null.
		/// </summary>
		private OneDriveNode FindRemoteNodeById(string id, OneDriveNode node)
		{
			if (node.ID == id) return node;

			foreach (var child in Extensions.ToManagedArray<OneDriveNode>(node.Children))
			{
				var foundNode = FindRemoteNodeById(id, child);

				if (foundNode != null)
					return foundNode;
			}

			return null;
		}

		private OneDriveNode FindRemoteNodeById(string id)
		{
			return FindRemoteNodeById(id, _rootNode);
		}

		private OneDriveNode FindRemoteNodeByPath(string path)
		{
			return FindRemoteNodeByPath(path, _rootNode);
		}

		/// <summary>
		/// Same depth-first walk as the ID search, but it compares the app-style paths built by
		/// RefreshOneDriveFolderContent.
		/// </summary>
		private OneDriveNode FindRemoteNodeByPath(string path, OneDriveNode node)
		{
			if (node.Path == path) return node;

			foreach(var child in Extensions.ToManagedArray<OneDriveNode>(node.Children))
			{
				var foundNode = FindRemoteNodeByPath(path, child);

				if (foundNode != null)
					return foundNode;
			}

			return null;
		}

		/// <summary>
		/// Scans only the rows the outline currently shows, so nodes inside collapsed folders are
		/// not found. It returns the row index, or -1.
		/// </summary>
		private int FindOutlineViewRow(string itemId)
		{
			var count = 0;

			while (count < this.ovRemote.RowCount)
			{
				if (this.ovRemote.ItemAtRow(count) is NSTreeNode nsTreeNode && nsTreeNode.RepresentedObject is OneDriveNode oneDriveNode)
				{
					if (string.Equals(oneDriveNode.ID, itemId))
						return count;
				}
				count++;
			}
			return -1;
		}

		/// <summary>
		/// Reveals a remote path in the outline rather than creating it. When GetItem returns null,
		/// the last segment is dropped and the parent path is tried. When the item exists, the
		/// method first recurses into its parent unless that is the drive root, then expands and
		/// selects the item's row. Example: "Work/Reports" recurses to "/Work" (parent
		/// "/drive/root:" stops there), so Work is expanded first and Reports, now a visible row,
		/// is expanded and selected next.
		/// </summary>
		private void CreateFolderPath(string path)
		{
			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			var existingFolder = System.Threading.Tasks.Task.Run(() =>oneDriveApi.GetItem(path)).Result;

			if (existingFolder == null)
			{
				path = path.TrimEnd('/');
				var fileSplit = path.Split('/');

				if (string.IsNullOrEmpty(fileSplit.Last()))
					return;

				path = path.Replace(fileSplit.Last(), String.Empty);
				this.CreateFolderPath(path);
			}
			else
			{
				if (existingFolder.ParentReference.Id != null)
				{
					if (existingFolder.ParentReference.Path != "/drive/root:")
					{
						var formattedPath = this.FormatPath(existingFolder.ParentReference.Path);
						this.CreateFolderPath(formattedPath);
					}
				}

				Kernel.UIService.Invoke(() => this.ovRemote.ExpandItem(this.ovRemote.ItemAtRow(this.FindOutlineViewRow(existingFolder.Id))));
				Kernel.UIService.Invoke(() => this.ovRemote.SelectRow(this.FindOutlineViewRow(existingFolder.Id), false));
			}
		}

		/// <summary>
		/// Turns API paths into the app's paths by removing "/drive/root:". For example,
		/// "/drive/root:/Docs" becomes "/Docs", and the bare "/drive/root:" becomes an empty
		/// string.
		/// </summary>
		private string FormatPath(string path)
		{
			if (path.Contains ("/drive/root:")) {
				return path.Replace ("/drive/root:", String.Empty);
			}

			return path;
		}

		/// <summary>
		/// Returns null when this tab's copy data is absent, cannot be unarchived as an NSArray, or
		/// is empty. IsLeaf is not carried in the dictionaries, so it is false on every returned
		/// item.
		/// </summary>
		private OneDriveItemInformation[] PasteboardToOneDriveItemInfos()
		{
			var arrayItems = NSPasteboard.GeneralPasteboard.GetDataForType (dndExternalDriveType);
			if (arrayItems == null)
				return null;

			var nsArray = NSKeyedUnarchiver.UnarchiveObject(arrayItems) as NSArray;

			if (nsArray == null || nsArray.Count < 1)
				return null;
			var oneDriveItemsInfo = new List<OneDriveItemInformation> ();

			foreach (var item in Extensions.ToManagedArray<NSDictionary> (nsArray))
			{
				oneDriveItemsInfo.Add(new OneDriveItemInformation(item));
			}

			return oneDriveItemsInfo.ToArray();
		}

		#endregion

		#region OutletActions

		/// <summary>
		/// Copies the selected remote items to the remote clipboard. Copying is refused when the
		/// selection includes the root, and nodes without a parent are skipped.
		/// </summary>
		[Action ("mnuCopyClick:")]
		private void CopyClick (Foundation.NSObject sender)
		{
			var nodes = this.selectedNodes;
			if (nodes == null || nodes.Length < 1) return;
			if (nodes.Any(x => x.IsRoot)) return;
			var arrarData = new List<OneDriveItemInformation>();

			foreach (var item in nodes)
			{
				if (item.Parent != null)
					arrarData.Add(new OneDriveItemInformation(item.ID, item.Parent.ID, item.Name, item.Path, item.Leaf));
			}

			if (arrarData.Count < 1)
				return;

			CopyRemoteItems(arrarData.ToArray());
		}

		/// <summary>
		/// Asks for confirmation with a message that counts files and folders, then deletes. The
		/// root cannot be deleted.
		/// </summary>
		[Action ("mnuDeleteClick:")]
		private void DeleteClick (Foundation.NSObject sender)
		{
			var clickedNodes = this.selectedNodes;
			if (clickedNodes == null || clickedNodes.Length < 1) return;
			if (clickedNodes.Any(x => x.IsRoot)) return;

			var arrarData = new List<OneDriveItemInformation>();

			foreach (var item in clickedNodes)
			{
				arrarData.Add(new OneDriveItemInformation(item.ID, item.Parent.ID, item.Name, item.Path, item.Leaf));
			}

			if (!Kernel.UIService.ShowConfirmationMessage(this.GetDeleteMessage (arrarData.ToArray()), View.Window.ToIWindow(), false))
				return;

			DeleteRemote(clickedNodes);
		}

		/// <summary>
		/// The target is the clicked node, or else the first selected node, and it must be a
		/// folder. The items moved are the ones last copied with Copy, so Move works as
		/// cut-and-paste on the remote clipboard.
		/// </summary>
		[Action ("mnuMoveClick:")]
		private void MoveClick (Foundation.NSObject sender)
		{
			var clickedNode = this.clickedNode;
			if (clickedNode == null)
			{
				if (selectedNodes.Length != 0)
					clickedNode = selectedNodes[0];
			}
			if (clickedNode == null || clickedNode.Leaf) return;

			var pasteData = NSPasteboard.GeneralPasteboard.GetDataForType (dndExternalDriveType);

			if (pasteData != null)
			{
				var nsArray = NSKeyedUnarchiver.UnarchiveObject(pasteData) as NSArray;
				if (nsArray == null || nsArray.Count < 1) return;
				var oneDriveItemsInfo = new List<OneDriveItemInformation>();

				foreach (var item in Extensions.ToManagedArray<NSDictionary>(nsArray))
				{
					oneDriveItemsInfo.Add(new OneDriveItemInformation(item));
				}

				MoveRemote(clickedNode, oneDriveItemsInfo.ToArray());
			}
		}

		/// <summary>
		/// The new folder is created under the first node of selectedNodes. An empty or cancelled
		/// name does nothing.
		/// </summary>
		[Action("mnuNewFolderClick:")]
		private void NewFolderClick (Foundation.NSObject sender)
		{
			var clickedNodes = this.selectedNodes;
			if (clickedNodes == null || clickedNodes.Length < 1) return;

			var selectedClickNode = clickedNodes[0];
			var folderName = Kernel.UIService.ShowTextFieldDialog(UIResources.mnuNewFolder, null, View.Window.ToIWindow());

			if (string.IsNullOrEmpty(folderName))
				return;

			CreateRemoteFolder(selectedClickNode, folderName);
		}

		/// <summary>
		/// Uses the same target rule as Move. The two checks run independently: local files on the
		/// pasteboard are uploaded, and remote copy data triggers a server-side copy.
		/// </summary>
		[Action ("mnuPasteClick:")]
		private void PasteClick (Foundation.NSObject sender)
		{
			var clickedNode = this.clickedNode;
			if (clickedNode == null)
				if (this.selectedNodes.Length != 0)
					clickedNode = this.selectedNodes[0];
			if (clickedNode == null || clickedNode.Leaf) return;

			if (NSPasteboard.GeneralPasteboard.GetDataForType(feLocalFileExplorer.PasteboardType) != null)
			{
				UploadRemote(clickedNode, null);
			}

			if (NSPasteboard.GeneralPasteboard.GetDataForType(dndExternalDriveType) != null)
			{
				PasteRemote(clickedNode, null);
			}
		}

		[Action ("mnuRefreshClick:")]
		private void RefreshClick (Foundation.NSObject sender)
		{
			var clickedNodes = this.selectedNodes;
			if (clickedNodes == null || clickedNodes.Length < 1) return;

			// Refreshes every node that selectedNodes returns.
			clickedNodes.ForEach(x => x.RefreshChildren());
		}

		/// <summary>
		/// The rename itself does not happen here. Setting CanRename enables the bound text field,
		/// and EditColumn starts editing on the node's visible row. The new name is applied by
		/// NodeRenamed, the callback given to the node when it was built. CCTextDelegate turns
		/// CanRename off when editing ends.
		/// </summary>
		[Action ("mnuRenameClick:")]
		private void RenameClick (Foundation.NSObject sender)
		{
			var clickedNodes = this.selectedNodes;
			if (clickedNodes == null || clickedNodes.Length < 1) return;

			var selectedClickNode = clickedNodes[0];

			if (selectedClickNode == null || selectedClickNode.Parent == null)
				return;

			var selectedRow = this.FindOutlineViewRow(selectedClickNode.ID);

			if (selectedRow != -1)
			{
				var item = this.ovRemote.ItemAtRow(selectedRow) as NSTreeNode;
				var node = item?.RepresentedObject as OneDriveNode;
				if (node != null)
				{
					node.CanRename = true;
					this.ovRemote.EditColumn(0, selectedRow, new NSEvent(), true);
				}
			}
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Lets the local explorer offer Paste only while this tab's remote copy data is on the
		/// general pasteboard.
		/// </summary>
		private bool FileExplorerView_CanPasteFromOutside()
		{
			return this.HasPasteRemoteContent ();
		}

		/// <summary>
		/// Handles outline items dropped onto a local folder. They are read from the dragging
		/// pasteboard under the internal drag type and queued as downloads into pathNode. Returning
		/// false rejects the drop.
		/// </summary>
		private bool FileExplorerView_OnDragDrop(NSDraggingInfo nsDraggingInfo, PathNode pathNode)
		{
			if (nsDraggingInfo == null || nsDraggingInfo.DraggingPasteboard == null)
				return false;

			var data = nsDraggingInfo.DraggingPasteboard.GetDataForType (dndInternalDriveType);

			if (data == null)
				return false;

			var arrayItems = NSKeyedUnarchiver.UnarchiveObject(data) as NSArray;

			if (arrayItems == null)
				return false;

			var items = Extensions.ToManagedArray<NSDictionary> (arrayItems);

			if (items == null || items.Length < 1)
				return false;

			var itemInfos = items.Select(x => new OneDriveItemInformation(x)).ToArray();

			DownloadRemote(pathNode, itemInfos);
			return true;
		}

		/// <summary>
		/// Handles Paste into the local explorer by downloading the copied remote items into the
		/// chosen folder.
		/// </summary>
		private void FileExplorerView_PasteFromOutside (PathNode pathNode)
		{
			if (NSPasteboard.GeneralPasteboard.GetDataForType (dndExternalDriveType) != null)
			{
				DownloadRemote (pathNode, null);
			}
		}

		/// <summary>
		/// Only drags that started in this tab's outline view may be dropped on the local explorer,
		/// and they show as a copy.
		/// </summary>
		private NSDragOperation FileExplorerView_OnValidateDrop(NSDraggingInfo nsDraggingInfo)
		{
			if (nsDraggingInfo.DraggingPasteboard.GetDataForType(dndInternalDriveType) != null)
			{
				return NSDragOperation.Copy;
			}
			return NSDragOperation.None;
		}

		private void UploadProgressChanged(object sender, EventArgs e)
		{
			// Progress is written to the first row in the transfer list, the one returned by
			// FirstOrDefault.
			var progressArgs = e as OneDriveUploadProgressChangedEventArgs;

			Kernel.UIService.Invoke(() =>
			{
				var trTransfer = trTransfers.Transfers.FirstOrDefault();
				trTransfer.Progress = (ulong)progressArgs.BytesSent;
				trTransfer.Size = (ulong)progressArgs.TotalBytes;
			});
		}

		/// <summary>
		/// OneDriveNode instances receive this callback when they are built. The re-listing is done
		/// through Kernel.UIService.Invoke.
		/// </summary>
		private void NodeRefreshRequested(object sender, EventArgs e)
		{
			var node = sender as OneDriveNode;
			if (node == null) return;

			Kernel.UIService.Invoke(() => this.RefreshRemote(node));
		}

		/// <summary>
		/// The root (no parent) cannot be renamed, and an unchanged name makes no call.
		/// RenameRemote is started with Task.Run and not awaited, so the edit ends before the
		/// server answers.
		/// </summary>
		private void NodeRenamed(object sender, FtpNode.RenameEventArgs e)
		{
			var node = sender as OneDriveNode;
			if (node == null || node.Parent == null) return;

			if (node.Name == e.NewName) return;

			var oneDriveApi = this.oneDriveApi;

			if (oneDriveApi == null) return;

			System.Threading.Tasks.Task.Run(() => this.RenameRemote(oneDriveApi, node, e.NewName));
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Counts files and folders to choose singular or plural words. Example: 2 folders and 1
		/// file gives nbFolders 2 (plural) and nbFiles 1 (singular), which selects the
		/// four-argument format. A single item is named instead of counted, and an empty array
		/// returns an empty string.
		/// </summary>
		private string GetDeleteMessage(OneDriveItemInformation[] onedriveNodes)
		{
			if (onedriveNodes == null)
				return string.Empty;
			
			var nbFolders = 0;
			var nbFiles = 0;
			var filesText = MsgResources.Files;
			var foldersText = MsgResources.Directories;

			foreach (var node in onedriveNodes)
			{
				if (node.IsLeaf)
				{
					nbFiles++;
				}
				else
				{
					nbFolders++;
				}
			}

			if (nbFiles < 2)
				filesText = MsgResources.File;

			if (nbFolders < 2)
				foldersText = MsgResources.Directory;

			if (onedriveNodes.Length == 1)
			{
				return string.Format(MsgResources.DoYouReallyWantToDeleteX, onedriveNodes[0].Name);
			}
			else if (nbFolders > 0 && nbFiles > 0)
			{
				return string.Format(MsgResources.DoYouReallyWantToDeleteXYAndAB, nbFolders, foldersText, nbFiles, filesText);
			}
			else if (nbFolders > 0 && nbFiles == 0)
			{
				return string.Format(MsgResources.DoYouReallyWantToDeleteXY, nbFolders, foldersText);
			}
			else if (nbFolders == 0 && nbFiles > 0)
			{
				return string.Format(MsgResources.DoYouReallyWantToDeleteXY, nbFiles, filesText);
			}

			return string.Empty;
		}

		#endregion

		#region Dispose

		/// <summary>Clean Up the UI / iVar</summary>
		private void CleanUI ()
		{
			// Clean outlet once for all
			if (this._feLocalFileExplorer != null)
			{
				// Each outlet is disposed once and its field set to null, so a second call skips
				// it.
				this._feLocalFileExplorer.Dispose();
				this._feLocalFileExplorer = null;
			}
			if (this._hvHeaderView != null)
			{
				this._hvHeaderView.Dispose();
				this._hvHeaderView = null;
			}
			if (this._ovRemote != null)
			{
				this._ovRemote.Dispose();
				this._ovRemote = null;
			}
			if (this._ovRemoteMenu != null)
			{
				this._ovRemoteMenu.Dispose();
				this._ovRemoteMenu = null;
			}
			if (this._pnlLogs != null)
			{
				this._pnlLogs.Dispose();
				this._pnlLogs = null;
			}
			if (this._svBottom != null)
			{
				this._svBottom.Dispose();
				this._svBottom = null;
			}
			if (this._svMain != null)
			{
				this._svMain.Dispose();
				this._svMain = null;
			}
			if (this._tcRemote != null)
			{
				this._tcRemote.Dispose();
				this._tcRemote = null;
			}
			if (this._trTransfers != null)
			{
				this._trTransfers.Dispose();
				this._trTransfers = null;
			}
		}

		#endregion

		#region Validators

		/// <summary>
		/// Used by the outline view's key actions. Each call recomputes selectedNodes, so the
		/// answers follow the current click and selection.
		/// </summary>
		private bool IsDeleteRemoteEnabled() => selectedNodes.Length != 0 && selectedNodes.All(x => !x.IsRoot);

		private bool IsCopyRemoteEnabled() => this.selectedNodes.Length != 0;

		private bool IsPasteRemoteEnabled() => (this.HasPasteRemoteContent() || this.HasPasteLocalContent()) && this.selectedNodes.Length != 0;

		private bool IsMoveRemoteEnabled() => this.HasPasteRemoteContent() && this.selectedNodes.Length != 0;

		#endregion

		#region UIHandlers

		/// <summary>
		/// ShouldAdjustSize returns false for the pane that holds svBottom. That pane keeps its
		/// size when the main split view resizes, and the other panes take up the change.
		/// </summary>
		class CCSplitViewDelegate : NSSplitViewDelegate
		{
			private readonly EmbeddedOneDriveViewController _controller;

			public CCSplitViewDelegate(EmbeddedOneDriveViewController controller)
			{
				this._controller = controller;
			}

			public override bool ShouldAdjustSize (NSSplitView splitView, NSView view)
			{
				return !view.Subviews.Contains (_controller.svBottom);
			}
		}

		/// <summary>
		/// A queued transfer. Uploads use the constructor with a remote Parent, and downloads use
		/// the one with a LocalParent, so the other parent stays null. ID is the object's hash code
		/// wrapped as an nint, and it is the key that links the action to its TransferView row.
		/// </summary>
		private class OneDriveAction
		{
			public OneDriveActionType ActionType { get; set; }

			public OneDriveActionStatus ActionStatus { get; set; }

			public nint ID { get; private set; }

			public OneDriveNode Parent { get; }

			public string SourcePath { get; }
			public PathNode LocalParent { get; }

			public long Size { get; set; }

			public DateTime Time { get; private set; }

			public string UploadedFilename { get; set; }

			public string UploadedFullPath { get; set; }

			public OneDriveAction(OneDriveNode node, string path, OneDriveActionType actionType)
			{
				Parent = node;
				SourcePath = path;
				ActionStatus = OneDriveActionStatus.Queued;
				ActionType = actionType;
				Time = DateTime.Now;
				ID = new IntPtr(this.GetHashCode());
			}

			public OneDriveAction(PathNode localNode, string path, OneDriveActionType actionType)
			{
				LocalParent = localNode;
				SourcePath = path;
				ActionStatus = OneDriveActionStatus.Queued;
				ActionType = actionType;
				Time = DateTime.Now;
				ID = new IntPtr(this.GetHashCode());
			}
		}

		private class CCOutlineViewDataSource : NSOutlineViewDataSource
		{
			private readonly EmbeddedOneDriveViewController _controller;

			public CCOutlineViewDataSource(EmbeddedOneDriveViewController controller)
			{
				this._controller = controller;
			}

			/// <summary>
			/// The drop target must be a folder node. This tab's internal drag type is checked
			/// first and moves the items. Otherwise the local explorer's drag data, an archived
			/// array of path strings, is uploaded.
			/// </summary>
			public override bool AcceptDrop (NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				if (!(item is NSTreeNode nsTreeNode)) return false;

				if (!(nsTreeNode.RepresentedObject is OneDriveNode oneDriveNode) || oneDriveNode.Leaf) return false;

				var pasteData = info.DraggingPasteboard.GetDataForType (_controller.dndInternalDriveType);

				if (pasteData != null)
				{
					var nsArray = NSKeyedUnarchiver.UnarchiveObject(pasteData) as NSArray;
					if (nsArray == null) return false;

					var oneDriveItemInfo = Extensions.ToManagedArray<NSDictionary> (nsArray).Select(x => new OneDriveItemInformation(x)).ToArray();
					_controller.MoveRemote(oneDriveNode, oneDriveItemInfo);

					return true;
				}

				pasteData = info.DraggingPasteboard.GetDataForType (_controller.feLocalFileExplorer.DragUTI);

				if (pasteData != null)
				{
					var nsArray = NSKeyedUnarchiver.UnarchiveObject(pasteData) as NSArray;
					if (nsArray == null) return false;

					var pathsToUpload = Extensions.ToManagedArray<NSString> (nsArray).Select(x => x.ToString()).ToArray();

					_controller.UploadRemote(oneDriveNode, pathsToUpload);
					return true;
				}

				return false;
			}

			/// <summary>
			/// Returning false stops the drag from starting. This happens when any dragged node is
			/// the root or has no parent. The data goes to the dragging pasteboard only under the
			/// internal type.
			/// </summary>
			public override bool OutlineViewwriteItemstoPasteboard(NSOutlineView outlineView, NSArray items, NSPasteboard pboard)
			{
				var treeNodes = Extensions.ToManagedArray<NSTreeNode>(items);
				if (treeNodes == null) return false;

				var nodes = treeNodes.Select(x => x.RepresentedObject as OneDriveNode).Where(x => x != null).ToArray();
				if (nodes.Any(x => x.IsRoot || x.Parent == null))
					return false;

				var oneDriveInfoArray = nodes.Select(x => new OneDriveItemInformation(x.ID, x.Parent.ID, x.Name, x.Path, x.Leaf)).ToArray();

				var nsData = NSKeyedArchiver.ArchivedDataWithRootObject(NSArray.FromNSObjects(oneDriveInfoArray.Select(x => x.GetDictionary()).ToArray()));
				pboard.SetDataForType(nsData, _controller.dndInternalDriveType);
				return true;
			}

			/// <summary>
			/// Shows Move for drags from this tab's outline and Copy for local files, and only over
			/// a non-leaf node.
			/// </summary>
			public override NSDragOperation ValidateDrop (NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				if (!(item is NSTreeNode nsTreeNode)) return NSDragOperation.None;

				if (!(nsTreeNode.RepresentedObject is FtpNode ftpNode) || ftpNode.Leaf) return NSDragOperation.None;

				if (info.DraggingPasteboard.GetDataForType (_controller.dndInternalDriveType) != null) {
					return NSDragOperation.Move;
				}

				if (info.DraggingPasteboard.GetDataForType(_controller.feLocalFileExplorer.DragUTI) != null) {
					return NSDragOperation.Copy;
				}

				return NSDragOperation.None;
			}
		}

		private class CCOutlineViewDelegate : NSOutlineViewDelegate
		{
			/// <summary>
			/// Chooses the cell view by column identifier, and any column other than name or date
			/// gets the size cell. The name cell binds its text, editable and enabled states to the
			/// node's Name and CanRename, so toggling CanRename switches inline editing on and off.
			/// </summary>
			public override NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				if (!(item is NSTreeNode nsTreeNode)) return new NSView();

				if (!(nsTreeNode.RepresentedObject is OneDriveNode oneDriveNode)) return new NSView();

				if (tableColumn.Identifier == "OneDriveNameColumn")
				{
					var view = (NSTableCellView) outlineView.MakeView("OneDriveNameCellView", this);
					view.TextField.Delegate = new CCTextDelegate(oneDriveNode);
					view.TextField.Bind(new NSString ("value"), oneDriveNode, "Name", ObjectHelper.NSDictionaryEmpty);
					view.TextField.Bind(new NSString ("editable"), oneDriveNode, "CanRename", ObjectHelper.NSDictionaryEmpty);
					view.TextField.Bind(new NSString ("enabled"), oneDriveNode, "CanRename", ObjectHelper.NSDictionaryEmpty);
					view.ImageView.Bind(new NSString ("image"), oneDriveNode, "ImageNSData", ObjectHelper.NSDictionaryEmpty);

					return view;
				}

				if (tableColumn.Identifier == "OneDriveDateColumn")
				{
					var view = (NSTableCellView) outlineView.MakeView("OneDriveDateCellView", this);
					view.TextField.Bind(new NSString ("value"), oneDriveNode, "Date", ObjectHelper.NSDictionaryEmpty);
					return view;
				}

				var sizeView = (NSTableCellView) outlineView.MakeView("OneDriveSizeCellView", this);
				sizeView.TextField.Bind(new NSString ("value"), oneDriveNode, "Size", ObjectHelper.NSDictionaryEmpty);
				return sizeView;
			}

			/// <summary>
			/// Loads children lazily. A node flagged RefreshOnExpand is refreshed on its first
			/// expansion, and the flag is then cleared so later expansions reuse the loaded
			/// children.
			/// </summary>
			public override bool ShouldExpandItem(NSOutlineView outlineView, NSObject item)
			{
				if (!(item is NSTreeNode nsTreeNode)) return false;

				if (!(nsTreeNode.RepresentedObject is OneDriveNode oneDriveNode)) return false;

				if (oneDriveNode.RefreshOnExpand)
				{
					oneDriveNode.RefreshChildren();
					oneDriveNode.RefreshOnExpand = false;
				}

				return true;
			}
		}

		private class CCMenuDelegate : NSMenuDelegate
		{
			private readonly EmbeddedOneDriveViewController _controller;

			public CCMenuDelegate(EmbeddedOneDriveViewController controller)
			{
				this._controller = controller;
			}

			public override void MenuWillHighlightItem (NSMenu menu, NSMenuItem item)
			{

			}

			public override void MenuWillOpen(NSMenu menu)
			{
				// Recomputed every time the menu opens, so the menu state follows the row that was
				// just right-clicked.
				_controller.SelectionContainsRoot = _controller.selectedNodes.Any(x => x.IsRoot);
				_controller.HasRemoteSelection = _controller.selectedNodes.Length != 0;
				_controller.RemoteClickedRowIsDirectory = (_controller.clickedNode != null) && !_controller.clickedNode.Leaf;
				_controller.CanMoveRemote = _controller.HasPasteRemoteContent();
				_controller.CanPasteRemote = _controller.CanMoveRemote || _controller.HasPasteLocalContent();
			}
		}

		private class CCTextDelegate : NSTextFieldDelegate
		{
			private readonly OneDriveNode _node;

			public CCTextDelegate(OneDriveNode node)
			{
				this._node = node;
			}

			/// <summary>
			/// Ends rename mode for the node, which the bindings turn into a non-editable field.
			/// </summary>
			public override void EditingEnded(NSNotification notification)
			{
				_node.CanRename = false;
			}
		}

		#endregion
	}

	/// <summary>
	/// Carries a remote item's identity and path through the pasteboard. The dictionary constructor
	/// leaves a property null when its key is missing or holds something other than an NSString,
	/// and a null dictionary leaves every property null. The key fields it reads are instance field
	/// initializers, which C# runs before the constructor body, so they are already set.
	/// </summary>
	internal class OneDriveItemInformation
	{
		public OneDriveItemInformation(string id, string parentId, string name, string path, bool isLeaf)
		{
			ID = id;
			ParentID = parentId;
			Name = name;
			Path = path;
			IsLeaf = isLeaf;
		}

		public OneDriveItemInformation(NSDictionary dictionary)
		{
			if (dictionary == null)
				return;

			if (dictionary.ContainsKey(IDDictKey))
			{
				if (dictionary[IDDictKey] is NSString id)
				{
					ID = id.ToString();
				}
			}

			if (dictionary.ContainsKey(ParentIDDictKey))
			{
				if (dictionary[ParentIDDictKey] is NSString parentId)
				{
					ParentID = parentId;
				}
			}

			if (dictionary.ContainsKey(NameDictKey))
			{
				if (dictionary[NameDictKey] is NSString name)
				{
					Name = name;
				}
			}

			if (dictionary.ContainsKey(PathDictKey))
			{
				if (dictionary[PathDictKey] is NSString path)
				{
					Path = path;
				}
			}
		}

		public string ID { get; private set; }
		public string ParentID { get; private set; }
		public string Name { get; private set; }
		public string Path { get; private set; }
		public bool IsLeaf { get; private set; }

		public readonly NSString IDDictKey = new NSString("ID");
		public readonly NSString NameDictKey = new NSString("Name");
		public readonly NSString ParentIDDictKey = new NSString("ParentID");
		public readonly NSString PathDictKey = new NSString("Path");

		/// <summary>
		/// Stores four keys only. IsLeaf is not written, so an item rebuilt from this dictionary
		/// always has IsLeaf false.
		/// </summary>
		public NSDictionary GetDictionary()
		{
			NSObject[] values = {new NSString(ID), new NSString(ParentID), new NSString(Name), new NSString(Path)};
			NSObject[] keys = {IDDictKey, ParentIDDictKey, NameDictKey, PathDictKey};
			return NSDictionary.FromObjectsAndKeys(values, keys);
		}
	}
}
