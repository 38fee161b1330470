/*
 * Embeds a two-pane file browser in a session view: a folder outline fed by tcFolders and a file
 * collection fed by acFiles. AwakeFromNib reads the add-on configuration and inserts a "/" root
 * PathNode. It then browses a local folder, or finds or mounts an SFTP volume and browses it once
 * the volume shows up. All navigation passes through GoTo, which sets the key-value-observed
 * treePath, syncs the outline selection through SelectNodeFromPath and sets CurrentNode.
 * Context-menu and view actions copy paths to the general pasteboard under a private type, paste
 * or move them into a folder, trash items, rename and create folders, while the menu delegates
 * refresh the exported flags that bound menu items read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.NativeHelper;
using Kernel = Daldevel.RemoteDesktopManager.Kernel;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedFileExplorerViewController")]
    public partial class EmbeddedFileExplorerViewController : BaseEmbeddedViewController
    {
        /// <summary>
        /// Used when the controller is created from a nib or storyboard; the outlets are then
        /// connected before AwakeFromNib runs.
        /// </summary>
        public EmbeddedFileExplorerViewController (IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// Hands the connection result to the base class, which AwakeFromNib later reads for the
        /// add-on configuration XML.
        /// </summary>
        public EmbeddedFileExplorerViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, Constants.EmbeddedConnectionType.WindowsExplorer)
        {
        }

        #region Fields

        /// <summary>
        /// Pasteboard type under which copied paths are written; HasValidDataInClipboard checks
        /// only for data of this type, so paste and move depend on it.
        /// </summary>
        static readonly string _pasteboardAppTypeString = "com.example.fileexplorer.paths";

        /// <summary>
        /// Filled on the first read of AvailableTreePaths and never cleared, so the user folder
        /// list is computed once per controller.
        /// </summary>
        string[] _cachedDirectories;
        bool _canGoBack;
        bool _canGoForward;
        bool _canPaste;
        /// <summary>
        /// Set by the folder menu delegate just before the menu opens, so bound menu items can
        /// react to a click on the root row or on empty space.
        /// </summary>
        bool _clickedRowIsRoot;
        /// <summary>
        /// Built once in AwakeFromNib; it decides between local and remote browsing and supplies
        /// the host, user, password, domain and folder.
        /// </summary>
        WindowsExplorerConfigurationModel _configurationModel;
        /// <summary>
        /// The node whose contents the collection shows; GoTo sets it only when the selected tree
        /// node matches the new path, otherwise it becomes null.
        /// </summary>
        PathNode _currentNode;
        bool _hasClickedRow;
        bool _hasSelection;
        /// <summary>
        /// The "/" node inserted as the outline's only top-level item; GetNodeFromPath and
        /// SelectNodeFromPath start every walk from it.
        /// </summary>
        PathNode _rootNode;
        /// <summary>
        /// Bound to the tree controller's selection index paths; writing it also navigates to the
        /// first selected folder.
        /// </summary>
        NSIndexPath[] _selectedFolders;
        /// <summary>
        /// Makes Terminate's observer cleanup run at most once, since Dispose calls Terminate
        /// again.
        /// </summary>
        bool _terminated;
        /// <summary>
        /// The path on display; only GoTo writes it, and only with a directory that exists.
        /// </summary>
        string _treePath;
        string _currentMountedVolumeHost;
        /// <summary>
        /// Paths left by Back, newest on top; Forward pops them. GoTo does not clear this stack.
        /// </summary>
        readonly Stack<string> _forwardLocations = new Stack<string>();

        #endregion

        #region Outlets

        [Outlet]
        NSArrayController acFiles { get; set; }

        [Outlet]
        EmbeddedFileExplorerCollectionView cvFiles { get; set; }

        [Outlet]
        NSMenu cvFilesMenu { get; set; }

        [Outlet]
        HeaderView hvHeaderView { get; set; }

        [Outlet]
        RDMOutlineView ovFolders { get; set; }

        [Outlet]
        NSMenu ovFoldersMenu { get; set; }

        [Outlet]
        NSTreeController tcFolders { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (acFiles != null)
            {
                acFiles.Dispose();
                acFiles = null;
            }

            if (cvFiles != null)
            {
                cvFiles.Dispose();
                cvFiles = null;
            }

            if (cvFilesMenu != null)
            {
                cvFilesMenu.Dispose();
                cvFilesMenu = null;
            }

            if (hvHeaderView != null)
            {
                hvHeaderView.Dispose();
                hvHeaderView = null;
            }

            if (ovFolders != null)
            {
                ovFolders.Dispose();
                ovFolders = null;
            }

            if (ovFoldersMenu != null)
            {
                ovFoldersMenu.Dispose();
                ovFoldersMenu = null;
            }

            if (tcFolders != null)
            {
                tcFolders.Dispose();
                tcFolders = null;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the base view; an InvalidCastException follows if the loaded view is of another
        /// type.
        /// </summary>
        public EmbeddedFileExplorerView View => (EmbeddedFileExplorerView)base.View;

        #endregion

        #region Export properties

        /// <summary>
        /// Collects the user-domain Desktop, Downloads, Music, Pictures, Movies and Documents
        /// folders in that order. Passing true expands a leading tilde, so entries are full paths.
        /// The list is exported so bindings can read it.
        /// </summary>
        [Export("availableTreePaths")]
        private string[] AvailableTreePaths 
        {
            get
            {
                if (_cachedDirectories == null)
                {
                    List<string> dirs = new List<string>();
                    dirs.AddRange(NSSearchPath.GetDirectories(NSSearchPathDirectory.DesktopDirectory, NSSearchPathDomain.User, true));
                    dirs.AddRange(NSSearchPath.GetDirectories(NSSearchPathDirectory.DownloadsDirectory, NSSearchPathDomain.User, true));
                    dirs.AddRange(NSSearchPath.GetDirectories(NSSearchPathDirectory.MusicDirectory, NSSearchPathDomain.User, true));
                    dirs.AddRange(NSSearchPath.GetDirectories(NSSearchPathDirectory.PicturesDirectory, NSSearchPathDomain.User, true));
                    dirs.AddRange(NSSearchPath.GetDirectories(NSSearchPathDirectory.MoviesDirectory, NSSearchPathDomain.User, true));
                    dirs.AddRange(NSSearchPath.GetDirectories(NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User, true));
                    _cachedDirectories = dirs.ToArray();
                }
                return _cachedDirectories;
            }
        }

        [Export("canGoBack")]
        bool CanGoBack 
        {
            get 
            { 
                return _canGoBack;
            }
            set
            {
                // Wrapping the write in WillChangeValue and DidChangeValue lets key-value
                // observers, such as bound header buttons, see the new value; the other exported
                // flags below follow the same pattern.
                WillChangeValue("canGoBack");
                    _canGoBack = value;
                DidChangeValue("canGoBack");
            }
        }

        [Export("canGoForward")]
        bool CanGoForward
        {
            get
            {
                return _canGoForward;
            }
            set
            {
                WillChangeValue("canGoForward");
                    _canGoForward = value;
                DidChangeValue("canGoForward");
            }
        }

        [Export("canPaste")]
        bool CanPaste
        {
            get
            {
                return _canPaste;
            }
            set
            {
                WillChangeValue("canPaste");
                    _canPaste = value;
                DidChangeValue("canPaste");
            }
        }

        /// <summary>
        /// Maps the outline's clicked row to its PathNode. ClickedRow is -1 when the click hit no
        /// row, and the range check also rejects a row past the current count. The result is null
        /// unless the row's item is an NSTreeNode that represents a PathNode.
        /// </summary>
        PathNode ClickedNode
        {
            get
            {
                // ClickedRow refers to the row under the last right-click or click, which can
                // differ from the selected rows.
                nint index = ovFolders.ClickedRow;
                if (index > -1 && index < ovFolders.RowCount)
                {
                    var item = ovFolders.ItemAtRow(index) as NSTreeNode;
                    return item == null ? null : item.RepresentedObject as PathNode;
                }

                return null;
            }
        }

        [Export("clickedRowIsRoot")]
        bool ClickedRowIsRoot
        {
            get
            {
                return _clickedRowIsRoot;
            }
            set
            {
                WillChangeValue("clickedRowIsRoot");
                    _clickedRowIsRoot = value;
                DidChangeValue("clickedRowIsRoot");
            }
        }

        [Export("currentNode")]
        PathNode CurrentNode
        {
            get => this._currentNode;
            set
            {
                this.WillChangeValue("currentNode");
                this._currentNode = value;
                this.DidChangeValue("currentNode");
            }
        }

        [Export("hasClickedRow")]
        bool HasClickedRow
        {
            get
            {
                return _hasClickedRow;
            }
            set
            {
                WillChangeValue("hasClickedRow");
                    _hasClickedRow = value;
                DidChangeValue("hasClickedRow");
            }
        }

        [Export("hasSelection")]
        bool HasSelection
        {
            get
            {
                return _hasSelection;
            }
            set
            {
                WillChangeValue("hasSelection");
                    _hasSelection = value;
                DidChangeValue("hasSelection");
            }
        }

        /// <summary>
        /// True only when the clicked row index lies inside the outline; unlike ClickedNode it does
        /// not look at the row's item.
        /// </summary>
        bool CanMoveCopyAndPaste { get { return ovFolders.ClickedRow > -1 && ovFolders.ClickedRow < ovFolders.RowCount; } }

        /// <summary>
        /// The setter fires after the tree controller changes its selection. It navigates with
        /// updateTreeView false, because the outline already shows that row and only the path,
        /// CanGoBack and CurrentNode need updating.
        /// </summary>
        [Export("selectedFolders")]
        NSIndexPath[] SelectedFolders
        {
            get => _selectedFolders;
            set
            {
                WillChangeValue("selectedFolders");
                _selectedFolders = value;
                DidChangeValue("selectedFolders");

                if (tcFolders.SelectedNodes != null && tcFolders.SelectedNodes.Length > 0)
                {
                    // The hard cast throws if a selected tree node represents anything other than
                    // a PathNode.
                    var node = (PathNode)tcFolders.SelectedNodes[0].RepresentedObject;
                    GoTo(node.Path, false);
                }
            }
        }

        /// <summary>
        /// Picks the targets for tree menu actions. With more than one selected row, or with no
        /// valid clicked row, it returns the whole selection. Otherwise it returns the single
        /// clicked node. For example, with two rows selected and a right-click on a third, the two
        /// selected nodes are returned. The result is empty when neither case yields a node, and
        /// entries can be null if a represented object is not a PathNode.
        /// </summary>
        PathNode[] TreePathContextMenu
        {
            get 
            {
                var nodes = new PathNode[0];

                if (tcFolders.SelectedNodes != null && (tcFolders.SelectedNodes.Length > 1 || !CanMoveCopyAndPaste))
                {
                    nodes = tcFolders.SelectedNodes.Select(n => n.RepresentedObject as PathNode).ToArray();
                }
                else
                {
                    if (CanMoveCopyAndPaste)
                    {
                        var node = ClickedNode;
                        if (node != null)
                        {
                            nodes = new PathNode[] { node };
                        }
                    }
                }

                return nodes;
            }
        }

        /// <summary>
        /// Writes from bindings go through GoTo with a tree update, so the outline selects the
        /// matching row; a path equal to the current one, or one that is not an existing directory,
        /// is ignored and the old value stays.
        /// </summary>
        [Export("treePath")]
        string TreePath 
        {
            get => _treePath;
            set => GoTo(value, true);
        }

        #endregion

        #region NSViewController

        public override void AwakeFromNib()
        {
            // The base class runs first so its own setup is done before the header, outlets and
            // configuration below are used.
            base.AwakeFromNib();

            // Set the view image
            this.hvHeaderView.Image = ImageResources.SessionExplorerLarge;
            this.hvHeaderView.Title = "File Transfer";

            // Configure the view model
            _configurationModel = new WindowsExplorerConfigurationModel(WindowsExplorerConfiguration.FromXml((base.ConnectionResult.Connection.AddOn.Properties)));

            // The delegate supplies bound cell views and refreshes a folder's children each time
            // it expands.
            this.ovFolders.Delegate = new FolderTreeViewDelegate();
            // Each view action is paired with a validation predicate from the Validation region,
            // which decides whether the action is currently allowed.
            this.ovFolders.SetDeleteAction((sender) => Menu_TreeViewDelete(sender), Menu_TreeViewDelete_Validate);
            this.ovFolders.SetCopyAction((sender) => Menu_TreeViewCopy(sender), Menu_TreeViewCopy_Validate);
            this.ovFolders.SetPasteAction((sender) => Menu_TreeViewPaste(sender), Menu_TreeViewPaste_Validate);
            this.ovFolders.SetMoveAction((sender) => Menu_TreeViewMove(sender), Menu_TreeViewMove_Validate);

            // Right-clicking a file selects it first, so collection menu actions, which read
            // acFiles.SelectedObjects, act on the item under the pointer.
            this.cvFiles.SelectOnRightClick = true;
            this.cvFiles.OnDoubleClick += Handle_OnDoubleClick;
            this.cvFiles.SetDeleteAction((sender) => Menu_CollectionViewDelete(sender), Menu_CollectionViewDelete_Validate);
            this.cvFiles.SetCopyAction((sender) => Menu_CollectionViewCopy(sender), Menu_CollectionViewCopy_Validate);
            this.cvFiles.SetPasteAction((sender) => Menu_CollectionViewPaste(sender), Menu_CollectionViewPaste_Validate);
            this.cvFiles.SetMoveAction((sender) => Menu_CollectionViewMove(sender), Menu_CollectionViewMove_Validate);

            // Both menu delegates keep a reference back to this controller so they can set the
            // exported flags right before their menus open.
            this.ovFoldersMenu.Delegate = new FolderTreeViewMenuDelegate(this);
            this.cvFilesMenu.Delegate = new FileCollectionViewMenuDelegate(this);

            // Add a root folder "/"
            _rootNode = new PathNode("/", "/", NSImage.ImageNamed(NSImageName.RootFolderTrackingIcon));
            // Inserting at index 0 makes the root the outline's row 0, which SelectNodeFromPath
            // relies on when it counts rows.
            tcFolders.InsertObject(_rootNode, NSIndexPath.FromIndex(0));

            // Used only when remote mode has an empty domain; local mode browses the configured
            // folder instead.
            string startPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (_configurationModel.UseRemote)
            {
                string domain = _configurationModel.Domain;
                if (!string.IsNullOrEmpty(domain))
                {
                    // Strips one leading and one trailing slash, so "/share/docs/" becomes
                    // "share/docs", while "//share" only loses its first slash and stays "/share".
                    if (domain.StartsWith("/", StringComparison.InvariantCulture))
                    {
                        domain = domain.Substring(1, domain.Length - 1);
                    }
                    if (domain.EndsWith("/", StringComparison.InvariantCulture))
                    {
                        domain = domain.Substring(0, domain.Length - 1);
                    }
                }
                else
                {
                    // Without a domain there is nothing to mount, so remote mode falls back to the
                    // local Desktop and skips the rest of the setup.
                    GoTo(startPath, true);
                    return;
                }

                _currentMountedVolumeHost = string.Format("{0}@{1}://{2}", _configurationModel.UserName, _configurationModel.Host, domain);

                // If the connection was already established
                var possibleLocalPaths = new DirectoryInfo(Constants.MountRepository).GetDirectories();
                string localPath = null;
                // Scans each directory in the mount repository and stops at the first one whose
                // server host equals the key; GetDirectories throws if the repository directory
                // does not exist.
                foreach (var path in possibleLocalPaths)
                {
                    string server = Daldevel.NativeHelper.NativeHelper.GetServerHostFromMountedVolume(path.FullName);
                    if (string.IsNullOrEmpty(server))
                    {
                        continue;
                    }

                    if (string.Equals(server, _currentMountedVolumeHost))
                    {
                        localPath = path.FullName;
                        break;
                    }
                }

                // Nothing is mounted yet, so the code observes workspace mount notifications
                // before running the mount script, and InfoHandler can navigate once the volume
                // appears.
                if (string.IsNullOrEmpty(localPath))
                {
                    // Will be cleaned up by Terminate

                    NSWorkspace.SharedWorkspace.NotificationCenter.AddObserver(this,
                                                                               new Selector("volumeDidMountNotification:"),
                                                                               (NSString)"NSWorkspaceDidMountNotification",
                                                                               null);

                    // If the connection does not already exist, mount it with an AppleScript
                    NSDictionary scriptError;
                    // Each value passes through EscapeAppleScriptString, so backslashes and double
                    // quotes inside it cannot end the quoted AppleScript string early.
                    var mountDriveScript = new NSAppleScript($@"mount volume ""sftp://{EscapeAppleScriptString(_configurationModel.UserName)}:{EscapeAppleScriptString(_configurationModel.Password)}@{EscapeAppleScriptString(_configurationModel.Host)}/{EscapeAppleScriptString(domain)}""");
                    // A non-null error dictionary marks a failed script; the mount is not retried.
                    mountDriveScript.ExecuteAndReturnError(out scriptError);
                    // On failure the message is shown, the observer is removed and the host key is
                    // cleared, so Terminate and InfoHandler no longer treat a mount as pending.
                    if (scriptError != null)
                    {
                        var message = Kernel.UIService.ShowErrorMessage(scriptError.ValueForKey((NSString)"NSAppleScriptErrorMessage").ToString(), false);
                        NSWorkspace.SharedWorkspace.NotificationCenter.RemoveObserver(this);
                        _currentMountedVolumeHost = null;
                    }
                }
                else
                {
                    // Already mounted: browse the volume at once, expand its selected row so
                    // subfolders show, and clear the key because no mount notification is awaited.
                    GoTo(localPath, true);

                    if (ovFolders.SelectedRows != null && ovFolders.SelectedRows.Count > 0)
                    {
                        ovFolders.ExpandItem(ovFolders.ItemAtRow(ovFolders.SelectedRow));
                    }

                    _currentMountedVolumeHost = null;
                }
            }
            else
            {
                // Local mode; if the configured folder is not an existing directory, GoTo ignores
                // it and nothing is selected.
                GoTo(_configurationModel.Folder, true);
            }
        }

        /// <summary>
        /// Can be called more than once; the observer is removed only on the first call, and only
        /// while a mount is still pending, but base.Terminate runs on every call.
        /// </summary>
        public override void Terminate()
        {
            if (!_terminated)
            {
                if (!string.IsNullOrEmpty(_currentMountedVolumeHost))
                {
                    NSWorkspace.SharedWorkspace.NotificationCenter.RemoveObserver(this);
                }

                _terminated = true;
            }

            base.Terminate();
        }

        protected override void Dispose(bool disposing)
        {
            // Terminating first removes the notification observer before the base class releases
            // the native object.
            Terminate();

            base.Dispose(disposing);
        }

        #endregion

        #region Actions

        // Header View
        [Action("butBackClick:")]
        void HeaderViewBackClicked(NSObject sender)
        {
            // Verify that we are in a location where we can go back 
            if (CurrentNode == null || CurrentNode.Parent == null)
            {
                // The root node has no Parent, so Back does nothing at "/" or when no current node
                // is set.
                return;
            }

            // Add Current path in the forward list 
            _forwardLocations.Push(TreePath);

            // Update the booleans
            CanGoForward = true;

            // Go to the parent path
            GoTo(CurrentNode.Parent.Path, true);
        }

        /// <summary>
        /// Pops the newest forward path. A path whose directory has since vanished is dropped
        /// without navigating, and CanGoForward is recomputed from what is left.
        /// </summary>
        [Action("butForwardClick:")]
        void HeaderViewForwardClicked(NSObject sender)
        {
            // Verify that we can go forward
            if (_forwardLocations.Count <= 0)
            {
                return;
            }

            // Get the next path we will display
            var treePath = _forwardLocations.Pop();

            if (Directory.Exists(treePath))
            {
                GoTo(treePath);
            }

            // Reset the boolean variables
            CanGoForward = _forwardLocations.Count > 0;
        }

        /// <summary>
        /// CurrentNode is set by GoTo only when its path equals TreePath apart from trailing
        /// slashes, so the existence check and the info call name the same folder.
        /// </summary>
        [Action("butInfoClick:")]
        void HeaderViewInfoClicked(NSObject sender)
        {
            if (CurrentNode != null)
            {
                if (Directory.Exists(CurrentNode.Path))
                {
                    FileHelper.GetInfo(TreePath);
                }
            }
        }

        // Collection View
        [Action("mnuCollectionViewCopyClick:")]
        void Menu_CollectionViewCopy(NSObject sender)
        {
            // Copy
            var items = new List<PathNode>();
            // Only PathNode entries of the file selection are gathered; any other objects are
            // skipped.
            var selectedNodes = acFiles.SelectedObjects;
            if (selectedNodes != null && selectedNodes.Length > 0)
            {
                foreach (var selectedNode in selectedNodes)
                {
                    if (selectedNode is PathNode node)
                    {
                        items.Add(node);
                    }
                }
            }

            var cnt = items.Count;
            if (cnt <= 0)
            {
                return;
            }

            // Writes the full paths under the private pasteboard type, which is what the paste and
            // move actions later require.
            var paths = items.Select(i => i.Path).ToArray();
            FileHelper.CopyPaths(paths, _pasteboardAppTypeString);
        }

        /// <summary>
        /// With no file selected, it falls back to the folder being shown. It opens one info panel
        /// per item, and stops at the first item that no longer exists, so items after it get no
        /// panel.
        /// </summary>
        [Action("mnuCollectionViewGetInfoClick:")]
        void Menu_CollectionViewGetInfo(NSObject sender)
        {
            // Retrieve the infos on a file / folder
            var items = new List<PathNode>();
            var selectedNodes = acFiles.SelectedObjects;
            if (selectedNodes != null && selectedNodes.Length > 0)
            {
                foreach (var selectedNode in selectedNodes)
                {
                    if (selectedNode is PathNode node)
                    {
                        items.Add(node);
                    }
                }
            }
            else if (CurrentNode != null)
            {
                items.Add(CurrentNode);
            }

            var cnt = items.Count;
            if (cnt <= 0)
            {
                return;
            }

            foreach (var item in items)
            {
                if (!Directory.Exists(item.Path) && !File.Exists(item.Path))
                {
                    return;
                }

                FileHelper.GetInfo(item.Path);
            }
        }

        /// <summary>
        /// The target is the first selected object when it is a folder, otherwise the folder being
        /// shown. For example, selecting a file and choosing Move pastes into the current folder.
        /// PastePaths receives true here and false in the paste actions.
        /// </summary>
        [Action("mnuCollectionViewMoveClick:")]
        void Menu_CollectionViewMove(NSObject sender)
        {
            PathNode node = null;
            if (acFiles.SelectedObjects != null && acFiles.SelectedObjects.Length > 0)
            {
                node = acFiles.SelectedObjects[0] as PathNode;
            }

            if (node == null || node.Leaf)
            {
                node = CurrentNode;
            }

            if (node == null || !Directory.Exists(node.Path))
            {
                return;
            }

            if (!HasValidDataInClipboard())
            {
                return;
            }

            PastePaths(node, true);
        }
        
        /// <summary>
        /// Trashes each selected item in turn. An error shows a Skip / Skip All / Cancel dialog.
        /// Skip All maps to DialogResult.No and silences later errors, and Cancel stops before the
        /// remaining items. The current folder is refreshed in every case, including after Cancel.
        /// </summary>
        [Action("mnuCollectionViewMoveToTrashClick:")]
        void Menu_CollectionViewDelete(NSObject sender)
        {
            var items = new List<PathNode>();
            var selectedNodes = acFiles.SelectedObjects;
            if (selectedNodes != null)
            {
                if (selectedNodes.Length > 0)
                {
                    foreach (var selectedNode in selectedNodes)
                    {
                        if (selectedNode is PathNode node)
                        {
                            items.Add(node);
                        }
                    }
                }
            }

            var cnt = items.Count;
            if (cnt <= 0)
            {
                return;
            }

            DeleteErrorAction skipGlobalErrorAction = DeleteErrorAction.Skip;
            foreach (var item in items)
            {
                // The second argument marks the URL as a directory for folder nodes, since Leaf is
                // true only for files.
                var nsUrl = new NSUrl(item.Path, !item.Leaf);
                if (nsUrl == null)
                {
                    return;
                }

                var ret = NSFileManager.DefaultManager.TrashItem(nsUrl, out NSUrl outResultingUrl, out NSError error);
                // After Skip All, errors are ignored without a dialog, so with three items where
                // the second fails and Skip All is chosen, the third is still trashed and any
                // error from it goes unseen.
                if (error != null && skipGlobalErrorAction != DeleteErrorAction.SkipAll)
                {
                    var result = Kernel.UIService.ShowYesNoCancelMessage(NSImage.ImageNamed("cancel").ToIImage(),
                                                                         error.LocalizedFailureReason,
                                                                         UIResources.butSkip,
                                                                         UIResources.butSkipAll,
                                                                         UIResources.butCancel,
                                                                         error.LocalizedDescription,
                                                                         View.Window.ToIWindow());

                    if (result == System.Windows.Forms.DialogResult.No)
                    {
                        skipGlobalErrorAction = DeleteErrorAction.SkipAll;
                    }
                    else if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        break;
                    }
                }
            }

            if (CurrentNode != null)
            {
                CurrentNode.RefreshChildren();
            }
        }

        /// <summary>
        /// Creates a folder in the folder being shown, then looks the new path up among the
        /// refreshed children. It starts inline renaming in the collection only if that node exists
        /// on disk; otherwise nothing more happens.
        /// </summary>
        [Action("mnuCollectionViewNewFolderClick:")]
        void Menu_CollectionViewNewFolder(NSObject sender)
        {
            var toRename = CurrentNode;
            if (toRename == null)
            {
                return;
            }

            var newFolderPath = CreateNewFolder(toRename);
            if (string.IsNullOrEmpty(newFolderPath))
            {
                return;
            }

            // CreateNewFolder has already refreshed this node's children, so the new entry can be
            // found by exact path.
            var node = toRename.AllChildren.ToManagedArray<PathNode>().FirstOrDefault(e => e.Path == newFolderPath);
            if (node == null)
            {
                return;
            }

            if (!Directory.Exists(node.Path) && !File.Exists(node.Path))
            {
                return;
            }

            node.CanRenameInCollectionView = true;
        }

        /// <summary>
        /// Reveals the first selected item in Finder, or the folder being shown when nothing is
        /// selected; a path that no longer exists is ignored.
        /// </summary>
        [Action("mnuCollectionViewOpenInFinderClick:")]
        void Menu_CollectionViewOpenInFinder(NSObject sender)
        {
            var item = CurrentNode;
            if (acFiles.SelectedObjects != null && acFiles.SelectedObjects.Length > 0)
            {
                item = acFiles.SelectedObjects[0] as PathNode;
            }

            if (item == null)
            {
                return;
            }

            if (!Directory.Exists(item.Path) && !File.Exists(item.Path))
            {
                return;
            }

            FileHelper.RevealInFinder(item.Path);
        }

        /// <summary>
        /// Uses the same target rule as the move action (a selected folder, otherwise the folder
        /// being shown) and pastes without moving.
        /// </summary>
        [Action("mnuCollectionViewPasteClick:")]
        void Menu_CollectionViewPaste(NSObject sender)
        {
            PathNode node = null;
            if (acFiles.SelectedObjects != null && acFiles.SelectedObjects.Length > 0)
            {
                node = acFiles.SelectedObjects[0] as PathNode;
            }

            if (node == null || node.Leaf)
            {
                node = CurrentNode;
            }

            if (node == null || !Directory.Exists(node.Path))
            {
                return;
            }

            if (!HasValidDataInClipboard())
            {
                return;
            }

            PastePaths(node, false);
        }

        /// <summary>
        /// Reloads the children of the folder being shown so the collection picks up changes made
        /// outside the app.
        /// </summary>
        [Action("mnuCollectionViewRefreshClick:")]
        void Menu_CollectionViewRefresh(NSObject sender)
        {
            PathNode toRefresh = CurrentNode;
            if (toRefresh == null)
            {
                return;
            }

            toRefresh.RefreshChildren();
        }

        /// <summary>
        /// Starts inline renaming of the first selected item once it is confirmed to still exist;
        /// setting CanRenameInCollectionView is what turns editing on.
        /// </summary>
        [Action("mnuCollectionViewRenameClick:")]
        void Menu_CollectionViewRename(NSObject sender)
        {
            if (acFiles.SelectedObjects == null || acFiles.SelectedObjects.Length == 0)
            {
                return;
            }

            var node = acFiles.SelectedObjects[0] as PathNode;

            if (!Directory.Exists(node.Path) && !File.Exists(node.Path))
            {
                return;
            }

            node.CanRenameInCollectionView = true;
        }

        // TreeView
        [Action("mnuTreeViewCopyClick:")]
        void Menu_TreeViewCopy(NSObject sender)
        {
            // Copy
            var item = TreePathContextMenu.Length < 1 ? null : TreePathContextMenu[0];

            if (item == null || item.IsRoot)
            {
                return;
            }

            if (!Directory.Exists(item.Path))
            {
                return;
            }

            FileHelper.CopyPaths(new[] { item.Path }, _pasteboardAppTypeString);
        }

        /// <summary>
        /// Uses the clicked row only; the root is skipped because it has no Parent.
        /// </summary>
        [Action("mnuTreeViewGetInfoClick:")]
        void Menu_TreeViewGetInfo(NSObject sender)
        {
            // Retrieve the infos on a file or folder
            var item = ClickedNode;

            if (item == null || item.Parent == null)
            {
                return;
            }

            if (!Directory.Exists(item.Path))
            {
                return;
            }

            FileHelper.GetInfo(item.Path);
        }

        [Action("mnuTreeViewMoveClick:")]
        void Menu_TreeViewMove(NSObject sender)
        {
            // The target must be an existing directory, and pasteboard data of the private type
            // must be present, before anything is moved into it.
            var node = TreePathContextMenu.Length < 1 ? null : TreePathContextMenu[0];

            if (node == null || !Directory.Exists(node.Path))
            {
                return;
            }

            if (!HasValidDataInClipboard())
            {
                return;
            }

            PastePaths(node, true);
        }

        /// <summary>
        /// Trashes only the first target folder. Errors are reported once, without skip options,
        /// and the parent is refreshed afterwards so the outline drops the row.
        /// </summary>
        [Action("mnuTreeViewMoveToTrashClick:")]
        void Menu_TreeViewDelete(NSObject sender)
        {
            var item = TreePathContextMenu.Length < 1 ? null : TreePathContextMenu[0];

            if (item == null || item.IsRoot)
            {
                return;
            }

            if (!Directory.Exists(item.Path))
            {
                return;
            }

            var nsUrl = new NSUrl(item.Path, !item.Leaf);
            if (nsUrl == null)
            {
                return;
            }

            var ret = NSFileManager.DefaultManager.TrashItem(nsUrl, out NSUrl outResultingUrl, out NSError error);
            if (error != null)
            {
                var b = Kernel.UIService.ShowErrorMessage(error.LocalizedFailureReason, error.LocalizedDescription, View.Window.ToIWindow(), false);
            }

            item.Parent.RefreshChildren();
        }

        /// <summary>
        /// Creates the folder inside the clicked folder and expands that row so the new child gets
        /// a row of its own. It then finds the child's row by path and starts editing its first
        /// column. CanRename must be set first because the cell's editable binding reads it.
        /// </summary>
        [Action("mnuTreeViewNewFolderClick:")]
        void Menu_TreeViewNewFolder(NSObject sender)
        {
            var toRename = ClickedNode;
            if (toRename == null)
            {
                return;
            }

            var newFolderPath = CreateNewFolder(toRename);
            if (string.IsNullOrEmpty(newFolderPath))
            {
                return;
            }

            // GetRowFromPath scans visible rows only; the clicked row is visible, so its index is
            // found here.
            var idx = GetRowFromPath(toRename.Path);
            var parent = ovFolders.ItemAtRow(idx);
            if (!ovFolders.IsItemExpanded(parent))
            {
                ovFolders.ExpandItem(parent);
            }

            // Returns -1 when the new folder's row is not visible, in which case no edit starts.
            var toEdit = GetRowFromPath(newFolderPath);
            if (toEdit != -1)
            {
                var item = ovFolders.ItemAtRow(toEdit) as NSTreeNode;
                var node = item == null ? null : item.RepresentedObject as PathNode;
                if (node != null)
                {
                    node.CanRename = true;

                    // Create an event at runtime
                    var evt = new NSEvent();
                    ovFolders.EditColumn(0, toEdit, evt, true);
                }
            }
        }

        /// <summary>
        /// Reveals the clicked folder in Finder; the root, which has no Parent, is skipped.
        /// </summary>
        [Action("mnuTreeViewOpenInFinderClick:")]
        void Menu_TreeViewOpenInFinder(NSObject sender)
        {
            // Open in Finder
            var item = ClickedNode;

            if (item == null || item.Parent == null)
            {
                return;
            }

            if (!Directory.Exists(item.Path))
            {
                return;
            }

            FileHelper.RevealInFinder(item.Path);
        }

        /// <summary>
        /// Pastes into the first target folder without moving, only when private pasteboard data
        /// exists.
        /// </summary>
        [Action("mnuTreeViewPasteClick:")]
        void Menu_TreeViewPaste(NSObject sender)
        {
            // Paste
            var node = TreePathContextMenu.Length < 1 ? null : TreePathContextMenu[0];

            if (node == null || !Directory.Exists(node.Path))
            {
                return;
            }

            if (!HasValidDataInClipboard())
            {
                return;
            }

            PastePaths(node, false);
        }

        /// <summary>
        /// Reloads the clicked folder's children; a click on empty space leaves ClickedNode null
        /// and does nothing.
        /// </summary>
        [Action("mnuTreeViewRefreshClick:")]
        void Menu_TreeViewRefresh(NSObject sender)
        {
            PathNode toRefresh = ClickedNode;
            if (toRefresh == null)
            {
                return;
            }

            toRefresh.RefreshChildren();
        }

        /// <summary>
        /// Renames in place: it finds the clicked folder's visible row, allows editing through
        /// CanRename, and starts editing column 0. FolderTextFieldDelegate clears the flag when
        /// editing ends.
        /// </summary>
        [Action("mnuTreeViewRenameClick:")]
        void Menu_TreeViewRename(NSObject sender)
        {
            var item = ClickedNode;
            if (item == null || item.Parent == null)
            {
                return;
            }

            if (!Directory.Exists(item.Path))
            {
                return;
            }

            var toEdit = GetRowFromPath(item.Path);
            if (toEdit != -1)
            {
                var nsnode = ovFolders.ItemAtRow(toEdit) as NSTreeNode;
                var node = nsnode == null ? null : nsnode.RepresentedObject as PathNode;
                if (node != null)
                {
                    node.CanRename = true;

                    // Create an event at runtime
                    var evt = new NSEvent();
                    ovFolders.EditColumn(0, toEdit, evt, true);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, because the reverse order would
        /// double the backslashes added for quotes. For example, a"b\c becomes a\"b\\c. Null stays
        /// null.
        /// </summary>
        static string EscapeAppleScriptString(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Checks only that data of the private type exists; it does not check what the stored
        /// paths point to.
        /// </summary>
        bool HasValidDataInClipboard()
        {
            return NSPasteboard.GeneralPasteboard.GetDataForType(_pasteboardAppTypeString) != null;
        }

        /// <summary>
        /// Returns null when the helper creates nothing; otherwise it refreshes the parent so the
        /// new folder is among its children before callers search for it.
        /// </summary>
        string CreateNewFolder(PathNode parentNode)
        {
            var newFolderPath = FileHelper.CreateNewFolder(parentNode.Path, View.Window.ToIWindow());
            if (newFolderPath == null)
            {
                return null;
            }

            // Refresh the currently selected folder
            parentNode.RefreshChildren();

            return newFolderPath;
        }

        /// <summary>
        /// Double-clicking a folder navigates into it. Double-clicking a file hands it to the open
        /// command with its path wrapped in quotes and its backslashes and quotes escaped, so
        /// spaces in the path stay one argument.
        /// </summary>
        void Handle_OnDoubleClick(object sender, EventArgs e)
        {
            // Verify that the user has select one file of folder in the Collection View.
            if (acFiles.SelectedObjects == null || acFiles.SelectedObjects.Length == 0)
            {
                return;
            }

            var toGoTo = acFiles.SelectedObjects[0] as PathNode;
            if (Directory.Exists(toGoTo.Path))
            {
                GoTo(toGoTo.Path);
            }
            else if (File.Exists(toGoTo.Path))
            {
                var startFile = System.Diagnostics.Process.Start("open", $"\"{toGoTo.Path.Replace("\\", "\\\\").Replace("\"", "\\\"")}\"");
            }
        }

        /// <summary>
        /// Pushes the path and each ancestor up to "/" onto a stack, so they come off root first.
        /// Then it walks down from _rootNode, matching children by exact path. For example, "/a/b"
        /// pushes "/a/b", "/a", "/" and then looks up "/", then "/a", then "/a/b". It returns null
        /// when any level is missing from the loaded children, or when the ancestor walk ends
        /// without reaching "/".
        /// </summary>
        PathNode GetNodeFromPath(string path)
        {
            Stack<string> toParse = new Stack<string>();

            while (true)
            {
                toParse.Push(path);
                if (path == "/")
                {
                    path = null;
                    break;
                }

                var parentPath = Directory.GetParent(path);
                if (parentPath == null)
                {
                    return null;
                }

                path = parentPath.FullName;

                if (string.IsNullOrEmpty(path))
                {
                    break;
                }
            }

            PathNode foundNode = null;
            while (toParse.Count > 0)
            {
                var pathToLook = toParse.Pop();

                if (pathToLook == "/")
                {
                    foundNode = _rootNode;
                }
                else
                {
                    // Only children already loaded into the node are searched; this lookup does
                    // not refresh anything.
                    var children = foundNode.AllChildren.ToManagedArray<PathNode>();
                    if (children != null)
                    {
                        foundNode = children.FirstOrDefault(e => e.Path == pathToLook);
                    }
                    else
                    {
                        foundNode = null;
                        break;
                    }
                }

                if (foundNode == null)
                {
                    break;
                }
            }

            return foundNode;
        }

        /// <summary>
        /// Linear scan over the visible rows with an exact, case-sensitive path comparison; a
        /// folder under a collapsed parent has no row and yields -1.
        /// </summary>
        int GetRowFromPath(string path)
        {
            nint i;
            for (i = 0; i < ovFolders.RowCount; i++)
            {
                var item = ovFolders.ItemAtRow(i) as NSTreeNode;
                var representedObject = item == null ? null : item.RepresentedObject as PathNode;
                if (representedObject != null)
                {
                    if (string.Equals(representedObject.Path, path))
                    {
                        return (int)i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Advances rootIndex past the visible rows below an expanded node, recursing into expanded
        /// children, so the caller's row counter stays aligned with the outline. For example, a
        /// node at row 3 that is expanded with two collapsed child folders leaves rootIndex at 5.
        /// </summary>
        void NumberOfSubRowsExpanded(PathNode rootNode, ref int rootIndex)
        {
            if (!ovFolders.IsItemExpanded(ovFolders.ItemAtRow(rootIndex)))
            {
                return;
            }

            var children = rootNode.Folders.ToManagedArray<PathNode>();
            foreach (var node in children)
            {
                rootIndex++;
                NumberOfSubRowsExpanded(node, ref rootIndex);
            }
        }

        void SelectNodeFromPath(string path)
        {
            // First Item is always "/" and is what we browse at start
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Select root folder
            if (path == "/")
            {
                // The root is row 0 because it is the only top-level item; for "/" the split below
                // is empty, so the loop does not run.
                ovFolders.SelectRow(0, false);
                ovFolders.ScrollRowToVisible(0);
                CanGoBack = false;
            }

            // Do not try to select the node if the path does not exists
            if (!Directory.Exists(path))
            {
                return;
            }

            // Split the path
            var subPaths = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // The root is expanded first so its child folders have rows to count.
            var item = ovFolders.ItemAtRow(0) as NSTreeNode;
            if (!ovFolders.IsItemExpanded(item))
            {
                ovFolders.ExpandItem(item);
            }

            // Builds the path one component at a time and counts rows while scanning each level's
            // folders in order. For "/Users/x" it looks for "/Users" among the root's folders and
            // then for "/Users/x" among that node's folders. rowIndex grows by one per sibling
            // visited, plus the visible rows of any expanded sibling passed on the way.
            var currentPath = string.Empty;
            int i = 0;
            int rowIndex = 0;
            var currentNode = _rootNode;
            while (i < subPaths.Length)
            {
                // The built path has no trailing slash, so a match requires child node paths
                // without one.
                currentPath = currentPath + "/" + subPaths[i];

                bool hasFound = false;
                for (nuint j = 0; j < currentNode.Folders.Count; j++)
                {
                    rowIndex++;
                    var childNode = currentNode.Folders.GetItem<PathNode>(j);
                    if (string.Equals(childNode.Path, currentPath))
                    {
                        // As we found our item, assign it & iterate to the next one
                        currentNode = childNode;

                        if (i == subPaths.Length - 1)
                        {
                            // The last component is the target, so its row is selected and
                            // scrolled into view, and Back becomes possible because the target is
                            // below the root.
                            ovFolders.SelectRow(rowIndex, false);
                            ovFolders.ScrollRowToVisible(rowIndex);

                            CanGoBack = true;
                        }
                        else
                        {
                            // Check if the parent is expanded

                            var parentItem = ovFolders.ItemAtRow(rowIndex) as NSTreeNode;
                            // Expanding an intermediate folder gives its children rows;
                            // ShouldExpandItem refreshes them on expansion.
                            if (!ovFolders.IsItemExpanded(parentItem))
                            {
                                ovFolders.ExpandItem(parentItem);
                            }
                            else
                            {
                                // An already expanded folder gets no expand callback, so its
                                // children are refreshed here instead.
                                currentNode.RefreshChildren();
                            }
                        }

                        i++;
                        hasFound = true;
                        break;
                    }
                    else
                    {
                        // Rows of an expanded sibling sit between this sibling and the next, so
                        // they must be counted to keep rowIndex correct.
                        if (ovFolders.IsItemExpanded(ovFolders.ItemAtRow(rowIndex)))
                        {
                            NumberOfSubRowsExpanded(childNode, ref rowIndex);
                        }
                    }
                }

                // A missing component ends the walk and leaves the outline selection as it was.
                if (!hasFound)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Changes nothing when the path is the current one or is not an existing directory.
        /// Otherwise it sets the path inside a treePath change notification and optionally selects
        /// the matching tree row. It then sets CurrentNode to the selected tree node if its path
        /// matches, refreshing that node's children, or to null. Trailing slashes are ignored in
        /// the match, so "/Volumes/share/" matches a node whose path is "/Volumes/share".
        /// </summary>
        void GoTo(string treePath, bool updateTreeView = true)
        {
            if (treePath != TreePath)
            {
                if (Directory.Exists(treePath))
                {
                    WillChangeValue("treePath");

                    _treePath = treePath;

                    if (updateTreeView)
                    {
                        SelectNodeFromPath(_treePath);
                    }
                    else
                    {
                        // The tree already reflects the selection, so only the Back flag is
                        // derived: enabled anywhere except "/".
                        CanGoBack = _treePath != "/";
                    }

                    var selectedNodes = tcFolders.SelectedNodes;
                    var node = selectedNodes != null && selectedNodes.Length > 0 ? selectedNodes[0].RepresentedObject as PathNode : null;
                    if (node != null && node.Path.TrimEnd('/') == _treePath.TrimEnd('/'))
                    {
                        node.RefreshChildren();
                    }
                    else
                    {
                        node = null;
                    }
                    CurrentNode = node;

                    DidChangeValue("treePath");
                }
            }
        }

        /// <summary>
        /// Called for each workspace mount notification while a mount is pending. It reads the
        /// device path, asks NativeHelper for that volume's server host and ignores every mount
        /// whose host differs from the pending key. On a match it navigates to the volume, expands
        /// its row, stops observing and clears the key.
        /// </summary>
        [Export("volumeDidMountNotification:")]
        void InfoHandler(NSNotification notification)
        {
            var path = notification.UserInfo.ValueForKey((NSString)"NSDevicePath") as NSString;

            var devicePath = path == null ? null : path.ToString();
            if (devicePath != null)
            {
                var hostName = Daldevel.NativeHelper.NativeHelper.GetServerHostFromMountedVolume(devicePath);
                if (string.Equals(hostName, _currentMountedVolumeHost))
                {
                    GoTo(devicePath);

                    if (ovFolders.SelectedRows != null && ovFolders.SelectedRows.Count > 0)
                    {
                        ovFolders.ExpandItem(ovFolders.ItemAtRow(ovFolders.SelectedRow));
                    }

                    NSWorkspace.SharedWorkspace.NotificationCenter.RemoveObserver(this);
                    _currentMountedVolumeHost = null;
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Tree delete and copy are allowed whenever any folder is selected, even though the
        /// actions then act on TreePathContextMenu's targets.
        /// </summary>
        bool Menu_TreeViewDelete_Validate()
        {
            return SelectedFolders != null && SelectedFolders.Length > 0;
        }

        bool Menu_TreeViewCopy_Validate()
        {
            return SelectedFolders != null && SelectedFolders.Length > 0;
        }

        /// <summary>
        /// Tree paste and move depend only on private pasteboard data; the target folder is checked
        /// when the action runs.
        /// </summary>
        bool Menu_TreeViewPaste_Validate()
        {
            return HasValidDataInClipboard();
        }

        bool Menu_TreeViewMove_Validate()
        {
            return HasValidDataInClipboard();
        }

        /// <summary>
        /// Collection delete and copy need at least one selected object.
        /// </summary>
        bool Menu_CollectionViewDelete_Validate()
        {
            return acFiles.SelectedObjects != null && acFiles.SelectedObjects.Length > 0;
        }

        bool Menu_CollectionViewCopy_Validate()
        {
            return acFiles.SelectedObjects != null && acFiles.SelectedObjects.Length > 0;
        }

        bool Menu_CollectionViewPaste_Validate()
        {
            return HasValidDataInClipboard();
        }

        bool Menu_CollectionViewMove_Validate()
        {
            return HasValidDataInClipboard();
        }

        #endregion 

        #region Nested Types

        /// <summary>
        /// Folder outline delegate. Each row gets a reused cell whose text and image are bound to
        /// the PathNode's RealName, canRename and icon keys, and a new text-field delegate for that
        /// node. Expanding any folder first refreshes its children, and expansion is always
        /// allowed.
        /// </summary>
        class FolderTreeViewDelegate : NSOutlineViewDelegate
        {
            public FolderTreeViewDelegate()
            {
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                var folder = (PathNode)((NSTreeNode)item).RepresentedObject;

                NSTableCellView cellView = outlineView.MakeView("TreeViewColumnCellIdentifier", this) as NSTableCellView;
                cellView.TextField.Delegate = new FolderTextFieldDelegate(folder);
                cellView.TextField.Bind("value".ToNSString(), folder, "RealName", ObjectHelper.NSDictionaryEmpty);
                cellView.TextField.Bind("editable".ToNSString(), folder, "canRename", ObjectHelper.NSDictionaryEmpty);
                cellView.TextField.Bind("toolTip".ToNSString(), folder, "canRename", ObjectHelper.NSDictionaryEmpty);
                cellView.ImageView.Bind("image".ToNSString(), folder, "icon", ObjectHelper.NSDictionaryEmpty);
                return cellView;
            }

            public override bool ShouldExpandItem(NSOutlineView outlineView, NSObject item)
            {
                var folder = (PathNode)((NSTreeNode)item).RepresentedObject;
                folder.RefreshChildren();

                return true;
            }
        }

        /// <summary>
        /// Before the folder menu opens, it sets whether the clicked row is the root, whether paste
        /// is possible and whether any row was clicked. A click on empty space is treated like the
        /// root with nothing to paste, so row-specific items stay off.
        /// </summary>
        class FolderTreeViewMenuDelegate : NSMenuDelegate
        {
            readonly EmbeddedFileExplorerViewController _parent;
            public FolderTreeViewMenuDelegate(EmbeddedFileExplorerViewController parent)
            {
                _parent = parent;
            }

            public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
            {
            }

            public override void MenuWillOpen(NSMenu menu)
            {
                var node = _parent.ClickedNode;
                if (node != null)
                {
                    _parent.ClickedRowIsRoot = node.IsRoot;
                    _parent.CanPaste = _parent.HasValidDataInClipboard();
                    _parent.HasClickedRow = true;
                }
                else
                {
                    _parent.ClickedRowIsRoot = true;
                    _parent.CanPaste = false;
                    _parent.HasClickedRow = false;
                }
            }
        }

        /// <summary>
        /// Before the file menu opens, it sets the selection and paste flags; with no current
        /// folder both are false, because paste needs a target folder.
        /// </summary>
        class FileCollectionViewMenuDelegate : NSMenuDelegate
        {
            readonly EmbeddedFileExplorerViewController _parent;
            public FileCollectionViewMenuDelegate(EmbeddedFileExplorerViewController parent)
            {
                _parent = parent;
            }

            public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
            {
            }

            public override void MenuWillOpen(NSMenu menu)
            {
                var files = _parent.acFiles.SelectedObjects;
                var selectedFiles = files != null && files.Length > 0;

                if (_parent.CurrentNode != null)
                {
                    _parent.HasSelection = selectedFiles;
                    _parent.CanPaste = _parent.HasValidDataInClipboard();
                }
                else
                {
                    _parent.HasSelection = false;
                    _parent.CanPaste = false;
                }
            }
        }

        /// <summary>
        /// Clears CanRename when inline editing ends, so the cell, whose editable binding reads
        /// that flag, returns to read-only until the next rename or new-folder action.
        /// </summary>
        class FolderTextFieldDelegate : NSTextFieldDelegate
        {
            readonly PathNode _pathNode;
            public FolderTextFieldDelegate(PathNode node)
            {
                _pathNode = node;
            }

            public override void EditingEnded(NSNotification notification)
            {
                _pathNode.CanRename = false;
            }
        }

        /// <summary>
        /// Outcomes for trash errors in the collection delete action: Skip keeps prompting on later
        /// errors, and SkipAll suppresses further prompts for the rest of that delete.
        /// </summary>
        enum DeleteErrorAction
        {
            Skip = 0,
            SkipAll,
            Cancel,
        }

        #endregion
    }
}
