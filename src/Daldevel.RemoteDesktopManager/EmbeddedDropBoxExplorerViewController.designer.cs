using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using AppKit;
using Dropbox.Api.Files;
using Dropbox.Api;
using Dropbox.Api.Users;
using System.IO;
using ObjCRuntime;
using Daldevel.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedDropBoxExplorerViewController")]
    public class EmbeddedDropBoxExplorerViewController : BaseEmbeddedViewController
    {
	    private DropboxClient _client;

        public EmbeddedDropBoxExplorerViewController (nint handle) : base (handle)
        {
        }

        public EmbeddedDropBoxExplorerViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, RemoteEngine.DropBox)
        {
        }

	    private static readonly string LocalType = Kernel.AppIdentifier + "/localTree";

	    private static readonly string PreferredDropType = "public.data";

	    private static readonly string RemoteType = Kernel.AppIdentifier + "/remoteTree";

	    private static readonly string RemoteCopyType = Kernel.AppIdentifier + "/remoteCopy";

        public DropboxClient Client
        {
            get { return _client; }
            set { _client = value; }
        }

        public string LocalPath
        {
            get
            {
                return Directory.Exists(this.Connection.DropBox.LocalPath) ? (this.Connection.DropBox.LocalPath == string.Empty ? "/" : this.Connection.DropBox.LocalPath) : "/";
            }
        }

        public PathNode LocalRootNode
        {
            get { return new PathNode(this.LocalPath, this.LocalPath, NSImage.ImageNamed(NSImageName.Folder)); }
        }

        public new EmbeddedDropBoxExplorerView View
        {
            get { return (EmbeddedDropBoxExplorerView)base.View; }
        }

	    private bool LocalClickedNodeIsValid
	    {
		    get
		    {
			    if (ovLocalFiles.ClickedRow > -1)
			    {
				    return ovLocalFiles.ClickedRow < ovLocalFiles.RowCount;
			    }
                return false;
		    }
	    }

	    private bool RemoteClickedNodeIsValid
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

	    private PathNode LocalClickedNode
	    {
		    get
		    {
			    var index = ovLocalFiles.ClickedRow;

			    if (index > -1)
			    {
				    if (index < ovLocalFiles.RowCount)
				    {
					    var node = ovLocalFiles.ItemAtRow(index) as NSTreeNode;

					    return node?.RepresentedObject as PathNode;
				    }
			    }

			    return null;
		    }
	    }

	    private DropBoxNode RemoteClickedNode
	    {
		    get
		    {
			    var index = ovRemoteFiles.ClickedRow;

			    if (index > -1)
			    {
				    if (index < ovRemoteFiles.RowCount)
				    {
					    var node = ovRemoteFiles.ItemAtRow(index) as NSTreeNode;

					    return node?.RepresentedObject as DropBoxNode;
				    }
			    }

			    return null;
		    }
	    }

	    private PathNode[] LocalSelectedNodes
	    {
		    get
		    {
			    var selectedNodes = new PathNode[0];

			    if (tcLocalFiles.SelectedNodes != null && (tcLocalFiles.SelectedNodes.Length > 1 || !LocalClickedNodeIsValid))
			    {
				    selectedNodes = tcLocalFiles.SelectedNodes.Select(t => t.RepresentedObject as PathNode).ToArray();
			    }
			    else if (LocalClickedNodeIsValid)
			    {
				    var node = LocalClickedNode;
				    if (node != null)
				    {
					    selectedNodes = new[] { node };
				    }
			    }

			    return selectedNodes;
		    }
	    }

	    private DropBoxNode[] RemoteSelectedNodes
	    {
		    get
		    {
			    var selectedNodes = new DropBoxNode[0];

			    if (tcRemoteFiles.SelectedNodes != null && (tcRemoteFiles.SelectedNodes.Length > 1 || !RemoteClickedNodeIsValid))
			    {
				    selectedNodes = tcRemoteFiles.SelectedNodes.Select(t => t.RepresentedObject as DropBoxNode).ToArray();
			    }
			    else if (RemoteClickedNodeIsValid)
			    {
				    var node = RemoteClickedNode;
				    if (node != null)
				    {
					    selectedNodes = new[] { node };
				    }
			    }

			    return selectedNodes;
		    }
	    }

	    #region Override Methods

	    public override void AwakeFromNib()
	    {
		    base.AwakeFromNib();

            try
            {
                tcLocalFiles.InsertObject(LocalRootNode, NSIndexPath.FromIndex(0));
            }
            catch (Exception ex)
            {
                txtLogs.Value += ex + "\n\n";
            }

		    menuLocal.Delegate = new LocalMenuDelegate(this);
		    menuRemote.Delegate = new RemoteMenuDelegate(this);

		    ovLocalFiles.RegisterForDraggedTypes(new [] { LocalType, RemoteType });
		    ovRemoteFiles.RegisterForDraggedTypes(new [] { LocalType, RemoteType });

		    ovLocalFiles.Delegate = new LocalOutlineDelegate();
		    ovLocalFiles.DataSource = new LocalOutlineDataSource(this);

		    ovRemoteFiles.Delegate = new RemoteOutlineDelegate(this);
		    ovRemoteFiles.DataSource = new RemoteOutlineDataSource(this);

		    ovLocalFiles.Menu = menuLocal;
		    ovRemoteFiles.Menu = menuRemote;

            if (this.LoadingView())
                this.RefreshRemoteDirectory(null, false);
	    }

	    #endregion

	    private void BuildRemoteDirectoryTree(List<DropBoxNode> nodes, DropBoxNode node)
        {
			var children = node.Children;

		    for (nuint i = 0; i < children.Count; i++)
		    {
			    var childItem = children.GetItem<DropBoxNode>(i);
				if (childItem.ChildrenCount > 0)
			    {
					BuildRemoteDirectoryTree(nodes, childItem);
			    }
			    else
			    {
					nodes.Add(childItem);
			    }
		    }
        }

	    private bool PasteboardHasLocalData()
	    {
			return NSPasteboard.GeneralPasteboard.GetDataForType(PreferredDropType) != null;
	    }

	    private bool PasteboardHasRemoteData()
	    {
			return NSPasteboard.GeneralPasteboard.GetDataForType(RemoteCopyType) != null;
	    }

        private bool LoadingView()
        {
            try
            {
                this.Client = DropBoxManager.GetDropBoxClient(Connection.DropBox.UserToken);
                var currentAccountAsyncTask = Client.Users.GetCurrentAccountAsync();
                this.lblUserCreds.StringValue = currentAccountAsyncTask.Result.Name.DisplayName;
                return true;
            }
            catch (Exception ex)
            {
                lblUserCreds.StringValue = Daldevel.RemoteDesktopManager.Properties.UIResources.lblNotConnected;
                txtLogs.Value += ex + "\n\n";
                return false;
            }            
        }

        private void CopyRemoteFiles(string[] localpath, DropBoxNode remoteNode)
        {
            if (remoteNode == null)
            {
                return;
            }

            foreach (string path in localpath)
            {
                try
                {
                    var remote = FileUtils.Combine(remoteNode.Path, Path.GetFileName(path));
                    txtLogs.Value += "Moving: " + path + " to " + remote + " ... ";
                    Client.Files.CopyAsync(path, remote, false, false).Wait();
                    RefreshRemoteDirectory(remoteNode, false);

                    txtLogs.Value += "COMPLETE\n";
                }
                catch(Exception ex)
                {
                    txtLogs.Value += ex + "\n\n";
                }
            }
        }

        private void DownloadFile(PathNode parentNode = null, string[] filepath = null)
        {
            if(filepath != null)
            {
                foreach (var path in filepath)
                {
                    var remoteNode = GetRemoteNode(path);
                    var localPath = FileUtils.Combine(parentNode.Path, remoteNode.Name);
                    bool allow = true;

                    txtLogs.Value += "Downloading: " + path + " to " + localPath + " ... ";

                    if (File.Exists(localPath))
                    {
                        allow = (Kernel.UIService.ShowYesNoQuestionMessage(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.TheNameXAlreadyExistsDoYouWantToOverrideIt, remoteNode.Name)) == System.Windows.Forms.DialogResult.Yes);
                    }

                    if (allow)
                    {
                        try
                        {
                            var bytes = Client.Files.DownloadAsync(remoteNode.Path).Result.GetContentAsByteArrayAsync().Result;
                            File.WriteAllBytes(localPath, bytes);
                            parentNode.RefreshChildren();

                            txtLogs.Value += "COMPLETE\n";
                        }
                        catch (Exception ex)
                        {
                            txtLogs.Value += ex + "\n\n";
                        }
                    }
                }
            }
        }

        #region Pasteboard Helper Methods

        private string GetDragPath(PathNode node)
        {
            if (node == null || node.Path == null)
            {
                return null;
            }

            if (node.Leaf || node.Path.EndsWith(@"/", StringComparison.InvariantCulture))
            {
                return node.Path;
            }

            return $@"{node.Path}/";
        }

        private string GetDragPath(DropBoxNode node)
        {
            if (node == null || node.Path == null)
            {
                return null;
            }

            if (node.Leaf || node.Path.EndsWith(@"/", StringComparison.InvariantCulture))
            {
                return node.Path;
            }

            if (node.Path == string.Empty)
            {
                return $@"{node.Path}/";
            }

            return $@"{node.Path}/";
        }

        /// <summary>
        /// Allow for speedy index lookups.
        /// </summary>
        /// <param name="path">Path.</param>
        private int GetLocalIndex(string path)
        {
            for (var i = 0; i < ovLocalFiles.RowCount; i++)
            {
                var node = ovLocalFiles.ItemAtRow(i) as NSTreeNode;
                var pathNode = node?.RepresentedObject as PathNode;
                if (pathNode != null)
                {
                    if (string.Equals(pathNode.Path, path))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        private PathNode GetLocalNode(string path)
        {
            var directories = new Stack<string>();

            PathNode parent;

            while (true)
            {
                directories.Push(path);

                if (path == @"/")
                {
                    path = null;
                }
                else
                {
                    var rawParent = Directory.GetParent(path);
                    if (rawParent == null)
                    {
                        return null;
                    }

                    path = rawParent.FullName;
                }

                if (string.IsNullOrEmpty(path))
                {
                    break;
                }
            }

            parent = null;
            while (directories.Count > 0)
            {
                var directory = directories.Pop();
                if (directory == @"/")
                {
                    parent = this.LocalRootNode;
                }
                else
                {
                    var allChildren = parent.AllChildren.ToManagedArray<PathNode>();
                    if (allChildren != null)
                    {
                        parent = allChildren.FirstOrDefault(a => a.Path == directory);
                    }
                    else
                    {
                        parent = null;
                        break;
                    }
                }

                if (parent == null)
                {
                    break;
                }
            }

            return parent;
        }

        private DropBoxNode GetRemoteNode(string path)
        {
            var childItems = (NSArray)tcRemoteFiles.Content;
            var allNodes = new List<DropBoxNode>();
            for (nuint i = 0; i < childItems.Count; i++)
            {
                var childItem = childItems.GetItem<DropBoxNode>(i);
                allNodes.Add(childItem);
                if (childItem.ChildrenCount > 0)
                {
                    BuildRemoteDirectoryTree(allNodes, childItem);
                }
            }

            foreach (var n in allNodes)
            {
                if (n.Path == path)
                {
                    return n;
                }
            }

            return new DropBoxNode();
        }

        /// <summary>
        /// Allow for speedy index lookups.
        /// </summary>
        /// <param name="path">Path.</param>
        private int GetRemoteIndex(string path)
        {
            for (var i = 0; i < ovRemoteFiles.RowCount; i++)
            {
                var node = ovRemoteFiles.ItemAtRow(i) as NSTreeNode;
                var pathNode = node?.RepresentedObject as DropBoxNode;
                if (pathNode != null)
                {
                    if (string.Equals(pathNode.Path, path))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        #endregion

        #region Events

	    private void CopyLocal_Click(object sender, EventArgs e)
	    {
		    var nodes = LocalSelectedNodes;
		    if (nodes == null || nodes.Length == 0)
		    {
			    return;
		    }

		    if (nodes.Any(t => t.IsRoot))
		    {
			    return;
		    }

		    var paths = new List<string>();

		    foreach (var node in nodes)
		    {
			    if (node.Parent == null)
			    {
				    continue;
			    }

			    if (!(Directory.Exists(node.Path) || File.Exists(node.Path)))
			    {
				    continue;
			    }

			    paths.Add(GetDragPath(node));
		    }

		    if (paths.Count <= 0)
		    {
			    return;
		    }

		    FileHelper.CopyPaths(paths.ToArray(), PreferredDropType);
	    }

        private void butGetInfoLocalFile_Click(object sender, EventArgs e)
        {
            FileHelper.GetInfo(this.LocalSelectedNodes[0].Path);
        }

	    private void DeleteLocal_Click(object sender, EventArgs e)
	    {
		    var nodes = LocalSelectedNodes;

		    if (Kernel.UIService.ShowYesNoCancelWarningMessage(string.Format(MsgResources.AreYouSureYouWantToDelete, nodes.Length + " items")) == System.Windows.Forms.DialogResult.Yes)
		    {
			    PathNode parentNode = null;
			    foreach (var node in nodes)
			    {
				    if (node.IsRoot || node.Parent == null)
				    {
					    continue;
				    }

				    parentNode = node.Parent;

				    if (!node.Leaf)
				    {
					    Directory.Delete(node.Path, true);
				    }
				    else
				    {
					    File.Delete(node.Path);
				    }
			    }

			    parentNode?.RefreshChildren();
		    }
	    }

	    private void NewFolderLocal_Click(object sender, EventArgs e)
	    {
		    if (LocalSelectedNodes.Length == 0)
		    {
			    return;
		    }

		    var selectedNode = LocalSelectedNodes[0];
		    var parentFolder = selectedNode.Parent != null ? selectedNode.Parent : selectedNode;

		    Directory.CreateDirectory(FileUtils.Combine(parentFolder.Path, "New Folder"));
		    parentFolder.RefreshChildren();
		    ovLocalFiles.EditColumn(0, GetLocalIndex(FileUtils.Combine(parentFolder.Path, "New Folder")), new NSEvent(), true);
	    }

	    private void LocalPaste_Click(object sender, EventArgs e)
	    {
		    var parentNode = LocalClickedNode;

		    if (parentNode == null)
		    {
			    var selectedNodes = LocalSelectedNodes;

			    if (selectedNodes.Length >= 1)
			    {
				    parentNode = selectedNodes[0];
			    }
		    }

		    if (parentNode == null || !Directory.Exists(parentNode.Path))
		    {
			    return;
		    }

		    if (NSPasteboard.GeneralPasteboard.GetDataForType(PreferredDropType) != null)
		    {
				PasteLocalFiles(parentNode, false);
			    return;
		    }
	    }

	    private void RefreshLocal_Click(object sender, EventArgs e)
	    {
		    var nodes = LocalSelectedNodes;

		    if (nodes.Length == 0)
		    {
			    return;
		    }

		    nodes[0].RefreshChildren();
	    }

	    private void LocalRename_Click(object sender, EventArgs e)
	    {
		    var selectedNode = LocalClickedNode;

		    var tableIndex = GetLocalIndex(selectedNode.Path);
		    ovLocalFiles.EditColumn(0, tableIndex, new NSEvent(), true);
	    }

	    private void LocalRevealInFinder_Click(object sender, EventArgs e)
	    {
		    if (!(Directory.Exists(LocalSelectedNodes[0].Path) || File.Exists(LocalSelectedNodes[0].Path)))
		    {
			    return;
		    }

		    FileHelper.RevealInFinder(LocalSelectedNodes[0].Path);
	    }

	    #endregion

	    #region Events
	    private void CopyDropBox_Click(object sender, EventArgs e)
	    {
		    var nodes = RemoteSelectedNodes;

		    var paths = new List<string>();

		    foreach (var node in nodes)
		    {
			    paths.Add(node.Path);
		    }

		    FileHelper.CopyPaths(paths.ToArray(), RemoteCopyType);
	    }

	    private void DeleteDropBox_Click(object sender, EventArgs e)
	    {
		    var nodes = RemoteSelectedNodes;

		    if (Kernel.UIService.ShowYesNoCancelWarningMessage(string.Format(MsgResources.AreYouSureYouWantToDelete, nodes.Length + " items")) == System.Windows.Forms.DialogResult.Yes)
		    {
			    foreach (var node in nodes)
			    {
				    txtLogs.Value += "Deleting: " + node.Path + " ... ";

				    try
				    {
					    Client.Files.DeleteAsync(node.Path).Wait();
				    }
				    catch (Exception ex)
				    {
					    txtLogs.Value += ex + "\n\n";
					    continue;
				    }

				    txtLogs.Value += "COMPLETE\n";

				    if (node.Parent != null)
				    {
					    RefreshRemoteDirectory((DropBoxNode)node.Parent, false);
				    }
				    else
				    {
					    RefreshRemoteDirectory(null, true);
				    }
			    }
		    }
	    }

	    private void NewFolderDropBox_Click(object sender, EventArgs e)
        {
            var nodes = RemoteSelectedNodes;
            var requiredFolder = string.Empty;

            if(nodes.Count() > 0)
            {
                if (nodes[0].Leaf)
                {
                    var paths = nodes[0].Path.Split('/');

                    for (int i = 0; i < paths.Length - 1; i++)
                    {
                        requiredFolder = FileUtils.Combine(requiredFolder, paths[i]);
                    }
                    requiredFolder = FileUtils.Combine(requiredFolder, "New Folder");
                }
                else
                {
                    requiredFolder = FileUtils.Combine(nodes[0].Path, "New Folder");
                }                                     
            }

            if(requiredFolder == string.Empty)
            {
                requiredFolder = "New Folder";
            }

            if (!requiredFolder.StartsWith("/", StringComparison.Ordinal))
            {
                requiredFolder = "/" + requiredFolder;
            }

            txtLogs.Value += "Creating New Directory ... ";

            try
            {
                Client.Files.CreateFolderAsync(requiredFolder, false).Wait();
            }
            catch (Exception ex)
            {
                txtLogs.Value += ex + "\n\n";
                return;
            }

            if(nodes.Count() > 0)
            {
                if(nodes[0].Parent != null)
                {
                    RefreshRemoteDirectory((DropBoxNode)nodes[0].Parent, false);
                }
                else
                {
                    RefreshRemoteDirectory(nodes[0], false);
                }
            }
            else
            {
                refreshClient();
            }

            txtLogs.Value += "COMPLETE\n";

            ovRemoteFiles.EditColumn(0, GetRemoteIndex(requiredFolder), new NSEvent(), true);
        }

        private void RemotePaste_Click(object sender, EventArgs e)
        {
            var node = RemoteClickedNode;

            if (node == null)
            {
                if (RemoteSelectedNodes.Length >= 1)
                {
                    node = RemoteSelectedNodes[0];
                }
            }

            if (node == null || node.Leaf)
            {
                return;
            }

            if (NSPasteboard.GeneralPasteboard.GetDataForType(PreferredDropType) != null)
            {
                var paths = FileHelper.GetPathsFromPasteboard(PreferredDropType);
                UploadFile(node, paths);
            }

            if (NSPasteboard.GeneralPasteboard.GetDataForType(RemoteCopyType) != null)
            {
                var paths = FileHelper.GetPathsFromPasteboard(RemoteCopyType);
                CopyRemoteFiles(paths, node);
            }
        }

	    private void RefreshDropBox_Click(object sender, EventArgs e)
	    {
		    var node = RemoteClickedNode;

		    if (node == null)
		    {
			    refreshClient();
			    return;
		    }

		    if (node.Parent != null)
		    {
			    RefreshRemoteDirectory((DropBoxNode)node.Parent, false);
			    return;
		    }

			RefreshRemoteDirectory(node, false);
	    }

	    private void DropBoxRename_Click(object sender, EventArgs e)
	    {
		    var tableIndex = GetRemoteIndex(RemoteClickedNode.Path);
		    ovRemoteFiles.EditColumn(0, tableIndex, new NSEvent(), true);
	    }

        private void View_Click(object sender, EventArgs e)
        {
            DownloadToTempDirectory();
        }
	    #endregion

	    #region Helper Methods

        private void MoveRemoteFiles(string[] paths, string destinationPath)
        {
            foreach (var path in paths)
            {
                try
                {
                    var remote = FileUtils.Combine(destinationPath, Path.GetFileName(path));
                    var sourceParent = (DropBoxNode)GetRemoteNode(path).Parent;

                    txtLogs.Value += "Moving: " + path + " to " + remote + " ... ";
                    Client.Files.MoveAsync(path, remote, false, false).Wait();
                    txtLogs.Value += "COMPLETE\n";

                    RefreshRemoteDirectory(sourceParent, false);
                    var destinationNode = GetRemoteNode(destinationPath);
                    RefreshRemoteDirectory(destinationNode, false);
                }
                catch (Exception ex)
                {
                    txtLogs.Value += ex + "\n\n";
                }
            }
        }

        private void UploadFile(DropBoxNode node, string[] paths)
        {
            foreach (var path in paths)
            {
                var remote = FileUtils.Combine(node.Path, Path.GetFileName(path));
                bool allow = true;

                try
                {
                    if (Client.Files.DownloadAsync(remote).Result.Response.Name != string.Empty)
                    {
                        allow = (Kernel.UIService.ShowYesNoQuestionMessage(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.TheNameXAlreadyExistsDoYouWantToOverrideIt, Path.GetFileName(path))) == System.Windows.Forms.DialogResult.Yes);
                    }
                }
                catch (Exception)
                {
                    allow = true;
                }

                if (allow)
                {
                    try
                    {
                        txtLogs.Value += "Uploading: " + path + " to " + remote + " ... ";

                        using (var stream = new FileStream(path, FileMode.Open))
                        {
                            Client.Files.UploadAsync(remote, WriteMode.Overwrite.Instance, false, DateTime.Now, false, stream).Wait();
                        }

                        if (node.Parent != null)
                        {
                            RefreshRemoteDirectory((DropBoxNode)node.Parent, false);
                        }
                        else
                        {
                            RefreshRemoteDirectory(node, false);
                        }

                        txtLogs.Value += "COMPLETE\n";
                    }
                    catch (Exception ex)
                    {
                        txtLogs.Value += ex + "\n\n";
                    }
                }
            }
        }

        private void DownloadToTempDirectory()
        {
            var node = RemoteClickedNode;

            try
            {
                var tempDir = FileUtils.Combine(FileManager.TempDirectory, node.Name);
                var bytes = Client.Files.DownloadAsync(node.Path).Result.GetContentAsByteArrayAsync().Result;
                File.WriteAllBytes(tempDir, bytes);
                NSWorkspace.SharedWorkspace.OpenFile(tempDir, "com.daldevel.remotedesktopmanager");
            }
            catch (Exception ex)
            {
                txtLogs.Value += ex + "\n\n";
            }
        }

		#endregion

		#region Refresh Button

		[Action("butRefresh_Click:")]
		private void butRefresh_Click(NSObject sender)
		{
			EmbeddedContainer.IsProcessing = true;

			txtLogs.Value += "Refreshing ... ";

			ovLocalFiles.ReloadData();
			ovRemoteFiles.ReloadData();

			refreshClient();

			txtLogs.Value += "COMPLETE\n";

			EmbeddedContainer.IsProcessing = false;
		}

		private void refreshClient() {
            tcRemoteFiles.Content = ObjectHelper.NSNil;
            if (this.LoadingView()) {
                this.RefreshRemoteDirectory(null, false);
            }
        }

		#endregion

		#region Refresh
		private void PasteLocalFiles(PathNode parentNode, bool isInitDrop = false, string[] paths = null)
		{
			if (parentNode == null)
			{
				return;
			}

			if (paths == null)
			{
				paths = FileHelper.GetPathsFromPasteboard(PreferredDropType);
			}

			if (paths == null || paths.Length == 0)
			{
				return;
			}

			var conflictNumber = FileHelper.GetNumberOfConflicts(parentNode.Path, paths);

			var enumOperation = FileMovingAction.Keep;
			var applyToAll = false;

			foreach (var path in paths)
			{
				if (System.IO.File.Exists(path) || Directory.Exists(path))
				{
					var newPath = path.EndsWith(@"/", StringComparison.InvariantCulture) ? path.Substring(0, path.Length - 1) : path;
			        var fileName = Path.GetFileName(newPath);
					var destination = Path.Combine(parentNode.Path, fileName);

					if (File.Exists(destination) || Directory.Exists(destination))
					{
						if (!applyToAll)
						{
							var controller = new SkipStopReplaceViewController(fileName, conflictNumber > 1);
							var result = DialogHelper.RunSheetForController(controller);
							applyToAll = controller.ApplyToAll;
							enumOperation = controller.Action;
						}

						if (enumOperation == FileMovingAction.Skip)
						{
							break;
						}
						conflictNumber--;

						if (enumOperation == FileMovingAction.Keep)
						{
							continue;
						}

						NSError errorDeleting;
						var resultDelete = NSFileManager.DefaultManager.Remove(destination, out errorDeleting);
						if (errorDeleting != null)
						{
							var dialogResult = Kernel.UIService.ShowErrorMessage(errorDeleting.LocalizedFailureReason, errorDeleting.LocalizedDescription, View.Window.ToIWindow(), false);
						    continue;
						}
					}

                    PathNode parent = null;
					NSError error;
					if (isInitDrop == true)
					{
						var directoryInfo = Directory.GetParent(newPath);
                        parent = GetLocalNode(directoryInfo.FullName);

						var success = NSFileManager.DefaultManager.Move(newPath, destination, out error);
					}
					else
					{
						var success = NSFileManager.DefaultManager.Copy(newPath, destination, out error);
					}

					if (error != null)
					{
						var dialogResult = Kernel.UIService.ShowErrorMessage(error.LocalizedFailureReason, error.LocalizedDescription, View.Window.ToIWindow(), false);
					}
					else if (parent != null)
					{
					    parent.RefreshChildren();
					    FileHelper.ClearPathsFromPasteboard(PreferredDropType);
					}
				}
            }

			if (parentNode.Parent == null)
			{
				parentNode.RefreshChildren();
			}
			else
			{
				parentNode.Parent.RefreshChildren();
			}
        }

        private void RefreshRemoteDirectory(DropBoxNode parentNode = null, bool reset = false)
        {
            var rootFolder = string.Empty;

            if (Connection.DropBox.DefaultDirectory != string.Empty)
            {
                rootFolder = @"/" + Connection.DropBox.DefaultDirectory;
            }

            var selectedFolder = string.Empty;
            if (parentNode != null)
            {
                selectedFolder = parentNode.Path;
            }
            else
            {
                selectedFolder = rootFolder;
            }

            try
            {
                if (selectedFolder == @"/" || reset)
                {
                    refreshClient();
                    return;
                }

                var listFolders = this.Client.Files.ListFolderAsync(selectedFolder, false, false, false, false).Result.Entries;

                var subNodes = new List<DropBoxNode>();

                foreach (var item in listFolders)
                {
                    var curnode = new DropBoxNode(item.Name, item.PathDisplay, null, null)
                    {
                        Leaf = !item.IsFolder,
                        Size = item.IsFile ? item.AsFile.Size.ToString() : String.Empty,
                        DateModified = item.IsFile ? item.AsFile.ClientModified.ToString() : String.Empty
                    };
                    if (!curnode.Leaf)
                    {
                    	curnode.Icon = (NSImage)ImageResources.GroupFolderSmall;
                    }
                    else
                    {
                        var fileExtension = System.IO.Path.GetExtension(item.Name);
                        curnode.Icon = NSWorkspace.SharedWorkspace.IconForFileType(fileExtension);
                    }

                    if (parentNode != null)
                    {
                        curnode.Parent = parentNode;
                        subNodes.Add(curnode);
                    }
                    else
                    {
                        InvokeOnMainThread(delegate
                        {
                            this.tcRemoteFiles.InsertObject(curnode, NSIndexPath.FromIndex(0));
                        });
                    }                    
                }

                if (parentNode != null)
                {
                    parentNode.RefreshChildren(subNodes.ToArray());
                }
            }
            catch (Exception ex)
            {
                txtLogs.Value += ex + "\n\n";
            }
        }

        #endregion

        #region Outlets

        [Outlet]
        private NSTextField lblUserCreds { get; set; }

        [Outlet]
        private NSMenu menuLocal { get; set; }

        [Outlet]
        private NSMenu menuRemote { get; set; }

        [Outlet]
        private NSOutlineView ovLocalFiles { get; set; }

        [Outlet]
        private NSOutlineView ovRemoteFiles { get; set; }

        [Outlet]
        private NSTreeController tcLocalFiles { get; set; }

        [Outlet]
        private NSTreeController tcRemoteFiles { get; set; }

        [Outlet]
        private NSTextView txtLogs { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (lblUserCreds != null)
            {
                lblUserCreds.Dispose();
                lblUserCreds = null;
            }

            if (menuLocal != null)
            {
                menuLocal.Dispose();
                menuLocal = null;
            }

            if (menuRemote != null)
            {
                menuRemote.Dispose();
                menuRemote = null;
            }

            if (ovLocalFiles != null)
            {
                ovLocalFiles.Dispose();
                ovLocalFiles = null;
            }

            if (ovRemoteFiles != null)
            {
                ovRemoteFiles.Dispose();
                ovRemoteFiles = null;
            }

            if (tcLocalFiles != null)
            {
                tcLocalFiles.Dispose();
                tcLocalFiles = null;
            }

            if (tcRemoteFiles != null)
            {
                tcRemoteFiles.Dispose();
                tcRemoteFiles = null;
            }

            if (txtLogs != null)
            {
                txtLogs.Dispose();
                txtLogs = null;
            }
        }

        #endregion

	    #region NSTextField Delegate

		private class DropBoxFileNameDelegate : NSTextFieldDelegate
	    {
		    private readonly EmbeddedDropBoxExplorerViewController controller;

		    private readonly DropBoxNode node;

		    public DropBoxFileNameDelegate(DropBoxNode node, EmbeddedDropBoxExplorerViewController controller)
		    {
			    this.node = node;
			    this.controller = controller;
		    }

		    public override void EditingEnded(NSNotification notification)
		    {
			    var nodeView = node;

				var path = string.Empty;

			    var splitPath = nodeView.Path.Split('/');

			    for (var i = 0; i < splitPath.Length - 1; i++)
			    {
				    path = FileUtils.Combine(path, splitPath[i]);
			    }

			    var newPath = FileUtils.Combine(path, nodeView.Name);

			    if (Path.GetFileName(nodeView.Path) == nodeView.Name)
			    {
				    return;
			    }

			    controller.txtLogs.Value += "Renaming: " + nodeView.Path + " to " + newPath + " ... ";

			    try
			    {
				    controller.Client.Files.CopyAsync(nodeView.Path, "/" + newPath, false, false).Wait();
				    controller.Client.Files.DeleteAsync(nodeView.Path).Wait();

				    if (nodeView.Parent != null)
				    {
					    controller.RefreshRemoteDirectory((DropBoxNode)nodeView.Parent, false);
				    }
				    else
				    {
					    controller.RefreshRemoteDirectory(nodeView, false);
				    }

				    controller.txtLogs.Value += "COMPLETE\n";
			    }
			    catch (Exception ex)
			    {
				    controller.txtLogs.Value += ex + "\n\n";
			    }
		    }
	    }

	    #endregion

	    #region NSOutlineView Delegate

	    private class LocalOutlineDelegate : NSOutlineViewDelegate
	    {
		    public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		    {
			    var nodeView = (PathNode)((NSTreeNode)item).RepresentedObject;

			    var view = (NSTableCellView)outlineView.MakeView((NSString)"NameCellID", this);
			    view.TextField.Delegate = new NSTextFieldDelegate();
			    view.TextField.Bind((NSString)"Value", nodeView, "Name", ObjectHelper.NSDictionaryEmpty);
			    view.ImageView.Bind((NSString)"Value", nodeView, "Icon", ObjectHelper.NSDictionaryEmpty);

			    return view;
		    }

		    public override bool ShouldExpandItem(NSOutlineView outlineView, NSObject item)
		    {
			    var nodeView = (PathNode)((NSTreeNode)item).RepresentedObject;

			    nodeView.RefreshChildren();

			    return true;
		    }
	    }

	    private class RemoteOutlineDelegate : NSOutlineViewDelegate
	    {
		    private readonly EmbeddedDropBoxExplorerViewController controller;

		    public RemoteOutlineDelegate(EmbeddedDropBoxExplorerViewController controller)
		    {
			    this.controller = controller;
		    }

		    public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		    {
			    var treeNode = item as NSTreeNode;

			    if (treeNode == null)
			    {
				    return new NSView();
			    }

			    var nodeView = treeNode.RepresentedObject as DropBoxNode;

			    if (nodeView == null)
			    {
				    return new NSView();
			    }

			    //Checks the column type to determine what content should be in that column
			    switch (tableColumn.Identifier)
			    {
				    case "NameCellID":
					    var view = (NSTableCellView)outlineView.MakeView((NSString)"NameCellID", this);
					    view.TextField.Delegate = new EmbeddedDropBoxExplorerViewController.DropBoxFileNameDelegate(nodeView, controller);
					    view.TextField.Bind((NSString)"Value", nodeView, "Name", ObjectHelper.NSDictionaryEmpty);
					    view.ImageView.Bind((NSString)"Value", nodeView, "Icon", ObjectHelper.NSDictionaryEmpty);
					    return view;
				    case "LastCellID":
					    var cell = (NSTableCellView)outlineView.MakeView((NSString)"LastCellID", this);
					    cell.TextField.StringValue = nodeView.DateModified;
					    return cell;
				    default:
					    var sizeView = (NSTableCellView)outlineView.MakeView((NSString)"SizeCellID", this);
					    sizeView.TextField.StringValue = (long.Parse(nodeView.Size == string.Empty ? "0" : nodeView.Size) / 1024).ToString() + " " + UIResources.lblKB;
					    return sizeView;
			    }
		    }

			public override bool ShouldExpandItem(NSOutlineView outlineView, NSObject item)
		    {
			    var nodeView = (DropBoxNode)((NSTreeNode)item).RepresentedObject;

			    controller.RefreshRemoteDirectory(nodeView, false);

			    return true;
		    }
	    }

	    #endregion

	    #region NSOutlineView DataSource

	    private class LocalOutlineDataSource : NSOutlineViewDataSource
	    {
		    private readonly EmbeddedDropBoxExplorerViewController controller;

		    public LocalOutlineDataSource(EmbeddedDropBoxExplorerViewController controller)
		    {
			    this.controller = controller;
		    }

		    /// <summary>
		    /// Called when a drop was accepted.
		    /// </summary>
		    /// <returns><c>true</c>, if drop was accepted, <c>false</c> otherwise.</returns>
		    /// <param name="outlineView">Outline view.</param>
		    /// <param name="info">Info.</param>
		    /// <param name="item">Item.</param>
		    /// <param name="index">Index.</param>
		    public override bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
		    {
			    var rawNode = item as NSTreeNode;
			    if (rawNode == null)
			    {
				    return false;
			    }

			    var node = rawNode.RepresentedObject as PathNode;

			    if (node == null || node.Leaf)
			    {
				    return false;
			    }

			    var paste = info.DraggingPasteboard.GetDataForType(LocalType);
			    if (paste != null)
			    {
					var arrayFileNames = NSKeyedUnarchiver.UnarchiveObject(paste) as NSArray;
					if (arrayFileNames == null)
					{
						return false;
					}

					var paths = arrayFileNames.ToManagedArray<NSString>().Select(t => t.ToString()).ToArray();
				    controller.PasteLocalFiles(node, true, paths);
				    return true;
			    }
			    paste = info.DraggingPasteboard.GetDataForType(RemoteType);
			    if (paste != null)
				{
					var arrayFileNames = NSKeyedUnarchiver.UnarchiveObject(paste) as NSArray;
				    if (arrayFileNames == null)
				    {
					    return false;
				    }

				    var paths = arrayFileNames.ToManagedArray<NSString>().Select(t => t.ToString()).ToArray();
				    controller.DownloadFile(node, paths);
					return true;
				}

				return false;
		    }

		    public override bool OutlineViewwriteItemstoPasteboard(NSOutlineView outlineView, NSArray items, NSPasteboard pboard)
		    {
			    var nsTreeNodes = items.ToManagedArray<NSTreeNode>();
			    if (nsTreeNodes == null)
			    {
				    return false;
			    }

			    var selectedNodes = nsTreeNodes.Select(t => t.RepresentedObject as PathNode).Where(a => a != null);

			    var pathNodes = selectedNodes as PathNode[] ?? selectedNodes.ToArray();
			    if (pathNodes.Any(t => t.IsRoot))
			    {
				    return false;
			    }

			    var all = pathNodes.Select(t => controller.GetDragPath(t)).ToArray();

				var paths = NSArray.FromObjects(all);
				var archive = NSKeyedArchiver.ArchivedDataWithRootObject(paths);
				var result = pboard.SetDataForType(archive, LocalType);

				return true;
		    }

		    public override NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
		    {
			    var rawNode = item as NSTreeNode;
			    if (rawNode == null)
			    {
				    return NSDragOperation.None;
			    }

			    var node = rawNode.RepresentedObject as PathNode;
			    if (node == null || node.Leaf)
			    {
				    return NSDragOperation.None;
			    }

			    if (info.DraggingPasteboard.GetDataForType(LocalType) != null)
			    {
				    return NSDragOperation.Move;
			    }

			    if (info.DraggingPasteboard.GetDataForType(RemoteType) != null)
			    {
				    return NSDragOperation.Copy;
			    }

			    return NSDragOperation.None;
		    }
	    }

	    private class RemoteOutlineDataSource : NSOutlineViewDataSource
	    {
		    private readonly EmbeddedDropBoxExplorerViewController controller;

		    public RemoteOutlineDataSource(EmbeddedDropBoxExplorerViewController controller)
		    {
			    this.controller = controller;
		    }

		    /// <summary>
		    /// Called when a drop was accepted.
		    /// </summary>
		    /// <returns><c>true</c>, if drop was accepted, <c>false</c> otherwise.</returns>
		    /// <param name="outlineView">Outline view.</param>
		    /// <param name="info">Info.</param>
		    /// <param name="item">Item.</param>
		    /// <param name="index">Index.</param>
		    public override bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
		    {
                if (item is NSTreeNode == false)
                {
                    var input = new DropBoxNode("/", "/", null, null);

                    var lastPaste = info.DraggingPasteboard.GetDataForType(LocalType);
                    if (lastPaste != null)
                    {
                        var arrayFileNames = NSKeyedUnarchiver.UnarchiveObject(lastPaste) as NSArray;
                        if (arrayFileNames == null)
                        {
                            return false;
                        }

                        var paths = arrayFileNames.ToManagedArray<NSString>().Select(t => t.ToString()).ToArray();
                        controller.UploadFile(input, paths);
                        return true;
                    }
                }

			    var rawNode = item as NSTreeNode;
			    var node = rawNode?.RepresentedObject as DropBoxNode;

			    if (node == null || node.Leaf)
			    {
				    return false;
			    }

			    var paste = info.DraggingPasteboard.GetDataForType(RemoteType);
			    if (paste != null)
			    {
					var arrayFileNames = NSKeyedUnarchiver.UnarchiveObject(paste) as NSArray;
				    if (arrayFileNames == null)
				    {
					    return false;
				    }

				    var paths = arrayFileNames.ToManagedArray<NSString>().Select(t => t.ToString()).ToArray();
				    controller.MoveRemoteFiles(paths, node.Path);
				    return true;
			    }
			    paste = info.DraggingPasteboard.GetDataForType(LocalType);
			    if (paste != null)
				{
					var arrayFileNames = NSKeyedUnarchiver.UnarchiveObject(paste) as NSArray;
				    if (arrayFileNames == null)
				    {
					    return false;
				    }

				    var paths = arrayFileNames.ToManagedArray<NSString>().Select(t => t.ToString()).ToArray();
                    controller.UploadFile(node, paths);
					return true;
				}

				return false;
		    }

		    public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		    {
			    var node = (item as NSTreeNode)?.RepresentedObject as DropBoxNode;

			    return node != null && !node.Leaf;
		    }

		    public override bool OutlineViewwriteItemstoPasteboard(NSOutlineView outlineView, NSArray items, NSPasteboard pboard)
		    {
			    var nsTreeNodes = items.ToManagedArray<NSTreeNode>();
			    if (nsTreeNodes == null)
			    {
				    return false;
			    }

			    var selectedNodes = nsTreeNodes.Select(t => t.RepresentedObject as DropBoxNode).Where(a => a != null);

			    var pathNodes = selectedNodes as DropBoxNode[] ?? selectedNodes.ToArray();
			    if (pathNodes.Any(t => !t.Leaf))
			    {
				    return false;
			    }

			    var all = pathNodes.Select(t => controller.GetDragPath(t)).ToArray();
				var paths = NSArray.FromObjects(all);
				var archive = NSKeyedArchiver.ArchivedDataWithRootObject(paths);
				var result = pboard.SetDataForType(archive, RemoteType);

				return true;
		    }

			public override NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
		    {
			    return NSDragOperation.Copy;
		    }
	    }
	    #endregion

	    #region NSMenu Delegate

	    private class LocalMenuDelegate : NSMenuDelegate
		{
			private readonly EmbeddedDropBoxExplorerViewController controller;

			private readonly NSMenuItem itemCopyReference;

			private readonly NSMenuItem itemGetInfoReference;

			private readonly NSMenuItem itemDeleteReference;

			private readonly NSMenuItem itemNewFolderReference;

			private readonly NSMenuItem itemPasteReference;

		    private readonly NSMenuItem itemRefreshReference;

		    private readonly NSMenuItem itemRenameReference;

			private readonly NSMenuItem itemRevealReference;

			public LocalMenuDelegate(EmbeddedDropBoxExplorerViewController controller)
			{
				this.controller = controller;

			    this.itemRefreshReference = new NSMenuItem(UIResources.mnuRefresh, controller.RefreshLocal_Click);
				this.itemGetInfoReference = new NSMenuItem(UIResources.mnuGetInfo, controller.butGetInfoLocalFile_Click);
				this.itemGetInfoReference.Enabled = false;
				this.itemCopyReference = new NSMenuItem(UIResources.mnuCopy, "c", controller.CopyLocal_Click);
				this.itemCopyReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
				this.itemRevealReference = new NSMenuItem(UIResources.mnuRevealInFinder, controller.LocalRevealInFinder_Click);
				this.itemRevealReference.Enabled = false;
				this.itemPasteReference = new NSMenuItem(UIResources.mnuPaste, "v", controller.LocalPaste_Click);
				this.itemPasteReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
				this.itemPasteReference.Enabled = false;
				this.itemRenameReference = new NSMenuItem(UIResources.lblRename, controller.LocalRename_Click);
				this.itemRenameReference.Enabled = false;
				this.itemDeleteReference = new NSMenuItem(UIResources.mnuMoveToTrash, ((char)(8)).ToString(), controller.DeleteLocal_Click);
				this.itemDeleteReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
				this.itemDeleteReference.Enabled = false;
				this.itemNewFolderReference = new NSMenuItem(UIResources.mnuNewFolder, controller.NewFolderLocal_Click);
			}

			public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
			{
			}

			// Add item to what is about to show in the menu
			public override void MenuWillOpen(NSMenu menu)
			{
				menu.RemoveAllItems();

				var node = controller.LocalClickedNode;
				var selectedNodes = controller.LocalSelectedNodes;

                menu.AddItem(itemNewFolderReference);
			    menu.AddItem(NSMenuItem.SeparatorItem);

				if (node != null && selectedNodes.Length == 1)
				{
					menu.AddItem(itemRevealReference);
					menu.AddItem(NSMenuItem.SeparatorItem);
					menu.AddItem(itemDeleteReference);
					menu.AddItem(NSMenuItem.SeparatorItem);
					menu.AddItem(itemGetInfoReference);
					menu.AddItem(itemRenameReference);
					menu.AddItem(NSMenuItem.SeparatorItem);
					menu.AddItem(itemCopyReference);
				}
				else if (node != null && selectedNodes.Length > 1)
				{

					menu.AddItem(NSMenuItem.SeparatorItem);
					menu.AddItem(itemDeleteReference);
					menu.AddItem(NSMenuItem.SeparatorItem);
					menu.AddItem(itemCopyReference);
				}

			    if (controller.PasteboardHasLocalData())
			    {
                    menu.AddItem(itemPasteReference);
                }

				menu.AddItem(NSMenuItem.SeparatorItem);
				menu.AddItem(itemRefreshReference);
			}
		}

		private class RemoteMenuDelegate : NSMenuDelegate
		{
			private readonly EmbeddedDropBoxExplorerViewController controller;

			private readonly NSMenuItem itemCopyReference;

			private readonly NSMenuItem itemDeleteReference;

			private readonly NSMenuItem itemNewFolderReference;

			private readonly NSMenuItem itemPasteReference;

		    private readonly NSMenuItem itemRefreshReference;

		    private readonly NSMenuItem itemRenameReference;

			private readonly NSMenuItem itemViewReference;

			public RemoteMenuDelegate(EmbeddedDropBoxExplorerViewController controller)
			{
				this.controller = controller;

			    itemRefreshReference = new NSMenuItem(UIResources.mnuRefresh, controller.RefreshDropBox_Click);
			    itemViewReference = new NSMenuItem(UIResources.mnuView, "e", controller.View_Click);
				itemViewReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
				itemCopyReference = new NSMenuItem(UIResources.mnuCopy, "c", controller.CopyDropBox_Click);
				itemCopyReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
				itemPasteReference = new NSMenuItem(UIResources.mnuPaste, "v", controller.RemotePaste_Click);
				itemPasteReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			    itemRenameReference = new NSMenuItem(UIResources.lblRename, "r", controller.DropBoxRename_Click);
				itemRenameReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
				itemDeleteReference = new NSMenuItem(UIResources.lblDelete, ((char) (8)).ToString(), controller.DeleteDropBox_Click);
				itemDeleteReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
				itemNewFolderReference = new NSMenuItem(UIResources.mnuNewFolder, "n", controller.NewFolderDropBox_Click);
				itemNewFolderReference.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			}

			public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
			{
			}

			// Add item to what is about to show in the menu
			public override void MenuWillOpen(NSMenu menu)
			{
				menu.RemoveAllItems();

				var node = controller.RemoteClickedNode;
				var selectedNodes = controller.RemoteSelectedNodes;

			    menu.AddItem(itemRefreshReference);

				if (node != null && selectedNodes.Length < 2)
				{
					if (node.Leaf)
					{
						menu.AddItem(itemViewReference);
					}
				}

				if (node != null)
				{
					menu.AddItem(NSMenuItem.SeparatorItem);

					menu.AddItem(itemCopyReference);
					if (controller.PasteboardHasRemoteData())
					{
						menu.AddItem(itemPasteReference);
					}

					menu.AddItem(NSMenuItem.SeparatorItem);

					if (selectedNodes.Length < 2)
					{
						menu.AddItem(itemRenameReference);
					}
			        menu.AddItem(itemDeleteReference);

			        menu.AddItem(NSMenuItem.SeparatorItem);
				}

				menu.AddItem(itemNewFolderReference);
			}
	    }
	    #endregion

	    #region Nodes

	    private class DropBoxNode : FtpNode
	    {
		    private string dateModified;

		    private string size;

		    public DropBoxNode(string name, string path, NSImage icon, EventHandler action) : base(name, path, icon, action)
		    {
		    }

		    public DropBoxNode() : base(string.Empty, string.Empty, null, null)
		    {
		    }

		    public string DateModified
		    {
			    get { return dateModified; }
			    set { dateModified = value; }
		    }

		    public string Size
		    {
			    get { return size; }
			    set { size = value; }
		    }
	    }

	    #endregion
    }
}
