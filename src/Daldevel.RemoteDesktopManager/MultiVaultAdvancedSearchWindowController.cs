/*
 * Shows the multi-vault advanced search screen in a window. The parameterless constructor creates
 * the search view controller and a window delegate that wraps it. AwakeFromNib then places that
 * controller's view inside the vwContent placeholder. The delegate reloads the search fields when
 * the window becomes main and the active data source has changed. RefreshData reruns the search.
 */
using AppKit;
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultAdvancedSearchWindowController")]
    public class MultiVaultAdvancedSearchWindowController : BaseWindowController, Daldevel.RemoteDesktopManager.Forms.IMultiVaultAdvancedSearchForm
    {
        public MultiVaultAdvancedSearchWindowController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultAdvancedSearchWindowController(NSCoder coder) : base(coder) { }

        [Outlet]
        private NSView vwContent { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (vwContent != null)
            {
                vwContent.Dispose();
                vwContent = null;
            }
        }

        /// <summary>
        /// Only this constructor sets ContentController, and AwakeFromNib reads it, so windows need
        /// to be created through this path.
        /// </summary>
        public MultiVaultAdvancedSearchWindowController() : base("MultiVaultAdvancedSearchWindowController")
        {
            MultiVaultAdvancedSearchViewController viewController = new MultiVaultAdvancedSearchViewController(this);
            ContentController = viewController;
            Window.Delegate = new CustomNSWindowDelegate(viewController);
            
        }

        /// <summary>
        /// Remembers the last data source ID it saw, so that the search fields are rebuilt only
        /// when the user comes back after switching data sources.
        /// </summary>
        private class CustomNSWindowDelegate : NSWindowDelegate
        {
            private readonly MultiVaultAdvancedSearchViewController _controller;
            private Guid _connectionSourceID = Guid.Empty;
            public CustomNSWindowDelegate(MultiVaultAdvancedSearchViewController controller)
            {
                _controller = controller;
            }
            public override void DidBecomeMain(NSNotification notification)
            {
                // A missing data source maps to Guid.Empty, the same value the stored ID starts
                // with. With no data source loaded, the first activation therefore does not
                // refresh.
                Guid connectionId = Kernel.ConnectionService.DataSource == null ? Guid.Empty : Kernel.ConnectionService.DataSource.ID;
                if (_connectionSourceID != connectionId)
                {
                    _controller.RefreshSearchFields();
                    _connectionSourceID = connectionId;
                }
            }

            
        }

        public Client.BaseViewController ContentController { get; private set; }

        public  MultiVaultAdvancedSearchWindow Window  { get { return (MultiVaultAdvancedSearchWindow)base.Window; } }

        public override void AwakeFromNib()
        {
            // The hosted view is sized to the placeholder's bounds before it is added as a
            // subview, so it fills the content area.
            ContentController.View.Frame = vwContent.Bounds;
            vwContent.AddSubview(ContentController.View);
			base.AwakeFromNib();
        }

        public void RefreshData()
        {
            if (ContentController == null) return;
          
            // The search runs only when the hosted controller is a
            // MultiVaultAdvancedSearchViewController; otherwise this method does nothing.
            var searchController = ContentController as MultiVaultAdvancedSearchViewController;
            if (searchController == null) return;

            searchController.Search();
        }
    }
}
