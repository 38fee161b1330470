/*
 * Builds the data-entry dashboard in the same way as the credential one. AwakeFromNib embeds an
 * action panel of data-entry menu items and registers three tab pages: a cryptocurrency summary,
 * an overview and a handbook. The summary and handbook pages are gated by ShouldShowCrypto and
 * ShouldShowHandbook, and each page gets a loader that fills it from the current ConnectionModel.
 * The selected tab index is persisted through options. A connection change reloads the selected
 * tab only while a data entry is selected.
 */
using AppKit;
using Client;
using Client.Controls;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DashboardDataEntryViewController : BaseDashboardViewController
    {
		#region Members

		private readonly ActionPanelViewController actionPanelView = new ActionPanelViewController();		
		private readonly ConnectionHandbookViewController connectionHandbookView = new ConnectionHandbookViewController();
        /// <summary>
        /// Backs the summary tab page; it is loaded from the whole ConnectionModel rather than from
        /// its connection.
        /// </summary>
        private readonly ConnectionCryptocurrencyColdViewController connectionCryptocurrencyColdView = new ConnectionCryptocurrencyColdViewController();

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public DashboardDataEntryViewController(IntPtr handle) : base(handle)
		{ }

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DashboardDataEntryViewController(NSCoder coder) : base(coder)
		{
		}

		// Call to load from the XIB/NIB file
		public DashboardDataEntryViewController() : base(UIResources.DataEntryDashboardViewController)
		{
		}

		#endregion
		
		/// <summary>
		/// Typed access to the root view; the cast throws if the loaded view is not a
		/// DashboardDataEntryView.
		/// </summary>
		public DashboardDataEntryView View => (DashboardDataEntryView) base.View;

		#region NSViewController

		public override void AwakeFromNib()
		{
			this.splitview.Delegate = new ActionsPaneSplitViewDelegate(this);
			this.View.PreventDrawingWithSubViews = false;

			// We add a background
			this.View.BackgroundColour = NSColor.WindowBackground;
			this.rightBox.FillColor = ColorConstants.DashboardDarkBackground;

			// Stops AppKit from turning the tab view's autoresizing mask into constraints, so only
			// explicit constraints position it.
			this.tabView.TranslatesAutoresizingMaskIntoConstraints = false;

			this.cvActionPanelContainer.AddSubview(this.actionPanelView.View);
			this.actionPanelView.View.ResetConstraintsForEmbedding(this.cvActionPanelContainer);

			Extensions.switchToDarkMode(boxActions);

			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuCheckOut, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuCheckIn, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuAddDataEntry, true);
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuEditConnection, true);            
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuDataEntryView, true);            
			actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuDataEntryOpenUrl, true);
            actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuDataEntryCopyUserName, true);
            actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuDataEntryCopyPassword, true);
            actionPanelView.Add(AppDelegate.Instance.MainMenuManager.EditMenuManager.MnuDataEntryPasswordView, true);

            

            // This page is added first and so has index 0, the index LoadOptions falls back to.
            // Its predicate limits it to entries with a cryptocurrency web wallet type.
            tabView.AddTabPage(connectionCryptocurrencyColdView.View, UIResources.gbSummary, ImageResources.DataEntryBitcoinLarge, ColorConstants.DashboardBoxBorder, () => this.ShouldShowCrypto(), () => this.LoadConnectionColdCrypto()); 
            tabView.AddTabPage(overviewPanelView, UIResources.gbOverview, Resources.DescriptionTemplate, ColorConstants.DashboardBoxBorder, null, () => this.LoadConnectionOverview(true));                        
            tabView.AddTabPage(connectionHandbookView.View, UIResources.gbHandbook, Resources.HandbookTemplate, NSColor.Clear, () => this.ShouldShowHandbook(), () => this.LoadConnectionHandbook());

			// The RefreshButtons and LoadOptions calls follow the page additions because
			// LoadOptions clamps the saved index against TabCount.
			this.tabView.RefreshButtons();

			this.LoadOptions();

            base.AwakeFromNib();
        }
        #endregion

        #region Methods

        public void LoadOptions()
		{
			// Opens the divider 275 points past its minimum position, compared with 175 on the
			// credential dashboard.
			this.splitview.SetPositionOfDivider(this.splitview.MinPositionOfDivider(0) + 275, 0);

			var selectedTab = OptionManager.OptionExtension.DashboardDataEntrySelectedTab;

			// Clamps the saved index: with 3 tabs, a saved 3 becomes 0 and a saved 1 stays 1.
			if (OptionManager.OptionExtension.DashboardDataEntrySelectedTab >= this.tabView.TabCount || selectedTab < 0)
				selectedTab = 0;

			this.tabView.SelectedTab = selectedTab;
		}

		public override void SaveOptions()
		{
			// Stores the current index so that LoadOptions can restore it next time.
			OptionManager.OptionExtension.DashboardDataEntrySelectedTab = this.tabView.SelectedTab;
		}
        #endregion

        /// <summary>
        /// False without a model or connection; otherwise this needs handbook support, the
        /// ViewHandbooks right, an online data source and a non-private connection.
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

        /// <summary>
        /// False without a model or connection. Otherwise true when any of the data entry's
        /// connection types is CryptocurrencyWebWallet; an empty type list gives false.
        /// </summary>
        public bool ShouldShowCrypto()
        {
            if (this.ConnectionModel == null)
            {
                return false;
            }

            if (this.ConnectionModel.Connection == null)
            {
                return false;
            }

            return this.ConnectionModel.Connection.DataEntry.ConnectionTypes.Any(i => i.DataEntryConnectionType == DataEntryConnectionType.CryptocurrencyWebWallet);
        }

        private void LoadConnectionHandbook()
        {
            // Passes null to the handbook view when no model is set.
            connectionHandbookView.LoadConnectionInControls(this.ConnectionModel?.Connection);
        }

        public override void ViewWillAppear()
		{
			this.tabView.RefreshButtons();
		}

        /// <summary>
        /// Reloads and refreshes the tabs only while a data entry is selected; the base handler
        /// always runs afterwards.
        /// </summary>
        protected override void ConnectionDidChange()
		{
			if (IsDataEntrySelected)
			{
                tabView.ReloadSelectedTab();
                tabView.RefreshButtons();
			}
			base.ConnectionDidChange();
		}
        private void LoadConnectionColdCrypto()
        {
            this.connectionCryptocurrencyColdView.LoadConnectionInControls(this.ConnectionModel);
        }

        private class ActionsPaneSplitViewDelegate : NSSplitViewDelegate
        {
            private readonly DashboardDataEntryViewController controller;

            public ActionsPaneSplitViewDelegate(DashboardDataEntryViewController controller)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Keeps svActionsPane fixed during split view resizes; every other subview may be
            /// adjusted.
            /// </summary>
            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                return view != controller.svActionsPane;
            }
        }
    }
}
