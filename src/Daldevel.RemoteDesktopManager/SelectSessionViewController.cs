/*
 * Shows a tree of connections in an outline view and lets the user pick some of them. The
 * parameterized constructor fixes the connection set, falling back to ConnectionService.Sessions.
 * AwakeFromNib loads that set into a ConnectionTreeViewModel and queues InitializeTree, which
 * marks the nodes whose connection ID is in SelectedConnectionGuids and then expands the tree.
 * Selection lives in the TreeListNode.Selected flags. SelectAll and UnselectAll flip those flags
 * inside KVO change notifications for "selectionIndexPaths", and SelectedConnections walks the
 * tree to collect the selected leaves.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AppKit;
using Client;
using Foundation;
using Core;
using Core.Graphics;
using CoreGraphics;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
    [Register(nameof(SelectSessionViewController))]
    public partial class SelectSessionViewController : BaseViewController
    {

        /// <summary>
        /// Assigned only by the parameterized constructor; this set is loaded into the tree model
        /// in AwakeFromNib.
        /// </summary>
        private readonly Connection[] _sessions;

        /// <summary>
        /// IDs to preselect, read by InitializeTree; when null, VisitInitTree returns at once and
        /// nothing is preselected.
        /// </summary>
        private Guid[] _selectedConnectionsGuid = null;

        /// <summary>
        /// Backing field for the exported selectionIndexPaths key; this class only stores and
        /// returns whatever is set.
        /// </summary>
        private NSArray selectionIndexPaths;

        /// <summary>
        /// Its TreeView root nodes are the starting point of every Visit walk below.
        /// </summary>
        private readonly ConnectionTreeViewModel _connectionTreeList = new ConnectionTreeViewModel(ConnectionTreeMode.NoSearchField, null);

        public SelectSessionViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectSessionViewController(NSCoder coder) : base(coder)
        {

        }

        /// <summary>
        /// Loads the "SelectSessionView" nib from the main bundle; a null argument falls back to
        /// ConnectionService.Sessions.
        /// </summary>
        public SelectSessionViewController(Connection[] sessions = null) : base("SelectSessionView", NSBundle.MainBundle)
        {
            if (sessions == null)
            {
                this._sessions = ConnectionService.Sessions;
            }
            else
            {
                this._sessions = sessions;
            }
        }

        [Outlet]
        private NSOutlineView ovConnections { get; set; }

        [Outlet]
        private NSTreeController tcConnections { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears the reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (ovConnections != null)
            {
                ovConnections.Dispose();
                ovConnections = null;
            }

            if (tcConnections != null)
            {
                tcConnections.Dispose();
                tcConnections = null;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            this.ovConnections.Delegate = new outlineViewDelegate(ImageService.SmallImageList);
            this._connectionTreeList.LoadConnectionList(this._sessions);
            // A zero delay queues InitializeTree for a later run loop pass, so
            // SelectedConnectionGuids set right after construction in the same pass is still
            // applied.
            this.PerformSelector(new Selector("initializeTree"), null, 0);
        }

        private class outlineViewDelegate : NSOutlineViewDelegate
        {
            private readonly ImageListIndexToImageTransformer imageTranformer;

            public outlineViewDelegate(ImageList imageList)
            {
                this.imageTranformer = new ImageListIndexToImageTransformer(imageList);
            }

            /// <summary>
            /// Supplies one cell per tree item and binds its text to the item's "title" key and,
            /// for non-folder rows, its image to the item's "icon" key.
            /// </summary>
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                var treeNode = (NSTreeNode)item;
                // A one-element index path is a top-level row: [0] gets the "Column1" cell, while
                // [0,3] gets "Column2".
                bool isFolder = treeNode.IndexPath.Length == 1;

                var view = (NSTableCellView)outlineView.MakeView(isFolder ? "Column1" : "Column2", this);
                view.TextField.Bind("Value".ToNSString(), item, "title", new NSDictionary());

                if (!isFolder)
                {
                    TreeListNode node = treeNode.RepresentedObject as TreeListNode;
                    Connection connection = null;
                    if (node != null)
                    {
                        connection = node.Tag as Connection;
                    }

                    // A non-leaf row without a Connection tag hides its third subview and moves
                    // the first two 15 points left. The Hidden check keeps a reused cell from
                    // being shifted twice.
                    if (!treeNode.IsLeaf)
                    {
                        if (!view.Subviews[2].Hidden && connection == null)
                        {
                            view.Subviews[2].Hidden = true;

                            CGPoint point = new CGPoint((view.Subviews[0].Frame.Location.X - 15), view.Subviews[0].Frame.Location.Y);
                            view.Subviews[0].SetFrameOrigin(point);

                            point = new CGPoint((view.Subviews[1].Frame.Location.X - 15), view.Subviews[1].Frame.Location.Y);
                            view.Subviews[1].SetFrameOrigin(point);
                        }
                    }
                    // The transformer turns the bound icon index into an image from the small
                    // image list.
                    view.ImageView.Bind("Value".ToNSString(), item, "icon", NSDictionary.FromObjectAndKey(this.imageTranformer, AppkitConstants.NSValueTransformerBindingOption));
                }

                return view;
            }
        }

        public void CollapseAll()
        {
            this.ovConnections.CollapseAll();
        }

        public void ExpandAll()
        {
            ovConnections.ExpandAll();
        }

        public Guid[] SelectedConnectionGuids
        {
            get
            {
                return this._selectedConnectionsGuid;
            }
            set
            {
                this._selectedConnectionsGuid = value;
            }
        }

        /// <summary>
        /// Rebuilt on each read by a depth-first, pre-order walk. Only nodes that are both Selected
        /// and Leaf are collected, and a leaf whose Tag is not a Connection adds null.
        /// </summary>
        public Connection[] SelectedConnections
        {
            get
            {
                var selectedConnections = new List<Connection>();
                foreach (TreeListNode tlNode in _connectionTreeList.TreeView.Nodes)
                {
                    VisitSelectedConnection(selectedConnections, tlNode);
                }
                return selectedConnections.ToArray();
            }
        }

        void VisitSelectedConnection(List<Connection> selectedConnections, TreeListNode treeListNode)
        {
            var tlNode = treeListNode;
            if (tlNode.Selected)
            {
                if (tlNode.Leaf)
                {
                    selectedConnections.Add(tlNode.Tag as Connection);
                }
            }
            foreach (TreeListNode child in treeListNode.Nodes)
            {
                VisitSelectedConnection(selectedConnections, child);
            }
        }

        /// <summary>
        /// Sets Selected on every node in the subtree whose Connection ID is listed. It never
        /// clears a flag, so earlier selections stay.
        /// </summary>
        void VisitInitTree(Guid[] selectedConnectionGuid, TreeListNode node)
        {
            if (selectedConnectionGuid == null)
            {
                return;
            }
            if (node.Tag is Connection)
            {
                if (selectedConnectionGuid.Contains(((Connection)node.Tag).ID))
                {
                    node.Selected = true;
                }
            }
            foreach (TreeListNode child in node.Nodes)
            {
                VisitInitTree(selectedConnectionGuid, child);
            }
        }

        void VisitInitTree(Guid[] selectedConnectionGuid)
        {
            foreach (TreeListNode child in _connectionTreeList.TreeView.Nodes)
            {
                VisitInitTree(selectedConnectionGuid, child);
            }
        }

        /// <summary>
        /// Exposed to KVC under "arrangedObjects" and returns the model's tree view cast to
        /// TreeList.
        /// </summary>
        [Export("arrangedObjects")]
        public TreeList ArrangedObjects
        {
            get
            {
                return (TreeList)_connectionTreeList.TreeView;
            }
        }

        /// <summary>
        /// Sets the flag on every Connection-tagged node in the subtree, whether or not it is a
        /// leaf.
        /// </summary>
        void VisitSelected(TreeListNode treeListNode, bool state)
        {
            TreeListNode tlNode = treeListNode;
            if (tlNode.Tag is Connection)
            {
                tlNode.Selected = state;
            }
            foreach (TreeListNode node in treeListNode.Nodes)
            {
                VisitSelected(node, state);
            }
        }

        [Export("selectionIndexPaths")]
        public NSArray SelectionIndexPaths { get => selectionIndexPaths; set => selectionIndexPaths = value; }

        /// <summary>
        /// Exported under this selector name so the PerformSelector call in AwakeFromNib can reach
        /// it.
        /// </summary>
        [Export("initializeTree")]
        public void InitializeTree()
        {
            VisitInitTree(SelectedConnectionGuids);
            this.ovConnections.ExpandAll();
        }

        public new SelectSessionView View
        {
            get { return (SelectSessionView)base.View; }
        }

        public void SelectAll()
        {
            // The flags change outside KVC, so the Will/Did pair tells observers of
            // selectionIndexPaths to read the key again.
            this.WillChangeValue("selectionIndexPaths");
            foreach (TreeListNode node in _connectionTreeList.TreeView.Nodes)
            {
                VisitSelected(node, true);
            }
            this.DidChangeValue("selectionIndexPaths");
        }

        public void UnselectAll()
        {
            // Same notification bracket as SelectAll, this time clearing every Connection-tagged
            // node.
            this.WillChangeValue("selectionIndexPaths");
            foreach (TreeListNode node in _connectionTreeList.TreeView.Nodes)
            {
                VisitSelected(node, false);
            }
            this.DidChangeValue("selectionIndexPaths");
        }
    }
}
