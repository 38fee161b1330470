/*
 * Builds a preferences screen that lists pages in an outline sidebar and shows each page's view in
 * a tab view. The constructor fills the sidebar tree model and the tab view in the same order,
 * then sizes the view to fit the largest page. It then watches the tree controller's selection and
 * copies the selection's top-level index into currentTabIndex. Closing is passed on to every page,
 * and disposing releases the observer.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class PagedPreferencesViewController
    {
        [Export("initWithCoder:")]
        public PagedPreferencesViewController(NSCoder coder) : base(coder)
        {
        }

        public PagedPreferencesViewController(string title, NSImage icon, BasePreferencesViewController[] pages) : base("PagedPreferencesViewController")
        {
            PreferencesTabsModel = new SimpleTreeModel();
            Title = title;
            PreferencesIcon = icon;
            Pages = pages.Select(c => new TabPage<BasePreferencesViewController>(c.Title,c)).ToArray();

            // Accessing View loads the view, so the outlets used below are set, and its frame
            // gives the starting minimum size.
            var maxHeight = View.Frame.Height;
            var maxWidth = View.Frame.Width;

            ovPreferencesTabs.Delegate = new PreferencesOutlineViewDelegate();

            ovPreferencesTabs.IntercellSpacing = new CoreGraphics.CGSize(3,5);


            // Sidebar nodes and tab items are added in the same order, so a node's top-level index
            // equals its tab index.
            foreach (var page in Pages)
            {
                // add it the side bar;
                var i = PreferencesTabsModel.InsertObject(new TreeNode(page.Label.ToNSString()));

                // bind this view
                var item = new NSTabViewItem();
                page.ViewController.Bind("View".ToNSString(), this, "View", ObjectHelper.NSDictionaryEmpty);
                item.View = page.ViewController.View;


                var height = page.ViewController.View.Frame.Height;
                // Each page's width gets 200 added before the comparison: a 500x300 view and a
                // single 400x350 page give a final size of 600x350.
                var width = page.ViewController.View.Frame.Width+200;

                if (maxHeight < height)
                {
                    maxHeight = height;
                }

                if (maxWidth < width)
                {
                    maxWidth = width;
                }

                tvPreferencesTabs.Add(item);
            }

            View.SetFrameSize(new CoreGraphics.CGSize(maxWidth, maxHeight));

            // Seeds currentTabIndex from the current selection before observing, so it holds the
            // right value even if the selection never changes.
            currentTabIndex = tcPreferencesTabs.SelectionIndexPath.IndexAtPosition(0);
            // On each change of selectionIndexPaths, the callback re-reads the first index of the
            // selected path.
            _tabsSelectionObserver.StartObserving(tcPreferencesTabs, "selectionIndexPaths", NSKeyValueObservingOptions.New,
                (path, sender, change) =>
                {
                    currentTabIndex = tcPreferencesTabs.SelectionIndexPath.IndexAtPosition(0);

                });
        }

        [Outlet]
        private NSOutlineView ovPreferencesTabs { get; set; }
        [Outlet]
        private NSTreeController tcPreferencesTabs { get; set; }
        [Outlet]
        private NSTabView tvPreferencesTabs { get; set; }

        /// <summary>
        /// Disposes and clears each outlet; the null checks skip any outlet that was already
        /// released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (ovPreferencesTabs != null)
            {
                ovPreferencesTabs.Dispose();
                ovPreferencesTabs = null;
            }

            if (tcPreferencesTabs != null)
            {
                tcPreferencesTabs.Dispose();
                tcPreferencesTabs = null;
            }

            if (tvPreferencesTabs != null)
            {
                tvPreferencesTabs.Dispose();
                tvPreferencesTabs = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            _tabsSelectionObserver.Dispose();
            base.Dispose(disposing);
        }

        public override NSImage Icon
        {
            get
            {
                return PreferencesIcon;
            }
        }

        new public PagedPreferencesView View
        {
            // The cast throws if the loaded view is not a PagedPreferencesView.
            get => (PagedPreferencesView)base.View;
        }




        private class PreferencesOutlineViewDelegate : NSOutlineViewDelegate
        {
            public PreferencesOutlineViewDelegate() : base()
            {
            }

            #region Methods
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                // Every row uses the view with identifier TextField; the as cast gives null when
                // that view is not an NSTableCellView.
                return outlineView.MakeView("TextField", this) as NSTableCellView;

            }
            #endregion
        }






        public override void OnClose()
        {
            // Passes the close to each page's controller, in page order.
            Array.ForEach(Pages, c => c.ViewController.OnClose());



        }

    }
}
