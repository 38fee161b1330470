/*
 * Lets the user pick a credential from a searchable outline of connections. initializeTree, queued
 * from AwakeFromNib, loads Credentials into connectionTreeViewModel, whose tree feeds the outline
 * through tcConnections. Setting Filter rebuilds the tree from a filtered copy of Credentials. The
 * selected node comes from the clicked row if there is one, otherwise from the tree controller's
 * selection. A double-click toggles a group or presses the dialog's OK button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CredentialSelectionViewController")]
	public partial class CredentialSelectionViewController : BaseViewController
	{
		const string SelectedNodeKeyPath = "selectedNode";

		HeaderView hvheaderView;
		NSOutlineView ovconnections;
		NSTreeController tcconnections;
		NSSearchField txtsearchcredentials;
		string filter;
		NSArray selectionindexpaths;

		/// <summary>
		/// Holds the tree built from the current connection list; ArrangedObjects and the Filter
		/// setter read its TreeView.
		/// </summary>
		readonly ConnectionTreeViewModel connectionTreeViewModel = new ConnectionTreeViewModel(ConnectionTreeMode.Default, null);

		#region Private Accessor
		[Outlet]
		HeaderView hvHeaderView
		{
			get { return hvheaderView; }
			set { hvheaderView = value; }
		}
		[Outlet]
		NSOutlineView ovConnections
		{
			get { return ovconnections; }
			set { ovconnections = value; }
		}
		[Outlet]
		NSTreeController tcConnections
		{
			get { return tcconnections; }
			set { tcconnections = value; }
		}
		[Outlet]
		NSSearchField txtSearchCredentials
		{
			get { return txtsearchcredentials; }
			set { txtsearchcredentials = value; }
		}

		/// <summary>
		/// Disposes each outlet and nulls its field, so repeated calls skip the ones already
		/// released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (ovConnections != null) 
			{
				ovConnections.Dispose ();
				ovConnections = null;
			}

			if (tcConnections != null) {
				tcConnections.Dispose ();
				tcConnections = null;
			}

			if (hvHeaderView != null) {
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}

			if (txtSearchCredentials != null) {
				txtSearchCredentials.Dispose ();
				txtSearchCredentials = null;
			}
		}
		#endregion

		#region Properties
		[Export("arrangedObjects")]
		public TreeList ArrangedObjects
		{
			get { return (TreeList)connectionTreeViewModel.TreeView; }
		}

		public Connection[] Credentials { get; set; }

		public string SelectedNodeKey
		{
			get { return "ID"; }
		}

		[Export("filter")]
		public string Filter
		{
			get { return filter; }
			// Credentials must be set and the outlets loaded before this runs, because the loop in
			// FilterConnections and the tree controller update both depend on them.
			set
			{
				WillChangeValue("filter");
				filter = value;
				DidChangeValue("filter");

				connectionTreeViewModel.LoadConnectionList(FilterConnections(filter, Credentials));

				this.tcConnections.Content = ((TreeList)connectionTreeViewModel.TreeView).TreeNodes;
				this.ovConnections.ExpandAll();
			}
		}

		bool IsOptionClicked
		{
			get
			{
				// ClickedRow is -1 when no row was clicked, so either a click or an existing
				// selection counts.
				return ovConnections.ClickedRow > -1 || tcConnections.SelectedObjects.Any();
			}
		}

		public bool IsGroupSelected
		{
			get
			{
				// A node whose Tag is not a Connection is treated as a group. IsOptionClicked
				// guarantees at least one element in SelectedNodes, so index 0 is reached only
				// when it exists.
				return !ovConnections.Hidden && this.IsOptionClicked && this.SelectedNodes[0].Tag as Connection == null;
			}
		}

		[Export(SelectedNodeKeyPath)]
		public TreeListNode SelectedNode
		{
			get
			{
				if (this.IsOptionClicked == true)
				{
					return this.SelectedNodes[0];
				}
				else
				{
					return null;
				}
			}
		}

		[Export("selectedNodes")]
		public TreeListNode[] SelectedNodes
		{
			get
			{
				if (!this.IsOptionClicked)
				{
					return new TreeListNode[] { };
				}

				// The clicked row takes precedence over the selection, so the result can differ
				// from what is highlighted.
				if (ovConnections.ClickedRow > -1)
				{
					return new TreeListNode[] { ((NSTreeNode)ovConnections.ItemAtRow(ovConnections.ClickedRow)).RepresentedObject as TreeListNode };
				}
				return this.tcConnections.SelectedObjects.Cast<TreeListNode>().ToArray();
			}
		}

		[Export("selectionIndexPaths")]
		public NSArray SelectionIndexPaths
		{
			get { return selectionindexpaths; }
			set
			{
				selectionindexpaths = value;
			}
		}

		public new CredentialSelectionView View
		{
			get
			{
				return (CredentialSelectionView)base.View;
			}
		}
		#endregion

		#region Override
		[Export("keyPathsForValuesAffectingValueForKey:")]
		public static NSSet KeyPathsForValuesAffectingValueForKey(NSString key)
		{
			// When KVO asks which key paths affect "filter" or "IsOptionClicked", "SelectedNodes"
			// is added to the inherited set, so its changes also notify observers of those keys.
			NSMutableSet keyPaths = new NSMutableSet(NSObject.GetKeyPathsForValuesAffecting(key));

			if (key == "filter" || key == "IsOptionClicked")
			{
				keyPaths.AddObjects((NSString)"SelectedNodes");
			}

			return keyPaths;
		}
		#endregion

		#region Constructors
		public CredentialSelectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CredentialSelectionViewController(NSCoder coder) : base(coder)
		{
		}

		public CredentialSelectionViewController() : base("CredentialSelectionViewController", NSBundle.MainBundle)
		{
		}
		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

            hvHeaderView.Image = ImageResources.RibbonCredentialsLarge;
            hvHeaderView.Title = UIResources.FrmSelectCredential_WizardTitle;

            this.txtSearchCredentials.Delegate = new SearchDelegate(this.ovConnections);
            this.ovConnections.Delegate = new OutlineViewDelegate(Kernel.ImageService.SmallImageList);

            this.ovConnections.DoubleClick += this.OutlineView_OnDoubleClick;

			// With a zero delay the call is queued on the run loop, so the tree loads after
			// AwakeFromNib returns and uses Credentials as they are at that point.
			this.PerformSelector(new Selector("initializeTree"), null, 0);
		}

        class OutlineViewDelegate : AppKit.NSOutlineViewDelegate
        {
            readonly ImageListIndexToImageTransformer imageTransformer;

            public OutlineViewDelegate(Core.Graphics.ImageList imageList)
            {
                imageTransformer = new ImageListIndexToImageTransformer(imageList);
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                // Top-level nodes have an index path of length 1 and are shown as headers.
                // Example: path [0] is a group, while [0, 2] is an ordinary item.
                var isGroup = ((NSTreeNode)item).IndexPath.Length == 1;
                var viewTableColumn = (NSTableCellView)outlineView.MakeView(isGroup ? "TableHeaderCellView" : "TableCellView", this);
                viewTableColumn.TextField.Bind("value".ToNSString(), item, "name", ObjectHelper.NSDictionaryEmpty);

                if (isGroup == false)
                {
                    // imageIndex passes through the transformer, which maps the index into the
                    // small image list.
                    viewTableColumn.ImageView.Bind("value".ToNSString(), item, "imageIndex", NSDictionary.FromObjectAndKey(imageTransformer, AppkitConstants.NSValueTransformerBindingOption));
                }

                return viewTableColumn;
            }
        }

        class SearchDelegate : NSSearchFieldDelegate
        {
            readonly NSOutlineView outlineView;
            public SearchDelegate(NSOutlineView outlineView)
            {
                this.outlineView = outlineView;
            }

            public override bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
            {
                // Arrow keys pressed while typing in the search field move the outline selection.
                // Returning true consumes the command, and any other command returns false to keep
                // the default handling.
                if (commandSelector.Name == "moveDown:")
                {
                    this.outlineView.SelectNext(false, false);
                    return true;
                }
                if (commandSelector.Name == "moveUp:")
                {
                    this.outlineView.SelectPrevious(false, false);
                    return true;
                }
                return false;
            }
        }

        [Export("initializeTree")]
        public void InitializeTree()
		{
			Connection[] credentials = this.Credentials;
			// The initial load shows every credential unfiltered, unlike the Filter setter, which
			// passes a filtered array.
			connectionTreeViewModel.UseOptionFilter = false;
			connectionTreeViewModel.LoadConnectionList(credentials);
			this.ovConnections.ExpandAll();
        }

		public void ToogleGroup()
		{
			// Uses the selected row, not the clicked row, so the node acted on can differ from the
			// one SelectedNodes reports.
			NSObject currentObject = this.ovConnections.ItemAtRow(this.ovConnections.SelectedRow);
			if (this.ovConnections.IsItemExpanded(currentObject))
			{
				this.ovConnections.CollapseItem(currentObject);
			}
			else
			{
				this.ovConnections.ExpandItem(currentObject);
			}
		}

		void OutlineView_OnDoubleClick(object sender, EventArgs e)
		{
			if (this.SelectedNode == null)
			{
				return;
			}

			// Groups only expand or collapse; the dialog is accepted only for a connection node.
			if (this.IsGroupSelected)
			{
				this.ToogleGroup();
				return;
			}

			base.DialogHost.OKButton.PerformClick(this);
		}

		Connection[] FilterConnections(string filter, Connection[] connections)
		{
			// A null filter becomes empty, and Contains of an empty string is true, so every
			// connection that is not meta information is kept.
			filter = StringUtils.NullToEmpty(filter);

			var newConnectionList = new List<Connection>();

			foreach (Connection connection in connections)
			{
				// Meta-information entries are always excluded, even when they match the filter.
				if (connection.ConnectionType == ConnectionType.MetaInformation)
				{
					continue;
				}

				// Matching is a case-insensitive substring test on the expanded name. Example:
				// "prod" matches "Web Production".
				if (connection.NameExpanded.ToLowerInvariant().Contains(filter.ToLowerInvariant()) == true)
				{
					newConnectionList.Add(connection);
				}
			}

			return newConnectionList.ToArray();
		}
	}
}
