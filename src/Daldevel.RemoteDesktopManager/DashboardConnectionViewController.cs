/*
 * Runs the dashboard pane for a selected connection. The pane is a split view with an action panel
 * of edit-menu commands beside a tab view of five pages. AwakeFromNib does the setup once the nib
 * is loaded: it embeds the panels, registers each page with a lambda that loads its content, adds
 * the menu commands, then restores the divider and selected tab through LoadOptions. SaveOptions
 * writes the divider and tab back to the same OptionManager.OptionExtension fields. When the
 * connection changes, the selected page is reloaded, and the two tool pages rebuild their panels
 * from the current menu items each time they load.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("DashboardConnectionViewController")]
    public class DashboardConnectionViewController : BaseDashboardViewController
    {
        /// <summary>
        /// Main action panel; it is filled once in AwakeFromNib, while the session and remote-tool
        /// panels below are cleared and refilled by their loaders.
        /// </summary>
        private readonly ActionPanelViewController _actionPanelViewController = new ActionPanelViewController();
        private readonly ConnectionHandbookViewController _connectionHandbookViewController = new ConnectionHandbookViewController();
        /// <summary>
        /// Its representedObject is bound to this controller's in AwakeFromNib, so the information
        /// page needs no loader of its own.
        /// </summary>
        private readonly ConnectionMetaInformationViewController _connectionMetaInformationViewController = new ConnectionMetaInformationViewController(false);
        private readonly ActionPanelViewController _remoteToolActionPanelViewController = new ActionPanelViewController();
        private readonly ActionPanelViewController _sessionActionPanelViewController = new ActionPanelViewController();

        #region Constructors

        /// <summary>
        /// Every construction path (native handle, coder, nib name) runs the same Initialize step.
        /// </summary>
        public DashboardConnectionViewController (IntPtr handle) : base (handle)
        {
            this.Initialize();
        }

        [Export ("initWithCoder:")]
        public DashboardConnectionViewController (NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        public DashboardConnectionViewController () : base ("DashboardConnectionViewController")
        {
            this.Initialize();
        }

        #endregion

        [Outlet]
        private NSBox boxActions { get; set; }

        [Outlet]
        private NSView cvActionPanelContainer { get; set; }

        [Outlet]
        private NSBox rightBox { get; set; }

        [Outlet]
        private NSView svActionsPane { get; set; }

        [Outlet]
        private NSSplitView svDashboardConnection { get; set; }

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

            if (this.svActionsPane != null)
            {
                this.svActionsPane.Dispose ();
                this.svActionsPane = null;
            }

            if (this.svDashboardConnection != null)
            {
                this.svDashboardConnection.Dispose ();
                this.svDashboardConnection = null;
            }

            if (this.tabView != null)
            {
                this.tabView.Dispose ();
                this.tabView = null;
            }
        }


        /// <summary>
        /// Casts the base view, so the nib's root view must be a DashboardConnectionView or an
        /// InvalidCastException is thrown.
        /// </summary>
        public new DashboardConnectionView View => (DashboardConnectionView)base.View;

        public override void AwakeFromNib()
        {
            // The delegate keeps svActionsPane at its current size when the split view is resized.
            this.svDashboardConnection.Delegate = new SplitViewDelegate(this);

            View.PreventDrawingWithSubViews = false;
            View.BackgroundColour = NSColor.WindowBackground;
            this.rightBox.FillColor = ColorConstants.DashboardDarkBackground;            
            FontHelper.ChangeResultFontSmallIfNotCustomized(this.boxActions);

            // The action panel is embedded before any commands are added to it.
            this.cvActionPanelContainer.AddSubview(this._actionPanelViewController.View);
            this._actionPanelViewController.View.ResetConstraintsForEmbedding(this.cvActionPanelContainer);

            // Each page gets a view, a title, a template resource, a colour, an optional condition
            // and a load lambda; only the handbook page passes a condition (ShouldShowHandbook),
            // and the information page passes no loader.
            this.tabView.AddTabPage(this.overviewPanelView, Properties.UIResources.gbOverview, Properties.Resources.DescriptionTemplate, ColorConstants.DashboardBoxBorder, null, () => this.LoadConnectionOverview(true));
            this.tabView.AddTabPage(this._connectionHandbookViewController.View, Properties.UIResources.gbHandbook, Properties.Resources.HandbookTemplate, NSColor.Clear, () => this.ShouldShowHandbook(), () => this.LoadConnectionInHandbook());
            this.tabView.AddTabPage(this._sessionActionPanelViewController.View, Properties.UIResources.gbMacroScriptTool, Properties.Resources.ScriptTemplate, NSColor.Clear, null, () => this.LoadSessionTools());
            this.tabView.AddTabPage(this._remoteToolActionPanelViewController.View, Properties.UIResources.gbRemoteTools, Properties.Resources.ToolsTemplate, NSColor.Clear, null, () => this.LoadRemoteTools());
            this.tabView.AddTabPage(this._connectionMetaInformationViewController.View, Properties.UIResources.gbInformation, Properties.Resources.InformationTemplate, ColorConstants.DashboardBoxBorder, null, null);
            // Runs once all five pages exist, so the buttons cover every page.
            this.tabView.RefreshButtons();

            this._connectionMetaInformationViewController.Bind(new NSString("representedObject"), this, "representedObject", ObjectHelper.NSDictionaryEmpty);

            // With no menu manager the action panel stays empty, and this return also skips
            // LoadOptions and base.AwakeFromNib.
            if (MainMenuManager.Instance == null || MainMenuManager.Instance.EditMenuManager == null)
                return;

            // Commands are added in display order; the flag is false only for MnuClose,
            // MnuCheckIn, MnuOpenNoConsoleConnection, MnuOpenPromptAlternateHost, MnuVPNClose and
            // MnuEditConnection.
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuClose, false);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenConnection, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenExternalConnection, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenEmbeddedConnection, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuSelectAndOpen, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuSwitchConnectionRepository, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuCheckOut, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuCheckIn, false);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuFocus, true);

            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenFullScreenConnection, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenConsoleConnection, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenNoConsoleConnection, false);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenFromCredentialEntry, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenNoCredentialLogon, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenPromptAlternateHost, false);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenFromTemplate, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenShareFolders, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenNoVPN, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuVPNOpen, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuVPNClose, false);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuAddEntry, true);
            this._actionPanelViewController.Add(MainMenuManager.Instance.EditMenuManager.MnuEditConnection, false);

            // Must run after the pages are added, because LoadOptions checks the saved tab against
            // TabCount; with zero pages every saved index would fall back to 0.
            this.LoadOptions();
            base.AwakeFromNib();
        }

        public void LoadOptions()
        {
            // -1 marks a divider position that was never saved; any other value is the width
            // stored by SaveOptions, cast back to nfloat.
            if (OptionManager.OptionExtension.DashboardConnectionViewVerticalSplitterPosition != -1)
                this.svDashboardConnection.SetPositionOfDivider((nfloat) OptionManager.OptionExtension.DashboardConnectionViewVerticalSplitterPosition, 0);
            else
                this.svDashboardConnection.SetPositionOfDivider(this.svDashboardConnection.MinPositionOfDivider(0) + 400, 0);

            int selectedTab = OptionManager.OptionExtension.DashboardConnectionSelectedTab;

            // An out-of-range index falls back to the first page; for example, a saved 7 with 5
            // pages, or a saved -2, both become 0.
            if (OptionManager.OptionExtension.DashboardConnectionSelectedTab >= this.tabView.TabCount || selectedTab < 0)
                selectedTab = 0;

            this.tabView.SelectedTab = selectedTab;
        }

        /// <summary>
        /// Combines the console-management and remote-tools submenus into one panel, clearing it
        /// first so repeated loads do not duplicate items.
        /// </summary>
        public void LoadRemoteTools()
        {
            this._remoteToolActionPanelViewController.Clear();
            IToolStripMenuItem[] consoleArray = MainMenuManager.Instance.EditMenuManager.MnuViewConsoleManagement.DropDownItems.ToArray();

            for (int i = 0; i < consoleArray.Length; i++)
            {
                // The flag is true only when a next item exists and is not a separator, and
                // separators themselves are skipped; for [A, Sep, B, C], A gets false, B gets true
                // and C gets false.
                bool isSeparator = i < (consoleArray.Length - 1) && !(consoleArray[i + 1] is IToolStripSeparator);

                if (!(consoleArray[i] is IToolStripSeparator))
                    this._remoteToolActionPanelViewController.Add(consoleArray[i], isSeparator);
            }

            // The flag is computed separately for each array, so the last console item always gets
            // false even though remote tools follow it.
            IToolStripMenuItem[] toolsArray = MainMenuManager.Instance.EditMenuManager.MnuViewRemoteTools.DropDownItems.ToArray();

            for (int i = 0; i < toolsArray.Length; i++)
            {
                bool isSeparator = i < (toolsArray.Length - 1) && !(toolsArray[i + 1] is IToolStripSeparator);

                if (!(toolsArray[i] is IToolStripSeparator))
                    this._remoteToolActionPanelViewController.Add(toolsArray[i], isSeparator);
            }
        }

        /// <summary>
        /// If RefreshSessionTools returns false, the method returns before Clear, so the panel
        /// keeps its previous items.
        /// </summary>
        public void LoadSessionTools()
        {
            if (!MainMenuManager.Instance.EditMenuManager.RefreshSessionTools())
                return;

            this._sessionActionPanelViewController.Clear();
            IToolStripMenuItem[] toolsArray = MainMenuManager.Instance.EditMenuManager.MnuToolsGroup.DropDownItems.ToArray();

            for (int i = 0; i < toolsArray.Length; i++)
            {
                // Same flag rule as in LoadRemoteTools: true only when the next item exists and is
                // not a separator.
                bool isSeparator = i < (toolsArray.Length - 1) && !(toolsArray[i + 1] is IToolStripSeparator);

                if (!(toolsArray[i] is IToolStripSeparator))
                    this._sessionActionPanelViewController.Add(toolsArray[i], isSeparator);
            }
        }

        public override void SaveOptions()
        {
            // The actions pane's width is stored as the divider position, which LoadOptions later
            // applies to divider 0.
            OptionManager.OptionExtension.DashboardConnectionViewVerticalSplitterPosition = (float) this.svActionsPane.Frame.Width;
            OptionManager.OptionExtension.DashboardConnectionSelectedTab = this.tabView.SelectedTab;
        }

        /// <summary>
        /// The null checks come first so the access and private-connection checks never receive a
        /// null connection.
        /// </summary>
        public bool ShouldShowHandbook()
        {
            if (this.ConnectionModel == null)
                return false;

            if (this.ConnectionModel.Connection == null)
                return false;

            // The && chain short-circuits, so HasAccess runs only when handbooks are supported,
            // and the offline and private checks run only after access is granted.
            if (HandbookManager.IsSupported && SecurityRoleManager.HasAccess(this.ConnectionModel.Connection, SecurityRoleRight.ReadConnection) && !DataSourceManager.DataSource.IsOffline && !PrivateConnectionManager.IsPrivateConnection(this.ConnectionModel.Connection))
                return true;

            return false;
        }

        /// <summary>
        /// The base runs before the reload here, whereas the contact controller calls it after its
        /// own reload.
        /// </summary>
        protected override void ConnectionDidChange()
        {
            base.ConnectionDidChange();

            // Only a connection selection reloads the selected page and re-evaluates the buttons.
            if (this.IsConnectionSelected)
            {
                this.tabView.ReloadSelectedTab();
                this.tabView.RefreshButtons();
            }
        }

        /// <summary>
        /// The null-conditional passes null to the handbook when no model is set.
        /// </summary>
        private void LoadConnectionInHandbook()
        {
            this._connectionHandbookViewController.LoadConnectionInControls(this.ConnectionModel?.Connection);
        }

        /// <summary>
        /// The tab buttons are refreshed every time the view appears, not only when the connection
        /// changes.
        /// </summary>
        public override void ViewWillAppear()
        {
            this.tabView.RefreshButtons();
        }

        private class SplitViewDelegate : NSSplitViewDelegate
        {
            private readonly DashboardConnectionViewController _parent;

            public SplitViewDelegate(DashboardConnectionViewController parent)
            {
                this._parent = parent;
            }

            /// <summary>
            /// Returning false for svActionsPane keeps that pane's size fixed, so the other
            /// subviews absorb any change in the split view's size.
            /// </summary>
            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                return view != this._parent.svActionsPane;
            }
        }
    }
}
