/*
 * Builds the credential dashboard. AwakeFromNib embeds an action panel of edit-menu items and
 * configures a connection list. It then registers three tab pages (overview, referenced-by and
 * handbook), passing each a loader lambda and, for the handbook only, a visibility predicate. The
 * referenced-by page is filled by looking up the connections linked to the current connection and
 * handing them to the list view. The selected tab index is restored from options by LoadOptions
 * and written back by SaveOptions. When the connection changes while a credential is selected, the
 * selected tab is reloaded and the tab buttons refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Managers.OptionManager;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DashboardCredentialViewController : BaseDashboardViewController
	{
		#region Members

		/// <summary>
		/// Hosted inside cvActionPanelContainer and filled with edit-menu items in AwakeFromNib.
		/// </summary>
		private   readonly ActionPanelViewController actionPanelView = new ActionPanelViewController();
		/// <summary>
		/// Serves as the referenced-by tab page; its display flags are set in AwakeFromNib before
		/// any connections are loaded into it.
		/// </summary>
		private   readonly ConnectionListViewController connectionView = new ConnectionListViewController();
		
		private   readonly ConnectionHandbookViewController connectionHandbookView = new ConnectionHandbookViewController();

		/// <summary>
		/// Holds the array last pushed to the list by LoadLinkedConnections.
		/// </summary>
		private Connection[] connections;

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public DashboardCredentialViewController(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DashboardCredentialViewController(NSCoder coder) : base(coder)
		{
		}

		// Call to load from the XIB/NIB file
		public DashboardCredentialViewController() : base(UIResources.CredentialDashboardViewController)
		{
		}

		#endregion

		#region Properties
		public bool ShowSubConnections => true;
		/// <summary>
		/// Hides the base View with a typed cast; the cast throws if the loaded view is not a
		/// DashboardCredentialView.
		/// </summary>
		public new DashboardCredentialView View => (DashboardCredentialView) base.View;

		#endregion

		#region NSViewController

		public override void AwakeFromNib()
		{
			// The delegate keeps the actions pane at its current size while the split view
			// resizes.
			this.splitview.Delegate = new ActionsPaneSplitViewDelegate(this);
			this.View.PreventDrawingWithSubViews = false;

			// We add a background
			this.View.BackgroundColour = NSColor.WindowBackground;
			this.rightBox.FillColor = ColorConstants.DashboardDarkBackground;

			Extensions.switchToDarkMode(boxActions);

			// Embeds the panel and pins it to the container through its constraints.
			this.cvActionPanelContainer.AddSubview(this.actionPanelView.View);
			this.actionPanelView.View.ResetConstraintsForEmbedding(this.cvActionPanelContainer);

			// Load the connection list
			connectionView.ShowGroups = false;
			connectionView.BorderType = NSBorderType.BezelBorder;
			connectionView.ShowSubConnectionParentName = true;
			connectionView.UseOptionFilter = false;
			connectionView.AllowCredentials = false;

			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuPasswordView, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuCheckOut, true); 
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuCheckIn, true);			
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuDataEntryOpenUrl, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuClipboardUserNameAndPassword, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuClipboardUserName, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuClipboardPassword, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuClipboardDomain, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuRunTypingMacro, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuAddEntry, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuProperties, true);

			// ConnectionModel can still be null when the nib wakes, so references are only loaded
			// if a model is already set.
			if (this.ConnectionModel != null)
			{
				this.LoadConnectionReferences(this.ConnectionModel.Connection);
			}

			// The arguments are the page view, title, image, border colour, an optional visibility
			// predicate (null here) and a loader that rebuilds the overview.
			tabView.AddTabPage(this.overviewPanelView, UIResources.gbOverview, Resources.DescriptionTemplate, ColorConstants.DashboardBoxBorder, null, () => this.LoadConnectionOverview(true));
			tabView.AddTabPage(connectionView.View, UIResources.gbReferencedBy, Resources.NavAllTemplate, ColorConstants.DashboardBoxBorder, null, () =>
			{
				// The same null guard is repeated because the lambda runs later, against whatever
				// model is current at that moment.
				if (this.ConnectionModel != null)
				{
					this.LoadConnectionReferences(this.ConnectionModel.Connection);
				}
			});
			// The handbook page is the only one with a visibility predicate, so it depends on
			// ShouldShowHandbook.
			tabView.AddTabPage(connectionHandbookView.View, UIResources.gbHandbook, Resources.HandbookTemplate, NSColor.Clear, () => this.ShouldShowHandbook(), () => this.LoadConnectionHandbook());

			// The tab buttons are refreshed only once all three pages exist.
			this.tabView.RefreshButtons();

			// This call must follow the AddTabPage calls because LoadOptions clamps against
			// TabCount; with no pages yet, any saved index would fall back to 0.
			this.LoadOptions();

			base.AwakeFromNib();

		}
		#endregion

		#region Methods

		/// <summary>
		/// Opens the divider 175 points past its minimum, then restores the saved tab. Out-of-range
		/// indexes fall back to 0: with 3 tabs, a saved 5 or -1 gives 0, and a saved 2 stays 2.
		/// </summary>
		public void LoadOptions()
		{
			// 175 for the action panel minimum size
			this.splitview.SetPositionOfDivider(this.splitview.MinPositionOfDivider(0) + 175, 0);

			var selectedTab = OptionExtension.DashboardCredentialSelectedTab;

			if (OptionExtension.DashboardCredentialSelectedTab >= this.tabView.TabCount || selectedTab < 0)
				selectedTab = 0;

			this.tabView.SelectedTab = selectedTab;

		}

		/// <summary>
		/// Stores the current index so that the next LoadOptions restores the same tab.
		/// </summary>
		public override void SaveOptions()
		{
			OptionExtension.DashboardCredentialSelectedTab = this.tabView.SelectedTab;
		}

		#endregion

		protected override void ConnectionDidChange()
		{
			// Tabs are reloaded only while a credential is selected; the base handler runs in
			// every case.
			if (IsCredentialSelected)
			{
                tabView.ReloadSelectedTab();
                tabView.RefreshButtons();
			}

			base.ConnectionDidChange();
		}
		/// <summary>
		/// Maps each LinkedConnectionInfo to its LinkedConnection, keeping order and duplicates. An
		/// empty input gives an empty array, and a null array throws in the foreach.
		/// </summary>
		private Connection[] loadConnections(LinkedConnectionInfo[] linkedConnections)
		{
			List<Connection> returnValue = new List<Connection>();
			foreach (var linkedConnectionInfo in linkedConnections)
			{
				returnValue.Add(linkedConnectionInfo.LinkedConnection);
			}

			return returnValue.ToArray();
		}

		private void LoadConnectionHandbook()
		{
			// Passes null to the handbook view when no model is set.
			connectionHandbookView.LoadConnectionInControls(this.ConnectionModel?.Connection);
		}

		/// <summary>
		/// Records the array and loads it into the referenced-by list.
		/// </summary>
		private void LoadLinkedConnections(LinkedConnectionInfo[] linkedConnections)
		{
			var loadedConnections = loadConnections(linkedConnections);
			connections = loadedConnections;

			connectionView.LoadConnections(loadedConnections);
		}

		private void LoadConnectionReferences(Connection connection)
		{
			var linkedConnections = ConnectionManager.FindLinkedConnections(connection);
			LoadLinkedConnections(linkedConnections);			
		}

		/// <summary>
		/// Returns false without a model or connection. Otherwise all four checks must hold:
		/// handbook support, the ViewHandbooks right, an online data source and a non-private
		/// connection. Evaluation stops at the first failing check.
		/// </summary>
		public bool ShouldShowHandbook()
		{
            if (this.ConnectionModel == null)
            {
                return false;
            }

            if (this.ConnectionModel.Connection == null)
            {
                return false;
            }

			return HandbookManager.IsSupported && SecurityRoleManager.HasAccess(this.ConnectionModel.Connection, SecurityRoleRight.ViewHandbooks) && !DataSourceManager.DataSource.IsOffline && !PrivateConnectionManager.IsPrivateConnection(this.ConnectionModel.Connection);			
		}

		public override void ViewWillAppear()
		{
			// Refreshing here re-evaluates the tab buttons each time the view is about to appear.
			this.tabView.RefreshButtons();
		}

		private class ActionsPaneSplitViewDelegate : NSSplitViewDelegate
		{
			private readonly DashboardCredentialViewController controller;

			public ActionsPaneSplitViewDelegate(DashboardCredentialViewController controller)
			{
				this.controller = controller;
			}

			/// <summary>
			/// Returns false only for svActionsPane, so a resize leaves that pane's size alone and
			/// the other subviews absorb the change.
			/// </summary>
			public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
			{
				return view != controller.svActionsPane;
			}
		}
	}
}
