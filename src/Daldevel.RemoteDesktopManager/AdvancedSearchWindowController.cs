/*
 * Hosts an advanced-search view inside a window and keeps it current. The parameterless
 * constructor builds one AdvancedSearchViewController, stores it as the content controller and
 * hands the same instance to a window delegate. When the nib wakes, that controller's view is
 * sized to the vwContent placeholder and added inside it. RefreshData reruns the search, and the
 * delegate reloads the search fields whenever the window becomes main under a different data
 * source ID than the one it last saw.
 */
using System;
using System.Linq;
using System.Web;
using Client;
using Foundation;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	#region AdvancedSearchWindowController

	[Register("AdvancedSearchWindowController")]
	public class AdvancedSearchWindowController : BaseWindowController, IAdvancedSearchForm
	{
		#region Properties

		private Client.BaseViewController contentController;

		[Outlet]
		private NSView vwContent { get; set; }

		public Client.BaseViewController ContentController
		{
			get { return contentController; }
			private set { contentController = value; }
		}

		//strongly typed window accessor
		public new AdvancedSearchWindow Window => (AdvancedSearchWindow)base.Window;

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public AdvancedSearchWindowController(IntPtr handle) : base(handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public AdvancedSearchWindowController(NSCoder coder) : base(coder)
		{
		}

		// Call to load from the XIB/NIB file
		public AdvancedSearchWindowController() : base("AdvancedSearchWindow")
		{
			var view = new AdvancedSearchViewController(this);
			ContentController = view;
			
			// The delegate keeps its own reference to the view controller, so field refreshes on
			// activation reach the same instance that RefreshData searches through.
			Window.Delegate = new AdvancedSearchWindowClosedEvent(view);
		}

		#endregion

		private void ReleaseDesignerOutlets()
		{
			if (vwContent != null)
			{
				vwContent.Dispose();
				vwContent = null;
			}
		}

		public override void AwakeFromNib()
		{
			// The frame is set from the placeholder's bounds before the view is added, so the
			// hosted view fills vwContent at its loaded size.
			ContentController.View.Frame = vwContent.Bounds;
			vwContent.AddSubview(ContentController.View);
			base.AwakeFromNib();
		}

		public void RefreshData()
		{
			if (ContentController == null)
				return;

			// ContentController is typed as the base controller, so RefreshData does nothing
			// unless it actually holds an AdvancedSearchViewController.
			var advancedSearch = ContentController as AdvancedSearchViewController;

			if (advancedSearch == null)
				return;

			advancedSearch.Search();
		}

		private class AdvancedSearchWindowClosedEvent : NSWindowDelegate
		{
			private readonly AdvancedSearchViewController advancedSearchViewController;
			/// <summary>
			/// Starts at Guid.Empty, so the first activation without a data source skips the
			/// refresh, and the first activation with one triggers it.
			/// </summary>
			private Guid currentConnectionId = Guid.Empty;

			public AdvancedSearchWindowClosedEvent(AdvancedSearchViewController advancedSearchViewController)
			{
				this.advancedSearchViewController = advancedSearchViewController;
			}

			public override void DidBecomeMain(NSNotification notification)
			{
				// No data source maps to Guid.Empty. Switching from data source A to none, or to
				// B, changes the ID and refreshes the fields once; reactivating under the same ID
				// does nothing.
				Guid connectionId = Kernel.ConnectionService.DataSource == null ? Guid.Empty : Kernel.ConnectionService.DataSource.ID;

				if (currentConnectionId != connectionId)
				{
					advancedSearchViewController.RefreshSearchFields();
					currentConnectionId = connectionId;
				}
			}
		}
	}

	#endregion
}
