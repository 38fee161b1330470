/*
 * Shows a tree of credential entries loaded from a connection and lets the user pick one, exposing
 * the chosen entry's account and resource IDs and names. Tree data comes from a view model
 * exported as treeItems. Setting Filter refilters that model, and because treeItems is declared to
 * depend on filter, its observers are notified too. AwakeFromNib builds expand and collapse
 * buttons handed to the dialog host, sorts rows by name, defers loading the tree to a later
 * run-loop pass, and ties the OK button to the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectPMProEntryViewController")]
    public class SelectPMProEntryViewController : BaseViewController
    {
        /// <summary>
        /// This may be null, in which case InitializeTree loads nothing and only expands the empty
        /// tree.
        /// </summary>
        private readonly CredentialsConnection _connection;
        /// <summary>
        /// These buttons are created in code rather than in the nib and reach the dialog through
        /// AdditionalDialogControls.
        /// </summary>
        private readonly NSButton _butCollapseAll = new NSButton();
        private readonly NSButton _butExpandAll = new NSButton();

		[Outlet]
		private NSOutlineView ovEntryTree { get; set; }

		[Outlet]
		private NSTreeController tcEntryTree { get; set; }

		private readonly PMProServerTreeViewModel _viewModel = new PMProServerTreeViewModel();

		public SelectPMProEntryViewController(nint handle)
			: base(handle)
        {
		}

        [Export("initWithCoder:")]
        public SelectPMProEntryViewController(NSCoder coder)
            : base(coder)
        {
		}

        public SelectPMProEntryViewController(CredentialsConnection connection)
			: base("SelectPMProEntryViewController", NSBundle.MainBundle)
        {
            _connection = connection;
        }

        public string AccountID => SelectedPMCredential?.AccountID;
        public string AccountName => SelectedPMCredential?.AccountName;

        [Export("filter")]
        public string Filter
        {
            get { return _viewModel.Filter; }

            set
            {
                WillChangeValue("filter");
                _viewModel.Filter = value;
                // Refiltering happens before DidChangeValue, so observers of filter, and of
                // treeItems through its declared dependency, read the filtered tree. Expanding
                // everything keeps the matching entries visible.
                _viewModel.FilterEntries();

                ovEntryTree.ExpandAll();

                DidChangeValue("filter");
            }
        }

        public string ResourceID => SelectedPMCredential?.ResourcesID;
        public string ResourceName => SelectedPMCredential?.ResourcesName;

        public PMProCredentialInfo SelectedPMCredential
        {
            get
            {
                // Only the first selected object counts. The result is null when nothing is
                // selected, when that object is not a tree node, or when the node's tag is not a
                // credential.
                if (tcEntryTree.SelectedObjects.Length > 0)
                {
                    if (tcEntryTree.SelectedObjects.First() is ITreeListNode node)
                        return node.Tag as PMProCredentialInfo;
                }

                return null;
            }
        }

        [Export("treeItems")]
        public TreeList TreeItems => (TreeList)_viewModel.TreeView;

        public new SelectPMProEntryView View => (SelectPMProEntryView)base.View;

		/// <summary>
		/// KVO calls this class method to learn that treeItems depends on filter, so every filter
		/// change also notifies observers of treeItems.
		/// </summary>
		[Export("keyPathsForValuesAffectingTreeItems")]
		public static NSSet GetKeyValuePathsForValuesAffectingTreeItems()
		{
			return new NSSet("filter");
		}

		public override void AwakeFromNib()
        {
			base.AwakeFromNib();

            // Expand all button
            _butExpandAll.Title = UIResources.butExpandAll;
			_butExpandAll.BezelStyle = NSBezelStyle.Rounded;
			_butExpandAll.Bordered = true;
            _butExpandAll.Font = NSFont.SystemFontOfSize(13.0f);
            _butExpandAll.SetButtonType(NSButtonType.MomentaryPushIn);
            _butExpandAll.Activated += (sender, e) => ovEntryTree.ExpandAll();

            // Collapse all button
            _butCollapseAll.Title = UIResources.butCollapseAll;
            _butCollapseAll.BezelStyle = NSBezelStyle.Rounded;
			_butCollapseAll.Bordered = true;
            _butCollapseAll.Font = NSFont.SystemFontOfSize(13.0f);
			_butCollapseAll.SetButtonType(NSButtonType.MomentaryPushIn);
			_butCollapseAll.Activated += (sender, e) => ovEntryTree.CollapseAll();

            ovEntryTree.Delegate = new PMProOutlineViewDelegate(_viewModel.ImageList);
            // Rows sort by Name ignoring case, so "alpha" comes before "Beta".
            tcEntryTree.SortDescriptors = new[]{ new NSSortDescriptor(key: "Name", ascending: true, selector: new Selector("caseInsensitiveCompare:")) };

			// A zero delay still queues InitializeTree for a later run-loop pass instead of
			// calling it here, so the tree loads after AwakeFromNib has finished.
			this.PerformSelector(new Selector("initializeTree"), null, 0);

            // Through the is-not-nil transformer, OK's enabled state follows whether the tree
            // controller has a selected object. DialogHost may be null, and then no binding is
            // made.
            DialogHost?.OKButton.Bind("enabled".ToNSString(), tcEntryTree, "selectedObject", new NSDictionary(AppkitConstants.NSValueTransformerNameBindingOption, AppkitConstants.NSIsNotNilTransformerName));

			// Observing the selection as well lets ObserveValue narrow the rule to selections that
			// resolve to a credential. Dispose removes this observer.
			tcEntryTree.AddObserver(this, "selectedObject", NSKeyValueObservingOptions.New, IntPtr.Zero);
        }

		protected override void Dispose(bool disposing)
		{
			this.tcEntryTree.RemoveObserver(this, "selectedObject", IntPtr.Zero);

            base.Dispose(disposing);
		}

        [Export("initializeTree")]
        public void InitializeTree()
        {
            if (_connection != null)
			{
				_viewModel.LoadItemsInTreeView(_connection);
			}

			ovEntryTree.ExpandAll();
		}

        public override void ObserveValue(NSString keyPath, NSObject observedObject, NSDictionary change, nint context)
        {
            if (keyPath == "selectedObject" && observedObject == tcEntryTree)
            {
                // OK is enabled only when the selected node's tag is a credential, so a grouping
                // node with some other tag leaves it disabled.
                if (DialogHost != null)
                    DialogHost.OKButton.Enabled = SelectedPMCredential != null;
            }
            else
            {
                base.ObserveValue(keyPath, observedObject, change, context);
            }
        }

        /// <summary>
        /// These controls are handed to the host dialog, in this order: expand first, then
        /// collapse.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new NSControl[]{ _butExpandAll, _butCollapseAll };

		private void ReleaseDesignerOutlets()
		{
			// Each outlet is disposed and then cleared, so a second call does nothing.
			if (tcEntryTree != null)
			{
				tcEntryTree.Dispose();
				tcEntryTree = null;
			}

			if (ovEntryTree != null)
			{
				ovEntryTree.Dispose();
				ovEntryTree = null;
			}
		}

		private class PMProOutlineViewDelegate : NSOutlineViewDelegate
		{
			/// <summary>
			/// This converts each row's ImageIndex into an image from the view model's image list.
			/// </summary>
			private readonly ImageListIndexToImageTransformer _imagelistIndexToImage;
			
			public PMProOutlineViewDelegate(ImageList imageList)
			{
				_imagelistIndexToImage = new ImageListIndexToImageTransformer(imageList);
			}

			public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
                // Each cell is made from the StackViewItem template. Its text is bound to the
                // item's Name, and its image to ImageIndex through the image-list transformer.
                var cellView = (NSTableCellView) outlineView.MakeView("StackViewItem", this);
                cellView.TextField.Bind("value".ToNSString(), item, "Name", ObjectHelper.NSDictionaryEmpty);
                cellView.ImageView.Bind("value".ToNSString(), item, "ImageIndex", new NSDictionary(AppkitConstants.NSValueTransformerBindingOption, _imagelistIndexToImage));
				
				return cellView;
			}
		}
    }

    [Register("SelectPMProEntryView")]
    public class SelectPMProEntryView : BaseView
    {
        public SelectPMProEntryView(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectPMProEntryView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
