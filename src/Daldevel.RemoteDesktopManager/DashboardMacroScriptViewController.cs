/*
 * Builds and runs a dashboard pane split into a left action panel and a right tab view. The action
 * panel holds three edit-menu commands, and the tab view holds an overview tab and a handbook tab.
 * AwakeFromNib builds the controls, registers both tabs with their load callbacks, and then calls
 * LoadOptions to place the divider and restore the saved tab. SaveOptions writes the selected tab
 * index back for the next LoadOptions. When the connection changes while the session tool is
 * selected, the current tab is reloaded against the new ConnectionModel.
 */
using System;

using Foundation;
using AppKit;

using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Managers.OptionManager;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    public partial class DashboardMacroScriptViewController : BaseDashboardViewController
    {
        /// <summary>
        /// The `as` cast yields null if the base view is not a DashboardMacroScriptView.
        /// </summary>
        public DashboardMacroScriptView View => base.View as DashboardMacroScriptView;

        /// <summary>
        /// Created with the controller, and its view is embedded in cvActionPanelContainer during
        /// AwakeFromNib.
        /// </summary>
        private readonly ActionPanelViewController _actionPanel = new ActionPanelViewController();
        private readonly ConnectionHandbookViewController _handbookViewController = new ConnectionHandbookViewController();
        
        #region Constructors
        public DashboardMacroScriptViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DashboardMacroScriptViewController(NSCoder coder) : base(coder)
        {
            
        }

        public DashboardMacroScriptViewController() : base(UIResources.DashboardMacroScriptViewController)
        {
            
        }
        #endregion
        
        #region Methods

        public override void AwakeFromNib()
        {
            // The delegate keeps svActionsPane from resizing with the split view.
            splitview.WeakDelegate = new MySplitDelegate(this);
            View.PreventDrawingWithSubViews = false;
            View.BackgroundColour = NSColor.WindowBackground;
            rightBox.FillColor = ColorConstants.DashboardDarkBackground;
            tabView.TranslatesAutoresizingMaskIntoConstraints = false;
            
            //Action panel
            cvActionPanelContainer.AddSubview(_actionPanel.View);
            // Runs after AddSubview, so the panel view is already inside the container it is
            // constrained to.
            _actionPanel.View.ResetConstraintsForEmbedding(cvActionPanelContainer);
            boxActions.SetActionPanelBoxAttributes(); 
            
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuDataEntryRunTypingMacro);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddEntry);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuEditConnection, false);
            
            // The overview tab passes null as the fifth argument, while the handbook tab passes
            // ShouldShowHandbook there; the last lambda loads the tab's content.
            tabView.AddTabPage(overviewPanelView, UIResources.gbOverview, Resources.DescriptionTemplate, ColorConstants.DashboardBoxBorder, null, () => LoadConnectionOverview(true));
            tabView.AddTabPage(_handbookViewController.View, UIResources.gbHandbook, Resources.HandbookTemplate, NSColor.Clear, () => ShouldShowHandbook(), () => _handbookViewController.LoadConnectionInControls(ConnectionModel?.Connection));
            
            tabView.RefreshButtons();
            
            // Must follow the AddTabPage calls, because LoadOptions checks the saved index against
            // TabCount.
            LoadOptions();
            
            base.AwakeFromNib();
        }

        public void LoadOptions()
        {
            // Puts the divider 275 points past its minimum on every load, whatever the earlier
            // position was.
            splitview.SetPositionOfDivider(splitview.MinPositionOfDivider(0) + 275, 0);
            
            int tabSelected = OptionExtension.DashboardMacroScriptSelectedTab;
            // An out-of-range saved index falls back to the first tab; with two tabs, a saved 2 or
            // -1 both give 0.
            if (OptionExtension.DashboardMacroScriptSelectedTab >= tabView.TabCount || tabSelected < 0)
                tabSelected = 0;
            tabView.SelectedTab = tabSelected;
        }

        public override void SaveOptions()
        {
            OptionExtension.DashboardMacroScriptSelectedTab = tabView.SelectedTab;
        }

        protected override void ConnectionDidChange()
        {
            // Otherwise the tabs keep the old connection's content until another reload.
            if (IsSessionToolSelected)
            {
                tabView.ReloadSelectedTab();
                tabView.RefreshButtons();
            }
            
            base.ConnectionDidChange();
        }

        public bool ShouldShowHandbook()
        {
            // Returns false while no model or connection is loaded; otherwise every one of the
            // four conditions below must hold.
            if (ConnectionModel == null)
                return false;
            if (ConnectionModel.Connection == null)
                return false;

            return HandbookManager.IsSupported &&
                SecurityRoleManager.HasAccess(ConnectionModel.Connection, SecurityRoleRight.Full) &&
                !DataSourceManager.DataSource.IsOffline &&
                !PrivateConnectionManager.IsPrivateConnection(ConnectionModel.Connection);
        }
        
        #endregion

        public override void ViewWillAppear()
        {
            tabView.RefreshButtons();
        }

        class MySplitDelegate : NSSplitViewDelegate
        {
            private readonly DashboardMacroScriptViewController _parent;
            public MySplitDelegate(DashboardMacroScriptViewController parent)
            {
               _parent = parent;
            }

            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                // Returns false only for the actions pane, so its width stays fixed and the other
                // pane absorbs resizing.
                return !(view == _parent.svActionsPane);
            }
        }
    }
}
