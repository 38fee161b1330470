/*
 * Runs the contact dashboard, a reduced form of the connection dashboard. It has a split view with
 * an action panel offering only the add-entry and edit commands, and a tab view with an overview
 * page and a handbook page. AwakeFromNib embeds the panel, registers both pages with loader
 * lambdas and calls LoadOptions, which places the divider at a fixed offset and restores the saved
 * tab. Only the selected tab is persisted. When a contact is selected, the selected page is
 * reloaded.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("DashboardContactViewController")]
    public class DashboardContactViewController : BaseDashboardViewController
    {
        private readonly ActionPanelViewController _actionPanelViewController = new ActionPanelViewController();
        private readonly ConnectionHandbookViewController _connectionHandbookViewController = new ConnectionHandbookViewController();
     
        #region Constructors

        public DashboardContactViewController (IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public DashboardContactViewController (NSCoder coder) : base(coder)
        {
        }

        public DashboardContactViewController () : base ("DashboardContactViewController")
        {
        }

        #endregion

        [Outlet]
        private NSBox boxActions { get; set; }

        [Outlet]
        private NSView cvActionPanelContainer { get; set; }

        [Outlet]
        private NSBox rightBox { get; set; }

        [Outlet]
        private NSSplitView splitview { get; set; }

        [Outlet]
        private NSView svActionsPane { get; set; }

        [Outlet]
        private DashboardTabView tabView { get; set; }

        /// <summary>
        /// Each outlet is disposed and then set to null, and the null checks make a repeated call a
        /// no-op.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.boxActions != null)
            {
                this.boxActions.Dispose ();
                this.boxActions = null;
            }

            if (this.cvActionPanelContainer != null)
            {
                this.cvActionPanelContainer.Dispose ();
                this.cvActionPanelContainer = null;
            }

            if (this.rightBox != null)
            {
                this.rightBox.Dispose ();
                this.rightBox = null;
            }

            if (this.splitview != null)
            {
                this.splitview.Dispose ();
                this.splitview = null;
            }

            if (this.svActionsPane != null)
            {
                this.svActionsPane.Dispose ();
                this.svActionsPane = null;
            }

            if (this.tabView != null)
            {
                this.tabView.Dispose ();
                this.tabView = null;
            }
        }

        /// <summary>
        /// Casts the base view, which throws if the nib's root view is not a DashboardContactView.
        /// </summary>
        public new DashboardContactView View => (DashboardContactView) base.View;

        public override void AwakeFromNib()
        {
            // The delegate keeps svActionsPane at a fixed size when the split view resizes.
            this.splitview.Delegate = new SplitViewDelegate(this);

            View.PreventDrawingWithSubViews = false;
            View.BackgroundColour = NSColor.WindowBackground;
            this.tabView.TranslatesAutoresizingMaskIntoConstraints = false;
            this.rightBox.FillColor = ColorConstants.DashboardDarkBackground;
            this.cvActionPanelContainer.AddSubview(this._actionPanelViewController.View);
            this._actionPanelViewController.View.ResetConstraintsForEmbedding(this.cvActionPanelContainer);
            FontHelper.ChangeResultFontSmallIfNotCustomized(this.boxActions);

            // Unlike the connection dashboard, nothing here checks MainMenuManager.Instance or
            // EditMenuManager for null before use.
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuAddEntry, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuEditConnection, false);

            this.tabView.AddTabPage(this.overviewPanelView, Properties.UIResources.gbOverview, Properties.Resources.DescriptionTemplate, ColorConstants.DashboardBoxBorder, null, () => this.LoadConnectionOverview(true));
            // The handbook page alone passes a condition, ShouldShowHandbook, in the slot that the
            // overview page leaves null.
            this.tabView.AddTabPage(this._connectionHandbookViewController.View, Properties.UIResources.gbHandbook, Properties.Resources.HandbookTemplate, NSColor.Clear, () => this.ShouldShowHandbook(), () => this.LoadConnectionInHandbook());
            this.tabView.RefreshButtons();

            // Must follow AddTabPage so that the TabCount check in LoadOptions sees both pages.
            this.LoadOptions();
            base.AwakeFromNib();
        }

        public void LoadOptions()
        {
            // The divider is always set to 175 points past its minimum, because its position is
            // never saved.
            this.splitview.SetPositionOfDivider(this.splitview.MinPositionOfDivider(0) + 175, 0);
            int selectedTab = OptionManager.OptionExtension.DashboardContactSelectedTab;

            // With only two pages, any saved index outside 0–1 (for example 3 or -1) falls back to
            // 0.
            if (OptionManager.OptionExtension.DashboardContactSelectedTab >= this.tabView.TabCount || selectedTab < 0)
                selectedTab = 0;

            this.tabView.SelectedTab = selectedTab;
        }

        /// <summary>
        /// Only the selected tab is persisted; the divider position is not.
        /// </summary>
        public override void SaveOptions()
        {
            OptionManager.OptionExtension.DashboardContactSelectedTab = this.tabView.SelectedTab;
        }

        /// <summary>
        /// The reload runs before base.ConnectionDidChange, the reverse of the order in the
        /// connection dashboard, and only when a contact is selected.
        /// </summary>
        protected override void ConnectionDidChange()
        {
            if (IsContactSelected)
            {
                this.tabView.ReloadSelectedTab();
                this.tabView.RefreshButtons();
            }
            base.ConnectionDidChange();
        }

        private void LoadConnectionInHandbook()
        {
            // The null-conditional passes null to the handbook when no model is set.
            this._connectionHandbookViewController.LoadConnectionInControls(this.ConnectionModel?.Connection);
        }

        public bool ShouldShowHandbook()
        {
            // Null model or connection returns false before any manager is queried.
            if (this.ConnectionModel == null)
                return false;

            if (this.ConnectionModel.Connection == null)
                return false;

            // Short-circuits, so each later check runs only after the earlier ones pass.
            if (HandbookManager.IsSupported && SecurityRoleManager.HasAccess(this.ConnectionModel.Connection, SecurityRoleRight.ReadConnection) && !DataSourceManager.DataSource.IsOffline && !PrivateConnectionManager.IsPrivateConnection(this.ConnectionModel.Connection))
                return true;

            return false;
        }

        public override void ViewWillAppear()
        {
            this.tabView.RefreshButtons();
        }

        private class SplitViewDelegate : NSSplitViewDelegate
        {
            private readonly DashboardContactViewController _parent;

            public SplitViewDelegate(DashboardContactViewController parent)
            {
                this._parent = parent;
            }

            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                // Returning false for svActionsPane keeps that pane's size fixed during split-view
                // resizes.
                return view != this._parent.svActionsPane;
            }
        }
    }
}
