/*
 * Embeds an Amazon S3 browser: a local file explorer beside an outline view of buckets, folders
 * and objects held in an NSTreeController. Setup builds the S3 client and a root node. Refreshing
 * the root lists buckets, and refreshing any other node lists the objects under its key prefix,
 * grouping deeper keys into folder nodes. Copy, cut, paste and drag between remote nodes go
 * through a pasteboard type unique to this instance and holding "bucket/key" paths; local items
 * are uploaded and remote items downloaded. Network work runs in Task.Run, and dialogs and node
 * refreshes are sent back through ThreadManager.Invoke.
 */
using System;
using System.IO;
using System.Collections.Generic;
using AppKit;
using ObjCRuntime;
using Foundation;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Amazon.S3;
using Amazon;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using System.Linq;
using Amazon.S3.Model;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	#region Constructors / Generated / Fields
	/// <summary>
	/// The registered name binds this class to the view controller defined in the nib, and the
	/// handle constructor is the one the runtime uses when loading it.
	/// </summary>
	[Register("EmbeddedS3ViewController")]
	public class EmbeddedS3ViewController : BaseEmbeddedViewController
	{
		private const string S3DragType = "com.daldevel.amazons3.drag";

		private const string S3PasteType = "com.daldevel.amazons3.paste";

		/// <summary>
		/// A GUID made per controller instance, so the pasteboard type built from it is recognised
		/// only by this instance's outline view and local explorer.
		/// </summary>
		private readonly string pasteboardId = Guid.NewGuid().ToString();

		private readonly NSImage folderIcon = NSImage.ImageNamed(NSImageName.Folder);

		#region Constructors

		public EmbeddedS3ViewController (nint handle) : base (handle)
		{
		}

		public EmbeddedS3ViewController (EmbeddedConnectionResult embeddedConnectionResult) : base (embeddedConnectionResult, "EmbeddedS3ViewController")
		{
		}

		#endregion

		#region Outlets

		[Outlet]
		private Client.FileExplorerView feLocalFileExplorer { get; set; }

		[Outlet]
		private Client.Controls.RDMOutlineView ovRemoteFiles { get; set; }

		[Outlet]
		private NSMenu ovRemoteMenu { get; set; }

		[Outlet]
		private NSTreeController tcRemoteFiles { get; set; }

		#endregion

		#region Actions

		/// <summary>
		/// Puts the selected objects' formatted paths on the pasteboard for a later paste or move;
		/// nothing is copied on the server here.
		/// </summary>
		[Action("mnuCopyClick:")]
		private void OnCopy(NSObject sender)
		{
			var nodes = SelectedRemoteNodes;
			if (nodes == null || nodes.Length == 0)
			{
				return;
			}

			// A node with no parent is the root and a node whose parent has no parent is a bucket,
			// so only objects and folders inside a bucket can be copied; one such node in the
			// selection cancels the whole copy.
			if (nodes.Any(x => x.IsRoot || x.Parent == null || x.Parent.Parent == null))
			{
				return;
			}

			List<string> paths = new List<string>();
			foreach (FtpNode node in nodes)
			{
				if (node.Parent != null)
				{
					paths.Add(node.FormattedFolderPath);
				}
			}

			if (paths.Count <= 0)
			{
				return;
			}

			FileHelper.CopyPaths(paths.ToArray(), remotePasteboardType);
		}
		
		/// <summary>
		/// Deleting a bucket is allowed (its path has no key part, which DeleteRemoteFile treats as
		/// "whole bucket"), but a selection that includes the root is ignored.
		/// </summary>
		[Action("mnuDeleteClick:")]
		private void OnDelete(NSObject sender)
		{
			var nodes = SelectedRemoteNodes;
			if (nodes == null || nodes.Length < 1)
			{
				return;
			}

			if (nodes.Any(x => x.IsRoot))
			{
				return;
			}

			DeleteNodes(nodes);
		}
		
		/// <summary>
		/// Prefers the right-clicked row and falls back to the first selected node; the target must
		/// be a folder or bucket, and the paste runs as a cut so the sources are deleted after
		/// copying.
		/// </summary>
		[Action("mnuMoveClick:")]
		private void OnMove(NSObject sender)
		{
			FtpNode node = RemoteClickedRow;
			if (node == null)
			{
				var nodes = SelectedRemoteNodes;
				if (nodes.Length > 0)
				{
					node = nodes[0];
				}
			}

			if (node == null || node.Leaf || node.IsRoot)
			{
				return;
			}

			if (NSPasteboard.GeneralPasteboard.GetDataForType(remotePasteboardType) != null)
			{
				CheckPasteRemote(node, true);
			}
		}
		
		/// <summary>
		/// Available only when the root is in the selection; after the settings dialog returns OK
		/// it switches the client to the chosen region, creates the bucket and reloads the root's
		/// children.
		/// </summary>
		[Action("mnuNewContainerClick:")]
		private void OnNewContainer(NSObject sender)
		{
			FtpNode[] nodes = SelectedRemoteNodes;
			if (nodes == null || nodes.Length < 1)
			{
				return;
			}

			FtpNode node = nodes.FirstOrDefault(x => x.IsRoot);
			if (node == null)
			{
				return;
			}

			S3BucketSettingsViewController view = new S3BucketSettingsViewController(S3Connection.S3Provider);
			if (view.ShowDialog(View.Window) == DialogResult.OK)
			{
				var regionEnpoint = S3Manager.GetAwsRegionFromEndpoint(view.Region);				
				// Amazon buckets are created against the endpoint of their region, so the client
				// is rebuilt for that region first; ReloadAmazonS3Client on the next root refresh
				// returns it to the connection's settings.
				UpdateS3ClientRegion(regionEnpoint);
				S3Manager.CreateBucket(Connection.S3, amazonS3, view.Name, view.Region);
				node.RefreshChildren();
			}
		}

		/// <summary>
		/// Creates an empty folder marker under the first selected node after asking for a name; an
		/// empty or cancelled name does nothing.
		/// </summary>
		[Action("mnuNewFolderClick:")]
		private void OnNewFolder(NSObject sender)
		{
			FtpNode[] nodes = SelectedRemoteNodes;
			if (nodes == null || nodes.Length < 1)
			{
				return;
			}

			FtpNode node = nodes[0];
			if (node == null)
			{
				return;
			}

			string name = Kernel.UIService.ShowTextFieldDialog(Properties.UIResources.mnuNewFolder, null, null);
			if (string.IsNullOrEmpty(name))
			{
				return;
			}

			// The key is the node's path within its bucket plus the name and a slash, e.g. node
			// "photos/2020/" with name "trip" gives bucket "photos" and key "2020/trip/".
			string newPath = GetBucketPath(node) + name + "/";
			if (AddNewFolder(GetBucketName(node), newPath))
			{
				node.RefreshChildren();
			}
		}
		
		/// <summary>
		/// Pastes onto the first selected folder or bucket, never onto the root or a file.
		/// </summary>
		[Action("mnuPasteClick:")]
		private void OnPaste(NSObject sender)
		{
			FtpNode[] nodes = SelectedRemoteNodes;
			if (nodes == null || nodes.Length < 1)
			{
				return;
			}

			FtpNode node = nodes[0];
			if (node == null || node.Leaf || node.IsRoot)
			{
				return;
			}

			// Local and remote pasteboard data are checked independently, so when both are present
			// the local upload and the remote copy both start.
			if (NSPasteboard.GeneralPasteboard.GetDataForType(feLocalFileExplorer.PasteboardType) != null)
			{
				PasteDataLocal(node);
			}

			if (NSPasteboard.GeneralPasteboard.GetDataForType(remotePasteboardType) != null)
			{
				CheckPasteRemote(node, false);
			}
		}
		
		[Action("mnuRefreshClick:")]
		private void OnRefresh(NSObject sender)
		{
			FtpNode[] nodes = SelectedRemoteNodes;
			if (nodes == null || nodes.Length < 1)
			{
				return;
			}

			nodes.ForEach(x => x.RefreshChildren());
		}
		
		/// <summary>
		/// Finds the clicked node's visible row and turns on editing of its name cell; the new name
		/// arrives later through the node's rename event, handled by OnRenameRemote.
		/// </summary>
		[Action("mnuRenameClick:")]
		private void OnRename(NSObject sender)
		{
			var rowIndex = GetRowIndexByPath(RemoteClickedRow.Path);
			if (rowIndex > -1)
			{
				var node = ovRemoteFiles.ItemAtRow(rowIndex) as NSTreeNode;
				var representedObject = node?.RepresentedObject as FtpNode;
				if (representedObject != null)
				{
					// The cell's editable binding follows canRename, so it must be true before
					// EditColumn; RemoteNameTextFieldDelegate sets it back to false when editing
					// ends.
					representedObject.CanRename = true;
					ovRemoteFiles.EditColumn(0, rowIndex, new NSEvent(), true);
				}
			}

		}

		#endregion

		#region Dispose / View first load

		/// <summary>
		/// Disposes each outlet and clears the field so a second call finds nulls and skips it.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (this.ovRemoteFiles != null)
			{
				this.ovRemoteFiles.Dispose();
				this.ovRemoteFiles = null;
			}

			if (this.ovRemoteMenu != null)
			{
				this.ovRemoteMenu.Dispose();
				this.ovRemoteMenu = null;
			}

			if (this.tcRemoteFiles != null)
			{
				this.tcRemoteFiles.Dispose();
				this.tcRemoteFiles = null;
			}

			if (this.feLocalFileExplorer != null)
			{
				this.feLocalFileExplorer.Dispose();
				this.feLocalFileExplorer = null;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Replaced by UpdateS3ClientRegion and ReloadAmazonS3Client, which dispose the old client
		/// first; background tasks read this field each time they call it.
		/// </summary>
		private IAmazonS3 amazonS3;

		private S3Connection S3Connection;

		private bool canMoveRemote;

		private bool canPasteRemote;

		private bool hasRemoteSelection;

		private bool remoteClickedRowIsDirectory;

		private bool selectionContainsBucket;

		private bool selectionContainsRoot;

		/// <summary>
		/// These exported properties back the context menu's bindings; each setter wraps the
		/// assignment in WillChangeValue/DidChangeValue so Key-Value Observing reports the new
		/// value to bound items. RemoteMenuDelegate sets them all each time the menu opens.
		/// </summary>
		[Export("canMoveRemote")]
		public bool CanMoveRemote
		{
			get { return canMoveRemote; }
			set
			{
				this.WillChangeValue("canMoveRemote");
				canMoveRemote = value;
				this.DidChangeValue("canMoveRemote");
			}
		}

		[Export("canPasteRemote")]
		public bool CanPasteRemote
		{
			get { return canPasteRemote; }
			set
			{
				this.WillChangeValue("canPasteRemote");
				canPasteRemote = value;
				this.DidChangeValue("canPasteRemote");
			}
		}

		[Export("hasRemoteSelection")]
		public bool HasRemoteSelection
		{
			get { return hasRemoteSelection; }
			set
			{
				this.WillChangeValue("hasRemoteSelection");
				hasRemoteSelection = value;
				this.DidChangeValue("hasRemoteSelection");
			}
		}

		[Export("remoteClickedRowIsDirectory")]
		public bool RemoteClickedRowIsDirectory
		{
			get { return remoteClickedRowIsDirectory; }
			set
			{
				this.WillChangeValue("remoteClickedRowIsDirectory");
				remoteClickedRowIsDirectory = value;
				this.DidChangeValue("remoteClickedRowIsDirectory");
			}
		}
		
		[Export("selectionContainsBucket")]
		public bool SelectionContainsBucket
		{
			get { return selectionContainsBucket; }
			set
			{
				this.WillChangeValue("selectionContainsBucket");
				selectionContainsBucket = value;
				this.DidChangeValue("selectionContainsBucket");
			}
		}
		
		[Export("selectionContainsRoot")]
		public bool SelectionContainsRoot
		{
			get { return selectionContainsRoot; }
			set
			{
				this.WillChangeValue("selectionContainsRoot");
				selectionContainsRoot = value;
				this.DidChangeValue("selectionContainsRoot");
			}
		}

		/// <summary>
		/// Exposes the base view as EmbeddedS3View; the cast throws if the nib supplies another
		/// view type.
		/// </summary>
		public new EmbeddedS3View View => (EmbeddedS3View)base.View;

		/// <summary>
		/// Drag type for remote items; it yields the same string as remotePasteboardType, so
		/// dragged and copied remote paths are read the same way.
		/// </summary>
		private string pasteboardIdType
		{
			get { return $"{MyUTTypes.UTTypeIdentifier}.{pasteboardId}"; }
		}
		
		/// <summary>
		/// ClickedRow is -1 when no row was clicked (e.g. a keyboard shortcut), and it is checked
		/// against RowCount since it can refer to a row no longer shown.
		/// </summary>
		private bool RemoteClickedRowExists
		{
			get
			{
				if (ovRemoteFiles.ClickedRow > -1)
				{
					return ovRemoteFiles.ClickedRow < ovRemoteFiles.RowCount;
				}

				return false;
			}
		}
		
		private string remotePasteboardType
		{
			get { return $"{MyUTTypes.UTTypeIdentifier}.{pasteboardId}"; }
		}
		
		/// <summary>
		/// The node under the last right-click, or null when the click was outside the rows or the
		/// row's item is not an FtpNode.
		/// </summary>
		private FtpNode RemoteClickedRow
		{
			get
			{
				nint rowIndex = ovRemoteFiles.ClickedRow;
				if (rowIndex > -1)
				{
					if (rowIndex < ovRemoteFiles.RowCount)
					{
						return ovRemoteFiles.ItemAtRow(rowIndex) is NSTreeNode nsTreeNode ? nsTreeNode.RepresentedObject as FtpNode : null;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// When several rows are selected, or nothing was clicked, the tree controller's selection
		/// is used; otherwise only the clicked row is, so right-clicking an unselected row with one
		/// other row selected acts on the clicked row. Returns an empty array, never null.
		/// </summary>
		private FtpNode[] SelectedRemoteNodes
		{
			get
			{
				FtpNode[] result = new FtpNode[0];
				if (tcRemoteFiles.SelectedNodes != null && (tcRemoteFiles.SelectedNodes.Length > 1 || !RemoteClickedRowExists))
				{
					result = tcRemoteFiles.SelectedNodes.Select(x => x.RepresentedObject as FtpNode).ToArray();
				}
				else if (RemoteClickedRowExists)
				{
					FtpNode node = RemoteClickedRow;
					if (node != null)
					{
						result = new FtpNode[] { node };
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Root of the tree; its path is empty and its children are the bucket nodes built by
		/// OnRefreshRoot. GetNodeByPath starts its walk here.
		/// </summary>
		private FtpNode S3RootNode;

		#endregion

		#region Methods

		//Called when the NIB has been loaded, cannot have parameter
		public override void AwakeFromNib()
		{
			// Outlets are connected by this point, so the outline view and local explorer get
			// their delegates, drag types and keyboard actions here; Setup uses the same outlets
			// and must come after.
			base.AwakeFromNib();
			ovRemoteFiles.Delegate = new RemoteOutlineViewDelegate();
			ovRemoteFiles.DataSource = new RemoteOutlineViewDataSource(this);
			// Accepts drags from the local explorer (upload) and from this outline view itself
			// (remote move).
			ovRemoteFiles.RegisterForDraggedTypes(new string[] { feLocalFileExplorer.DragUTI, pasteboardIdType });
			ovRemoteMenu.Delegate = new RemoteMenuDelegate(this);

			// Each key action has a predicate deciding whether it is enabled: delete and copy need
			// a selection without the root, paste needs remote or local pasteboard data, and move
			// needs remote data.
			ovRemoteFiles.SetDeleteAction(OnDelete, () => SelectedRemoteNodes.Length != 0 && !SelectedRemoteNodes.Any(x => x.IsRoot));
			ovRemoteFiles.SetCopyAction(OnCopy, () => SelectedRemoteNodes.Length != 0 && !SelectedRemoteNodes.Any(x => x.IsRoot));
			ovRemoteFiles.SetPasteAction(OnPaste, () => (IsLocalRemoteDataPresent() || IsLocalDataPresent()) && SelectedRemoteNodes.Length != 0);
			ovRemoteFiles.SetMoveAction(OnMove, () => IsLocalRemoteDataPresent() && SelectedRemoteNodes.Length != 0);

			// Lets the local explorer accept remote items from this view, which
			// DownloadRemoteFiles then downloads into the drop or paste target.
			feLocalFileExplorer.RegisterForMoreDragTypes(new string[] { pasteboardIdType });
			feLocalFileExplorer.CanPasteFromOutside += OnCanPasteFromOutside;
			feLocalFileExplorer.PasteFromOutside += OnPasteFromOutside;
			feLocalFileExplorer.OnDragDrop += OnDragDrop;
			feLocalFileExplorer.OnValidateDrop += OnValidateDrop;
		}
		
		/// <summary>
		/// Returns false when base setup fails, when no S3 client can be built, or when building
		/// the tree throws; on success the tree holds a single expanded root and the local explorer
		/// shows the connection's local path.
		/// </summary>
		public override bool Setup(Business.Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (!base.Setup(connection, openConnectionMode))
			{
				return false;
			}

			S3Connection = connection.S3;
			amazonS3 = S3Manager.GetS3Client(S3Connection);
			if (amazonS3 == null)
			{
				return false;
			}

			try
			{
				// The root node is given the connection name as its title, an empty path and
				// OnRefreshRoot as its event handler.
				S3RootNode = new FtpNode(Connection.Name, string.Empty, Managers.ImageResources.SessionS3ConsoleSmall.ToNSImage(), new EventHandler(OnRefreshRoot));

				tcRemoteFiles.Content = new NSMutableArray();
				tcRemoteFiles.AddObject(S3RootNode);
				// Expanding row 0 goes through ShouldExpandItem, which refreshes the root on its
				// first expansion and so loads the buckets.
				ovRemoteFiles.ExpandItem(ovRemoteFiles.ItemAtRow(0));
				// An empty LocalPath falls back to the user's Desktop folder.
				feLocalFileExplorer.SetPath(string.IsNullOrEmpty(Connection.S3.LocalPath) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : Connection.S3.LocalPath, true);

				return true;
			}
			catch (Exception ex)
			{
				bool logged = Kernel.LogService.LogSilentError(ex);
				return false;
			}
		}

		/// <summary>
		/// Only Amazon connections are rebuilt, and only when the region's display name differs
		/// from the current client's; other providers keep their single endpoint.
		/// </summary>
		private void UpdateS3ClientRegion(S3Region region)
		{
			var regionEndpoint = S3Manager.GetRegionEndpointFromS3Region(region);
			if (S3Connection.S3Provider != S3ProviderType.Amazon || amazonS3.Config.RegionEndpoint.DisplayName == regionEndpoint.DisplayName)
			{
				return;
			}

			amazonS3.Dispose();
			amazonS3 = S3Manager.GetS3Client(S3Connection.AccessKeyId, S3Connection.SecretAccessKeyID, regionEndpoint);
		}

		private static string GetBucketName(FtpNode node)
		{
			return GetBucketName(node.Path);
		}
		
		/// <summary>
		/// The first path segment after trimming slashes, e.g. "/photos/2020/a.jpg" gives "photos";
		/// null or empty gives an empty string.
		/// </summary>
		private static string GetBucketName(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}

			path = path.Trim('/');
			string[] names = path.Split('/');
			if (names.Length < 1)
			{
				return string.Empty;
			}

			return names[0];
		}

		private static string GetBucketPath(FtpNode node)
		{
			return GetBucketPath(node.Path);
		}
		
		/// <summary>
		/// Everything after the first slash, e.g. "photos/2020/a.jpg" gives "2020/a.jpg", while
		/// "photos/" or "photos" gives an empty string, which delete code treats as the whole
		/// bucket.
		/// </summary>
		private static string GetBucketPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}

			path = path.TrimStart('/');
			int index = path.IndexOf('/');
			if (index < 0)
			{
				return string.Empty;
			}

			return path.Substring(index + 1);
		}

		/// <summary>
		/// A plain prefix test: true when newFolderPath starts with any listed path, e.g. "trip/"
		/// is covered by "trip/" already listed.
		/// </summary>
		private static bool IsParentSelected(IEnumerable<string> selectedPaths, string newFolderPath)
		{
			foreach (string path in selectedPaths)
			{
				if (newFolderPath.StartsWith(path))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Folders first and shallow before deep, so parents are created before their contents. The
		/// second sort is the primary key and the stable first sort orders each group, e.g.
		/// ["a/b/c.txt", "a/b/", "a/"] becomes ["a/", "a/b/", "a/b/c.txt"].
		/// </summary>
		private static string[] OrderDirectories(string[] paths)
		{
			if (paths == null)
			{
				return null;
			}

			var orderedPaths = paths.OrderBy(x => x.Count(f => f == '/'));
			return orderedPaths.OrderByDescending(x => x.EndsWith("/", StringComparison.Ordinal)).ToArray();
		}

		/// <summary>
		/// Reverse order for deletion: files first, then folders, deepest first, e.g. ["a/",
		/// "a/b/", "a/b/c.txt", "a/d.txt"] becomes ["a/b/c.txt", "a/d.txt", "a/b/", "a/"], so a
		/// folder marker goes only after what lies under it.
		/// </summary>
		private static string[] OrderDirectoriesDescending(string[] paths)
		{
			if (paths == null)
			{
				return null;
			}

			var orderedPaths = paths.OrderByDescending(x => x.Count(f => f == '/'));
			return orderedPaths.OrderBy(x => x.EndsWith("/", StringComparison.Ordinal)).ToArray();
		}

		private bool IsLocalDataPresent()
		{
			return (NSPasteboard.GeneralPasteboard.GetDataForType(feLocalFileExplorer.PasteboardType) != null);
		}

		private bool IsLocalRemoteDataPresent()
		{
			return (NSPasteboard.GeneralPasteboard.GetDataForType(remotePasteboardType) != null);
		}

		/// <summary>
		/// Server-side copy of one key; a source ending in "/" is a folder and is copied
		/// recursively. S3 errors go to S3Manager and other errors are logged; both give false.
		/// </summary>
		private bool CopyFileToFolder(string bucketNameSource, string sourceFilePath, string bucketNameDest, string destPath)
		{
			if (sourceFilePath == null || sourceFilePath.Length == 0 ||
			    destPath == null || destPath.Length == 0 ||
			    bucketNameSource == null || bucketNameSource.Length == 0)
			{
				return false;
			}

			try
			{
				if (sourceFilePath.EndsWith("/"))
				{
					return CopyFolderToFolder(bucketNameSource, sourceFilePath, bucketNameDest, destPath);
				}

				CopyObjectRequest request = new CopyObjectRequest
				{
					SourceBucket = bucketNameSource,
					SourceKey = sourceFilePath,
					DestinationBucket = bucketNameDest,
					DestinationKey = destPath,
				};

				var response = amazonS3.CopyObject(request);
				// A copy counts as done only when the response carries an ETag.
				return string.IsNullOrEmpty(response.ETag) == false;
			}
			catch (AmazonS3Exception ex)
			{
				S3Manager.ManageAmazonS3Exception(ex, "CopyFileToFolder");
				return false;
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
				return false;
			}
		}

		/// <summary>
		/// The destination must be a folder key ending in "/"; its marker chain is created first,
		/// then the source listing is replayed in folder-first order.
		/// </summary>
		private bool CopyFolderToFolder(string bucketNameSource, string sourceFilePath, string bucketNameDest, string destPath)
		{
			if (string.IsNullOrEmpty(bucketNameSource) ||
				string.IsNullOrEmpty(sourceFilePath) ||
				string.IsNullOrEmpty(destPath))
			{
				return false;
			}

			if (!destPath.EndsWith("/"))
			{
				return false;
			}

			if (!AddNewFolder(bucketNameDest, destPath))
			{
				return false;
			}

			// An empty listing returns false, so a source with no objects under its prefix, not
			// even its own marker, fails the whole copy.
			string[] folderContent = OrderDirectories(GetAllRemoteFiles(bucketNameSource, sourceFilePath));
			if (folderContent == null || folderContent.Length < 1)
			{
				return false;
			}

			foreach (string path in folderContent)
			{
				if (!string.Equals(path, sourceFilePath))
				{
					// The part of each key after the source prefix is appended to the destination,
					// e.g. source "docs/", destination "backup/docs/" maps "docs/x/y.txt" to
					// "backup/docs/x/y.txt".
					string newPath = Path.Combine(destPath, path.Substring(sourceFilePath.Length));
					if (path.EndsWith("/"))
					{
						if (!AddNewFolder(bucketNameDest, newPath))
						{
							return false;
						}
					}
					else if (!CopyFileToFolder(bucketNameSource, path, bucketNameDest, newPath))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Uploads local files and folders into a remote folder or bucket node in a background
		/// task; items come from the local explorer's pasteboard unless given by a drop, and names
		/// that don't exist on disk are skipped.
		/// </summary>
		private void PasteDataLocal(FtpNode fileNodeDestination, string[] items = null)
		{
			if (fileNodeDestination == null)
			{
				return;
			}

			if (fileNodeDestination.Leaf || fileNodeDestination.IsRoot)
			{
				return;
			}

			if (items == null)
			{
				items = FileHelper.GetPathsFromPasteboard(feLocalFileExplorer.PasteboardType);
			}

			if (items == null || items.Length < 1)
			{
				return;
			}

			Task task = Task.Run(() =>
			{
				// The destination's children are read once before the loop, so objects uploaded
				// during this run are not matched against later items.
				FtpNode[] children = fileNodeDestination.Children.ToManagedArray<FtpNode>();
				FileMovingAction action = FileMovingAction.Skip;
				bool applyToAll = false;

				foreach (string path in items)
				{
					bool isDirectory = false;
					string name = string.Empty;
					if (Directory.Exists(path))
					{
						isDirectory = true;
						name = new DirectoryInfo(path).Name;
					}
					else
					{
						if (!File.Exists(path))
						{
							continue;
						}

						isDirectory = false;
						name = Path.GetFileName(path);
					}

					FtpNode existingNode = children.FirstOrDefault(x => string.Equals(x.Name, name));
					if (existingNode != null)
					{
						// The existing node must lie inside a bucket; a match whose parent or
						// grandparent is missing (a bucket or the root) is skipped rather than
						// replaced.
						if (existingNode.Parent == null)
						{
							continue;
						}

						if (existingNode.Parent.Parent == null)
						{
							continue;
						}

						// The skip/stop/replace dialog runs on the UI thread and waits; "apply to
						// all" keeps the chosen action for the remaining conflicts, and a null
						// result counts as Stop.
						if (!applyToAll)
						{
							ISkipStopReplaceResult result = null;
							Managers.ThreadManager.Invoke(() =>
							{
								result = Kernel.UIService.ShowSkipStopReplace(existingNode.Path, true);
							}, false);

							applyToAll = result != null && result.ApplyToAll;
							action = result == null ? FileMovingAction.Stop : result.Action;
						}

						if (action == FileMovingAction.Stop)
						{
							break;
						}

						if (action == FileMovingAction.Skip)
						{
							continue;
						}

						// Replace deletes the existing remote object first and skips the item if
						// that fails.
						if (!DeleteRemoteFiles(GetBucketName(existingNode), GetBucketPath(existingNode)))
						{
							continue;
						}
					}

					if (isDirectory)
					{
						bool uploaded = UploadLocalFolder(path, GetBucketName(fileNodeDestination), GetBucketPath(fileNodeDestination));
					}
					else
					{
						bool uploaded = UploadLocalFile(path, GetBucketName(fileNodeDestination), GetBucketPath(fileNodeDestination));
					}
				}

				fileNodeDestination.RefreshChildren();
			});
		}

		private bool UploadLocalFolder(string localPath, string bucketName, string bucketPath)
		{
			return false;
		}

		/// <summary>
		/// Uploads one file under the bucket path; an empty bucket path is allowed and puts the
		/// file at the bucket's top level, but a null one is refused.
		/// </summary>
		private bool UploadLocalFile(string localPath, string bucketName, string bucketPath)
		{
			if (string.IsNullOrEmpty(localPath))
			{
				return false;
			}

			if (string.IsNullOrEmpty(bucketName) || bucketPath == null)
			{
				return false;
			}

			if (!File.Exists(localPath))
			{
				return false;
			}

			// e.g. bucket path "2020/" and "/Users/x/a.jpg" give key "2020/a.jpg".
			string key = Path.Combine(bucketPath, Path.GetFileName(localPath));

			try
			{
				var putObjectRequest = new PutObjectRequest
				{
					FilePath = localPath, BucketName = bucketName, Key = key
				};

				var response = amazonS3.PutObject(putObjectRequest);
				return true;
			}
			catch (AmazonS3Exception ex)
			{
				S3Manager.ManageAmazonS3Exception(ex, "UploadLocalFile");
				return false;
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
				return false;
			}
		}
		
		/// <summary>
		/// Creates a zero-byte marker for every level, e.g. "a/b/c/" puts "a/", "a/b/" and
		/// "a/b/c/"; text after the last slash makes no marker, and the walk stops at the first
		/// failed put. An empty path sends no request.
		/// </summary>
		private bool AddNewFolder(string bucketName, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return true;
			}

			string separator = "/";
			string remainingPath = path;
			string currentPath = string.Empty;
			while (remainingPath.Contains(separator))
			{
				currentPath += remainingPath.Substring(0, remainingPath.IndexOf(separator, StringComparison.InvariantCulture) + 1);
				remainingPath = remainingPath.Remove(0, remainingPath.IndexOf(separator, StringComparison.InvariantCulture) + 1);
				if (!CreateRemoteFolder(bucketName, currentPath))
				{
					break;
				}
			}

			return true;
		}

		/// <summary>
		/// A folder on S3 is an empty object whose key ends in "/"; the caller's key is written as
		/// given.
		/// </summary>
		private bool CreateRemoteFolder(string bucketName, string path)
		{
			if (bucketName == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			try
			{
				var putObjectRequest = new PutObjectRequest
				{
					BucketName = bucketName, Key = path, ContentBody = ""
				};

				var response = amazonS3.PutObject(putObjectRequest);
				return true;
			}
			catch (AmazonS3Exception ex)
			{
				S3Manager.ManageAmazonS3Exception(ex, "AddNewFolder");
				return false;
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
				return false;
			}
		}

		/// <summary>
		/// Copies remote items (as "bucket/key" paths) into a folder or bucket node and, for a cut,
		/// deletes each source after a successful copy; the work runs in a background task and then
		/// refreshes the touched nodes.
		/// </summary>
		private void CheckPasteRemote(FtpNode fileNodeDestination, bool isCut, string[] items = null)
		{
			if (fileNodeDestination == null || fileNodeDestination.IsRoot)
			{
				return;
			}

			if (items == null)
			{
				items = FileHelper.GetPathsFromPasteboard(remotePasteboardType);
			}

			if (items == null || items.Length < 1)
			{
				return;
			}

			Task task = Task.Run(() =>
			{
				List<FtpNode> nodesToRefresh = new List<FtpNode>();
				string bucketPathDest = GetBucketPath(fileNodeDestination.Path);
			
				foreach (string fileName in items)
				{
					// The target key is the destination path plus the item's last name, e.g.
					// destination "photos/2020/" with item "photos/old/" gives "2020/old/", and
					// "photos/old/a.jpg" gives "2020/a.jpg".
					string bucketPathSrc = bucketPathDest;
					if (fileName.EndsWith("/", StringComparison.InvariantCulture))
					{
						bucketPathSrc = Path.Combine(bucketPathSrc, new DirectoryInfo(fileName).Name) + "/";
					}
					else
					{
						bucketPathSrc = Path.Combine(bucketPathSrc, Path.GetFileName(fileName));
					}
					
					string bucketName = GetBucketName(fileName);
					string bucketPath = GetBucketPath(fileName);

					// A cut folder is not moved into itself or its own subtree in the same bucket:
					// cutting "photos/old/" onto "photos/old/sub/" targets "old/sub/old/", which
					// starts with "old/", so it is skipped.
					if (isCut && bucketPath.EndsWith("/", StringComparison.Ordinal) &&
					    string.Equals(bucketName, GetBucketName(fileNodeDestination)) &&
					    bucketPathSrc.StartsWith(bucketPath, StringComparison.Ordinal))
					{
						continue;
					}

					if (CopyFileToFolder(bucketName, bucketPath, GetBucketName(fileNodeDestination), bucketPathSrc) && isCut)
					{
						if (DeleteRemoteFiles(bucketName, bucketPath))
						{
							// The source's parent node is found from its path, e.g.
							// "photos/old/a.jpg" gives "photos/old/"; each parent is refreshed
							// only once, after the loop.
							var nodeToRefresh = GetNodeByPath(Path.GetDirectoryName(fileName.TrimEnd('/')) + "/");
							if (nodeToRefresh != null && !nodesToRefresh.Contains(nodeToRefresh))
							{
								nodesToRefresh.Add(nodeToRefresh);
							}
						}
					}
				}

				foreach (var item in nodesToRefresh)
				{
					item.RefreshChildren();
				}

				fileNodeDestination.RefreshChildren();
			});
		}
		
		/// <summary>
		/// S3 has no rename, so the object or folder is copied to the new key in the same bucket
		/// and the old key is deleted; root and bucket nodes are refused.
		/// </summary>
		private bool RenameRemoteFile(FtpNode node, string newName)
		{
			if (node == null || node.Parent == null || node.Parent.Parent == null)
			{
				return false;
			}
			
			string bucket = GetBucketName(node);
			if (string.IsNullOrEmpty(bucket))
			{
				return false;
			}

			string bucketPath = GetBucketPath(node);
			if (string.IsNullOrEmpty(bucketPath))
			{
				return false;
			}
			
			if (string.IsNullOrEmpty(newName))
			{
				return false;
			}

			bool isDirectory = bucketPath.EndsWith("/", StringComparison.InvariantCulture);
			string correctedBucketPath = bucketPath.Trim('/');
			string bucketPathForFile = newName;
			// The new name replaces the last segment, e.g. "2020/a.jpg" renamed "b.jpg" gives
			// "2020/b.jpg", "2020/old/" renamed "new" gives "2020/new/", and a top-level "a.jpg"
			// gives "b.jpg".
			if (correctedBucketPath.Contains("/"))
			{
				bucketPathForFile = Path.Combine(correctedBucketPath.Substring(0, correctedBucketPath.LastIndexOf('/')), newName);
			}

			if (isDirectory)
			{
				bucketPathForFile += "/";
			}

			if (!CopyFileToFolder(bucket, bucketPath, bucket, bucketPathForFile))
			{
				return false;
			}

			DeleteRemoteFiles(bucket, bucketPath);
			node.Parent.RefreshChildren();
			return true;
		}
		
		/// <summary>
		/// Rebuilds the client from the connection's own settings, which discards any region chosen
		/// by UpdateS3ClientRegion.
		/// </summary>
		private void ReloadAmazonS3Client()
		{
			amazonS3.Dispose();
			amazonS3 = S3Manager.GetS3Client(S3Connection);
		}

		/// <summary>
		/// Asks for confirmation on the calling thread, then deletes in the background and
		/// refreshes each distinct parent once.
		/// </summary>
		private void DeleteNodes(FtpNode[] nodes)
		{
			if (nodes == null || nodes.Length < 1)
			{
				return;
			}

			if (UIHelper.ShowYesNoQuestion(Properties.MsgResources.AreYouSureYouWantToDeleteTheSelectedItems, false) == DialogResult.No)
			{
				return;
			}

			List<FtpNode> nodesToRefresh = new List<FtpNode>();
			Task.Run(() =>
			{
				foreach (FtpNode node in nodes)
				{
					if (node != null && node.Parent != null)
					{
						if (DeleteRemoteFiles(GetBucketName(node), GetBucketPath(node)))
						{
							FtpNode nodeToRefresh = node.Parent;
							if (nodeToRefresh != null)
							{
								if (!nodesToRefresh.Contains(nodeToRefresh))
								{
									nodesToRefresh.Add(nodeToRefresh);
								}
							}
						}
					}
				}

				foreach (FtpNode node in nodesToRefresh)
				{
					node.RefreshChildren();
				}
			});
		}
		
		/// <summary>
		/// For a folder key the contents are removed first, then DeleteRemoteFile removes the key
		/// itself; an empty key reaches DeleteRemoteFile and deletes the whole bucket.
		/// </summary>
		private bool DeleteRemoteFiles(string bucketName, string bucketPath)
		{
			if (string.IsNullOrEmpty(bucketName))
			{
				return false;
			}

			if (bucketPath.EndsWith("/", StringComparison.Ordinal))
			{
				bool result = DeleteRemoteFolder(bucketName, bucketPath);
			}

			return DeleteRemoteFile(bucketName, bucketPath);
		}

		/// <summary>
		/// Deletes every key under the folder prefix in deepest-first order, except the folder's
		/// own marker, which the caller deletes afterwards; stops at the first failure.
		/// </summary>
		private bool DeleteRemoteFolder(string bucketName, string bucketPath)
		{
			if (string.IsNullOrEmpty(bucketName))
			{
				return false;
			}

			if (!bucketPath.EndsWith("/", StringComparison.Ordinal))
			{
				return false;
			}

			string[] remoteFiles = OrderDirectoriesDescending(GetAllRemoteFiles(bucketName, bucketPath));
			if (remoteFiles == null || remoteFiles.Length < 1)
			{
				return false;
			}

			foreach (string path in remoteFiles)
			{
				if (!string.Equals(path, bucketPath))
				{
					if (!DeleteRemoteFile(bucketName, path))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// An empty path means a bucket: all its objects are deleted page by page with the listing
		/// marker, then the bucket itself. Otherwise a single key is deleted.
		/// </summary>
		private bool DeleteRemoteFile(string bucketName, string path)
		{
			try
			{
				if (string.IsNullOrEmpty(path))
				{
					var listRequest = new ListObjectsRequest { BucketName = bucketName };
					ListObjectsResponse listResponse;
					do
					{
						listResponse = amazonS3.ListObjects(listRequest);
						foreach (var entry in listResponse.S3Objects)
						{
							var deleteResponse = amazonS3.DeleteObject(new DeleteObjectRequest { BucketName = bucketName, Key = entry.Key });
						}

						listRequest.Marker = listResponse.NextMarker;
					} while (listResponse.IsTruncated);

					var request = new DeleteBucketRequest { BucketName = bucketName };
					var response = amazonS3.DeleteBucket(request);
					return true;
				}

				var deleteObjectRequest = new DeleteObjectRequest { BucketName = bucketName, Key = path };
				var deleteObjectResponse = amazonS3.DeleteObject(deleteObjectRequest);
				return true;

			}
			catch (AmazonS3Exception ex)
			{
				// Errors are handled through ThreadManager.Invoke because this runs inside
				// background tasks.
				Managers.ThreadManager.Invoke(() =>
				{
					S3Manager.ManageAmazonS3Exception(ex, "DeleteRemoteFile");
				}, false);
				return false;
			}
			catch (Exception ex)
			{
				Managers.ThreadManager.Invoke(() =>
				{
					LogManager.LogSilentError(ex);
				}, false);
				return false;
			}
		}

		private bool DownloadRemoteFolder(string bucketPath, string bucketName, string savedFolder)
		{
			return false;
		}

		/// <summary>
		/// Downloads one key into savedFolder under its last name; a missing key or a folder that
		/// doesn't exist shows the error message on the UI thread and returns false.
		/// </summary>
		private bool DownloadRemoteFile(string path, string bucketName, string savedFolder)
		{
			string errorMessage = Properties.MsgResources.UnableToDownloadTheFileSpace + Path.GetFileName(path);

			if (string.IsNullOrEmpty(path))
			{
				Managers.ThreadManager.Invoke(() =>
				{
					bool quesitoned = UIHelper.ShowQuestion(errorMessage);
				}, false);
				return false;
			}
			
			if (string.IsNullOrEmpty(savedFolder) || !Directory.Exists(savedFolder))
			{
				Managers.ThreadManager.Invoke(() =>
				{
					bool quesitoned = UIHelper.ShowQuestion(errorMessage);
				}, false);
				return false;
			}

			string savedFilename = Path.Combine(savedFolder, Path.GetFileName(path));

			try
			{
				GetObjectRequest request = new GetObjectRequest
				{
					BucketName = bucketName, Key = path
				};

				// The object is requested before the overwrite prompt, so the dialog is shown
				// while the response is open; Cancel disposes it unread.
				using (GetObjectResponse response = amazonS3.GetObject(request))
				using (Stream responseStream = response.ResponseStream)
				{
					if (File.Exists(savedFilename))
					{
						var dialogResult = DialogResult.Cancel;
						Managers.ThreadManager.Invoke(() =>
						{
							dialogResult = UIHelper.ShowMessage(Properties.MsgResources.ThisFileAlreadyExistsDoYouWantToOverwiteIt);
						}, false);
						
						if (dialogResult == DialogResult.Cancel)
						{
							return false;
						}
					}

					using (FileStream fileStream = new FileStream(savedFilename, FileMode.Create, FileAccess.Write))
					{
						byte[] buffer = new byte[32 * 1024];
						int bytesRead;

						// Copies in 32 KB chunks until Read returns 0; the final pass writes zero
						// bytes.
						do
						{
							bytesRead = responseStream.Read(buffer, 0, buffer.Length);
							fileStream.Write(buffer, 0, bytesRead);
						} while (bytesRead > 0);

						fileStream.Flush();
					}
				}

				return true;
			}
			catch (AmazonS3Exception ex)
			{
				Managers.ThreadManager.Invoke(() =>
				{
					S3Manager.ManageAmazonS3Exception(ex, "DownloadRemoteFile");
				}, false);
				return false;
			}
			catch (Exception ex)
			{
				Managers.ThreadManager.Invoke(() =>
				{
					bool logged = LogManager.LogSilentError(ex);
					bool quesitoned = UIHelper.ShowQuestion(errorMessage);
				}, false);
				return false;
			}
		}
		
		/// <summary>
		/// Downloads remote items into a local explorer node in the background; items come from the
		/// remote pasteboard unless supplied by a drop. Keys ending in "/" go to the folder
		/// download, others are downloaded one by one.
		/// </summary>
		private void DownloadRemoteFiles(PathNode fileNodeSource, string[] items = null)
		{
			if (fileNodeSource == null)
			{
				return;
			}

			if (items == null)
			{
				items = FileHelper.GetPathsFromPasteboard(remotePasteboardType);
			}

			if (items == null || items.Length < 1)
			{
				return;
			}

			Task.Run(() =>
			{
				foreach (string path in items)
				{
					if (string.IsNullOrEmpty(path))
					{
						continue;
					}

					if (path.EndsWith("/", StringComparison.InvariantCulture))
					{
						DownloadRemoteFolder(GetBucketPath(path), GetBucketName(path), fileNodeSource.Path);
					}
					else
					{
						bool result = DownloadRemoteFile(GetBucketPath(path), GetBucketName(path), fileNodeSource.Path);
					}
				}
				
				// The local node is refreshed on the UI thread once all items are processed.
				Managers.ThreadManager.Invoke(() =>
				{
					fileNodeSource.RefreshChildren();
				}, false);
			});
		}

		/// <summary>
		/// Walks down from the root, matching one more path segment at each level against the
		/// loaded children, e.g. "photos/old/a.jpg" looks for "photos/", then "photos/old/", then
		/// "photos/old/a.jpg". Returns null when a level isn't loaded and the root when the path is
		/// empty.
		/// </summary>
		private FtpNode GetNodeByPath(string path)
		{
			FtpNode result = S3RootNode;
			if (result == null)
			{
				return null;
			}

			bool isDirectory = path.EndsWith("/", StringComparison.Ordinal);
			path = path.TrimEnd('/');
			if (!string.IsNullOrEmpty(path))
			{
				string correctedPath = string.Empty;
				var splittedComponents = path.Split('/');
				for (int i = 0; i < splittedComponents.Length; i++)
				{
					string item = splittedComponents[i];
					// Every segment except the last is a folder and gets a slash; the last gets
					// one only when the original path ended in "/".
					if (isDirectory || i < splittedComponents.Length - 1)
					{
						item += "/";
					}

					correctedPath += item;
					FtpNode child = null;
					foreach (var node in result.Children.ToManagedArray<FtpNode>())
					{
						if (string.Equals(node.Path, correctedPath))
						{
							child = node;
							break;
						}
					}

					result = child;
					if (result == null)
					{
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Scans only the rows currently shown, so a node inside a collapsed folder gives -1.
		/// </summary>
		private int GetRowIndexByPath(string path)
		{
			int count = 0; 
			while (count < ovRemoteFiles.RowCount)
			{
				NSTreeNode nsTreeNode = ovRemoteFiles.ItemAtRow(count) as NSTreeNode;
				FtpNode task = nsTreeNode?.RepresentedObject as FtpNode;
				if (task != null && string.Equals(task.Path, path))
				{
					return count;
				}
				count++;
			}
		
			return -1;
		}

		/// <summary>
		/// The local explorer offers paste from outside only when remote paths are on the general
		/// pasteboard.
		/// </summary>
		private bool OnCanPasteFromOutside()
		{
			return IsLocalRemoteDataPresent();
		}

		/// <summary>
		/// A drop of remote items onto the local explorer downloads them into the target node; the
		/// data is an archived NSArray of "bucket/key" strings.
		/// </summary>
		private bool OnDragDrop(NSDraggingInfo info, PathNode node)
		{
			if (info == null || info.DraggingPasteboard == null)
			{
				return false;
			}

			var localUrlNSData = info.DraggingPasteboard.GetDataForType(pasteboardIdType);
			if (localUrlNSData == null)
			{
				return false;
			}

			NSArray nsArray = NSKeyedUnarchiver.UnarchiveObject(localUrlNSData) as NSArray;
			if (nsArray == null)
			{
				return false;
			}

			var items = nsArray.ToManagedArray<NSString>().Select(arg => arg.ToString()).ToArray();
			DownloadRemoteFiles(node, items);
			return true;
		}

		private void OnPasteFromOutside(PathNode node)
		{
			if (NSPasteboard.GeneralPasteboard.GetDataForType(remotePasteboardType) != null)
			{
				DownloadRemoteFiles(node);
			}
		}

		/// <summary>
		/// Drags from this instance's outline view are offered as copies into the local explorer.
		/// </summary>
		private NSDragOperation OnValidateDrop(NSDraggingInfo info)
		{
			if (info.DraggingPasteboard.GetDataForType(pasteboardIdType) != null)
			{
				return NSDragOperation.Copy;
			}

			return NSDragOperation.None;
		}

		/// <summary>
		/// Lists every key under a folder prefix, including the folder's own marker, following the
		/// listing marker until the response is no longer truncated; a key without a trailing slash
		/// yields an empty array.
		/// </summary>
		private string[] GetAllRemoteFiles(string bucketName, string bucketPath)
		{
			List<string> items = new List<string>();

			if (bucketPath.EndsWith("/", StringComparison.Ordinal))
			{
				ListObjectsRequest request = new ListObjectsRequest { BucketName = bucketName, Prefix = bucketPath };
				do
				{
					var response = amazonS3.ListObjects(request);
					foreach (var entry in response.S3Objects)
					{
						items.Add(entry.Key);
					}

					if (response.IsTruncated)
					{
						request.Marker = response.NextMarker;
					}
					else
					{
						request = null;
					}
				} while (request != null);
			}

			return items.ToArray();
		}

		#region action

		/// <summary>
		/// Lists the objects under a folder or bucket node in the background and turns them into
		/// its immediate children; the root and files are ignored. Whatever was gathered is applied
		/// in finally, so a failed listing still replaces the children with the partial result.
		/// </summary>
		private void OnRefresh(object sender, EventArgs e)
		{
			FtpNode node = sender as FtpNode;
			if (node == null || node.IsRoot || node.Leaf)
			{
				return;
			}

			Task task = Task.Run(() =>
			{
				List<FtpNode> threadMessages = new List<FtpNode>();
				try
				{
					string bucketName = GetBucketName(node);
					if (string.IsNullOrEmpty(bucketName))
					{
						return;
					}

					string bucketPath = GetBucketPath(node);
					if (bucketPath == null)
					{
						return;
					}
					
					// When the connection is limited to one bucket, nodes of other buckets are
					// left unlisted.
					if (!string.IsNullOrEmpty(Connection.S3.ForcedBucket))
					{
						if (Connection.S3.ForcedBucket != bucketName)
						{
							return;
						}
					}

					List<string> futureFoldersPath = new List<string>();
					
					ListObjectsRequest request = new ListObjectsRequest
					{
						BucketName = bucketName, Prefix = bucketPath
					};

					List<string> paths = new List<string>();

					do
					{
						var response = amazonS3.ListObjects(request);

						foreach (var item in response.S3Objects)
						{
							string path = item.Key;
							// Keys are made relative to the node's prefix; the folder's own marker
							// becomes empty and is skipped.
							if (path.StartsWith(bucketPath, StringComparison.InvariantCulture))
							{
								path = path.Remove(0, bucketPath.Length);
							}

							if (string.IsNullOrEmpty(path))
							{
								continue;
							}

							bool isDirectory = item.Key.EndsWith("/", StringComparison.InvariantCulture);

							// A slash before the end means the key lies deeper, so it is folded
							// into its first segment. With prefix "2020/", "trip/b.jpg" becomes
							// folder "trip/"; if "trip/" was already added, the prefix check below
							// drops it.
							int index = path.IndexOf("/", StringComparison.InvariantCulture);
							if (index > -1)
							{
								if (index < path.Length - 1)
								{
									string subFolderPath = path.Substring(0, index);
									if (IsParentSelected(paths, subFolderPath) || futureFoldersPath.Contains(subFolderPath))
									{
										continue;
									}

									futureFoldersPath.Add(subFolderPath);
									path = subFolderPath + "/";
									isDirectory = true;
								}
							}

							// Skips entries already represented by a folder in this listing.
							if (IsParentSelected(paths, path))
							{
								continue;
							}


							if (isDirectory)
							{
								paths.Add(path);
								// The node path joins bucket, prefix and relative name, e.g.
								// "photos/2020/trip/"; the displayed name has no trailing slash.
								threadMessages.Add(new FtpNode(path.TrimEnd('/'), Path.Combine(bucketName, bucketPath, path), folderIcon, node, new EventHandler(OnRefresh), new EventHandler<FtpNode.RenameEventArgs>(OnRenameRemote)));
							}
							else
							{
								string extension = Path.GetExtension(path);
								long length = item.Size;

								DateTime lastModif = DateTime.MinValue;
								try
								{
									lastModif = item.LastModified;
								}
								catch (Exception)
								{
								}
								
								threadMessages.Add(new FtpNode(path, Path.Combine(bucketName, bucketPath, path), NSWorkspace.SharedWorkspace.IconForFileType(extension), node, length, FormatManager.FormatDate(lastModif, false), new EventHandler(OnRefresh), new EventHandler<FtpNode.RenameEventArgs>(OnRenameRemote)));
							}
						}

						if (response.IsTruncated)
						{
							request.Marker = response.NextMarker;
						}
						else
						{
							request = null;
						}
					} while (request != null);
				}
				catch (AmazonS3Exception ex)
				{
					Managers.ThreadManager.Invoke(() =>
					{
						S3Manager.ManageAmazonS3Exception(ex, "Refresh S3 node");
					}, false);
				}
				catch (Exception ex)
				{
					Managers.ThreadManager.Invoke(() =>
					{
						bool logged = LogManager.LogSilentError(ex);
					}, false);
				}
				finally
				{
					// Children are replaced on the UI thread, where the tree controller is
					// updated.
					Managers.ThreadManager.Invoke(() =>
					{
						node.RefreshChildren(threadMessages.ToArray());
					}, false);
				}
			});
		}

		/// <summary>
		/// Rebuilds the client, then lists buckets in the background and makes a child of the root
		/// for each.
		/// </summary>
		private void OnRefreshRoot(object sender, EventArgs e)
		{
			ReloadAmazonS3Client();

			FtpNode rootNode = sender as FtpNode;
			if (rootNode == null || !rootNode.IsRoot)
			{
				return;
			}

			Task task = Task.Run(() =>
				{
					List<FtpNode> threadMessages = new List<FtpNode>();

					try
					{
						ListBucketsResponse response = amazonS3.ListBuckets();
						foreach (var bucket in response.Buckets)
						{
							if (!string.IsNullOrEmpty(Connection.S3.ForcedBucket))
							{
								if (Connection.S3.ForcedBucket != bucket.BucketName)
								{
									continue;
								}
							}
							
							// Each bucket's region is fetched for its title, e.g. "photos
							// (eu-west-1)"; when that request throws, the bucket gets no node.
							try
							{
								GetBucketLocationRequest locationRequest = new GetBucketLocationRequest();
								locationRequest.BucketName = bucket.BucketName;
								
								S3Region location = amazonS3.GetBucketLocation(locationRequest).Location;
								string title = string.IsNullOrEmpty(location.Value) ? bucket.BucketName : $"{bucket.BucketName} ({location.Value})";
								
								threadMessages.Add(new FtpNode(title, bucket.BucketName + "/", (NSImage)Daldevel.RemoteDesktopManager.Managers.ImageResources.S3BucketSmall, rootNode, new EventHandler(OnRefresh), new EventHandler<FtpNode.RenameEventArgs>(OnRenameRemote)));
							}
							catch
							{
							}
						}
					}
					catch (Exception ex)
					{
						LogManager.LogSilentError(ex);
					}
					finally
					{
						ThreadManager.Invoke(() =>
						{
							rootNode.RefreshChildren(threadMessages.ToArray());
						}, false);
					}
				});
		}

		/// <summary>
		/// A name already used by a sibling shows an error instead of renaming; either way the
		/// parent is refreshed afterwards.
		/// </summary>
		private void OnRenameRemote(object sender, FtpNode.RenameEventArgs e)
		{
			FtpNode node = sender as FtpNode;
			if (node == null || node.Parent == null)
			{
				return;
			}

			// Siblings are read on the calling thread before the background task starts.
			var haveSameName = node.Parent.Children.ToManagedArray<FtpNode>().Any(x => string.Equals(x.Name, e.NewName));

			Task task = Task.Run(() =>
			{
				if (haveSameName)
				{
					Managers.ThreadManager.Invoke(() => { UIHelper.ShowError(Properties.MsgResources.ThisNameAlreadyExists); }, false);
				}
				else
				{
					RenameRemoteFile(node, e.NewName);
				}

				node.Parent.RefreshChildren();
			});
		}

		#endregion

		#endregion

		#region Custom classes overriding abstract classes

		#region DataSource

		/// <summary>
		/// Handles dragging out of and dropping onto the remote outline view.
		/// </summary>
		private class RemoteOutlineViewDataSource : NSOutlineViewDataSource
		{
			private readonly EmbeddedS3ViewController parent;

			public RemoteOutlineViewDataSource(EmbeddedS3ViewController parent)
			{
				this.parent = parent;
			}

			/// <summary>
			/// Drops land only on folder or bucket nodes. Remote items from this instance are moved
			/// (cut paste), and local explorer items are uploaded.
			/// </summary>
			public override bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				if (info == null)
				{
					return false;
				}

				var nsTreeNode = item as NSTreeNode;
				if (nsTreeNode == null)
				{
					return false;
				}

				var node = nsTreeNode.RepresentedObject as FtpNode;
				if (node == null || node.Leaf)
				{
					return false;
				}

				var localUrlNSData = info.DraggingPasteboard.GetDataForType(parent.pasteboardIdType);
				if (localUrlNSData != null)
				{
					NSArray nsArray = NSKeyedUnarchiver.UnarchiveObject(localUrlNSData) as NSArray;
					if (nsArray == null)
					{
						return false;
					}

					var items = nsArray.ToManagedArray<NSString>().Select(arg => arg.ToString()).ToArray();
					parent.CheckPasteRemote(node, true, items);
					return true;
				}
				
				var remoteUrlNSData = info.DraggingPasteboard.GetDataForType(parent.feLocalFileExplorer.DragUTI);
				if (remoteUrlNSData != null)
				{
					NSArray nsArray = NSKeyedUnarchiver.UnarchiveObject(remoteUrlNSData) as NSArray;
					if (nsArray == null)
					{
						return false;
					}

					var items = nsArray.ToManagedArray<NSString>().Select(arg => arg.ToString()).ToArray();
					parent.PasteDataLocal(node, items);
					return true;
				}

				return false;
			}

			/// <summary>
			/// Starts a drag by archiving the dragged nodes' formatted paths under this instance's
			/// pasteboard type; a drag that includes the root or a bucket is refused.
			/// </summary>
			public override bool OutlineViewwriteItemstoPasteboard(NSOutlineView outlineView, NSArray items, NSPasteboard pboard)
			{
				if (items == null)
				{
					return false;
				}

				var nodes = items.ToManagedArray<NSTreeNode>();
				if (nodes == null)
				{
					return false;
				}

				FtpNode[] previousNodes = nodes.Select(x => x.RepresentedObject as FtpNode)
					.Where(ftpNode => ftpNode != null)
					.ToArray();

				if (previousNodes.Any(x => x.IsRoot || x.Parent == null || x.Parent.Parent == null))
				{
					return false;
				}

				object[] arr = previousNodes.Select(x => x.FormattedFolderPath).ToArray();
				NSData data = NSKeyedArchiver.ArchivedDataWithRootObject(NSArray.FromObjects(arr));
				bool result = pboard.SetDataForType(data, parent.pasteboardIdType);

				return true;
			}

			/// <summary>
			/// Drops on the root (no parent) and on files are refused; remote items are shown as a
			/// move and local files as a copy.
			/// </summary>
			public override NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				var nsTreeNode = item as NSTreeNode;
				if (nsTreeNode == null)
				{
					return NSDragOperation.None;
				}

				var node = nsTreeNode.RepresentedObject as FtpNode;
				if (node == null || node.Parent == null || node.Leaf)
				{
					return NSDragOperation.None;
				}

				if (info.DraggingPasteboard.GetDataForType(parent.pasteboardIdType) != null)
				{
					return NSDragOperation.Move;
				}

				if (info.DraggingPasteboard.GetDataForType(parent.feLocalFileExplorer.DragUTI) != null)
				{
					return NSDragOperation.Copy;
				}

				return NSDragOperation.None;
			}
		}

		#endregion

		#region WillDisplayCell

		/// <summary>
		/// Builds cells bound to FtpNode keys, supplies custom row views and loads children lazily
		/// on first expansion.
		/// </summary>
		private class RemoteOutlineViewDelegate : NSOutlineViewDelegate
		{
			public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				var treeNode = item as NSTreeNode;
				if (treeNode == null)
				{
					return new NSView();
				}

				FtpNode node = treeNode.RepresentedObject as FtpNode;
				if (node == null)
				{
					return new NSView();
				}

				// The name cell's value, editability and image follow the node through bindings,
				// so a rename or refresh shows without reloading the row; the size column binds
				// "size" and any other column binds "dateModified".
				if (tableColumn.Identifier == @"name")
				{
					NSTableCellView view = (NSTableCellView)outlineView.MakeView("name_cell", this);
					view.TextField.Delegate = new RemoteNameTextFieldDelegate(node);
					view.TextField.Bind(new NSString("value"), node, "title", ObjectHelper.NSDictionaryEmpty);
					view.TextField.Bind(new NSString("editable"), node, "canRename", ObjectHelper.NSDictionaryEmpty);
					view.TextField.Bind(new NSString("selectable"), node, "canRename", ObjectHelper.NSDictionaryEmpty);
					view.ImageView.Bind(new NSString("image"), node, "imageSelected", ObjectHelper.NSDictionaryEmpty);

					return view;
				}

				if (tableColumn.Identifier == @"size")
				{
					NSTableCellView view = (NSTableCellView)outlineView.MakeView("cell_right", this);
					view.TextField.Bind(new NSString("value"), node, "size", ObjectHelper.NSDictionaryEmpty);

					return view;
				}

				NSTableCellView view2 = (NSTableCellView)outlineView.MakeView("cell_right", this);
				view2.TextField.Bind(new NSString("value"), node, "dateModified", ObjectHelper.NSDictionaryEmpty);

				return view2;
			}

			public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
			{
				return new RemoteTableRowView();
			}

			public override bool ShouldExpandItem(NSOutlineView outlineView, NSObject item)
			{
				var nsTreeNode = item as NSTreeNode;
				if (nsTreeNode == null)
				{
					return false;
				}

				var node = nsTreeNode.RepresentedObject as FtpNode;
				if (node == null)
				{
					return false;
				}

				// Loads children only on the first expansion; later expansions show what is
				// already loaded until an explicit refresh.
				if (node.RefreshOnExpand)
				{
					node.RefreshChildren();
					node.RefreshOnExpand = false;
				}

				return true;
			}
			
			/// <summary>
			/// Row view exposing a shouldWhiten flag, recomputed on every draw and reported to
			/// observers only when it changes.
			/// </summary>
			private class RemoteTableRowView : NSTableRowView
			{
				private bool shouldWhiten;
				[Export("shouldWhiten")]
				private bool ShouldWhiten
				{
					get { return this.shouldWhiten; }
					set
					{
						if (this.shouldWhiten != value)
						{
							this.WillChangeValue("shouldWhiten");
							this.shouldWhiten = value;
							this.DidChangeValue("shouldWhiten");
						}
					}
				}

				public override void DrawRect(CGRect dirtyRect)
				{
					// True only for a selected row in the outline view that has focus, in the key
					// window, while the application is active.
					ShouldWhiten = this.Selected && this.Window.FirstResponder == this.Superview && this.Window.IsKeyWindow && NSApplication.SharedApplication.Active;
					base.DrawRect(dirtyRect);
				}
			}
		}

		#endregion

		#region MenuDelegate

		/// <summary>
		/// Recomputes the menu's binding flags just before the context menu opens, from the current
		/// clicked row, selection and pasteboard.
		/// </summary>
		private class RemoteMenuDelegate : NSMenuDelegate
		{
			private readonly EmbeddedS3ViewController parent;

			public RemoteMenuDelegate(EmbeddedS3ViewController parent)
			{
				this.parent = parent;
			}

			public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
			{
			}

			public override void MenuWillOpen(NSMenu menu)
			{
				this.parent.SelectionContainsRoot = parent.SelectedRemoteNodes.Any(x => x.IsRoot);
				// A bucket is a node whose parent is the root, i.e. whose parent has no parent.
				parent.SelectionContainsBucket = parent.SelectedRemoteNodes.Any(x => x.Parent != null && x.Parent.Parent == null);
				parent.HasRemoteSelection = parent.SelectedRemoteNodes.Length != 0;
				parent.RemoteClickedRowIsDirectory = parent.RemoteClickedRow != null && !parent.RemoteClickedRow.Leaf;
				parent.CanMoveRemote = parent.IsLocalRemoteDataPresent();
				parent.CanPasteRemote = parent.CanMoveRemote || parent.IsLocalDataPresent();
			}
		}

		#endregion

		#region textboxDelegate


		/// <summary>
		/// Clears the node's canRename once editing ends, so the bound name field stops being
		/// editable until the next Rename.
		/// </summary>
		private class RemoteNameTextFieldDelegate : NSTextFieldDelegate
		{
			private readonly FtpNode node;

			public RemoteNameTextFieldDelegate(FtpNode node)
			{
				this.node = node;
			}

			public override void EditingEnded(NSNotification notification)
			{
				node.CanRename = false;
			}
		}

		#endregion
		#endregion
	}
	#endregion
}
