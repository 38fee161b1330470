/*
 * Builds the dashboard pane shown when a document is selected. One pane of a split view hosts an
 * action panel filled with Edit-menu items, and a tab view holds an Overview page and a Handbook
 * page. AwakeFromNib wires the outlets and registers each tab with a load callback, then calls
 * LoadOptions to restore the divider position and the saved tab; SaveOptions writes the tab back.
 * When the connection changes while a document is selected, the current tab is reloaded and the
 * tab buttons are refreshed. ShouldShowHandbook decides whether the handbook is offered.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    public partial class DashboardDocumentViewController : BaseDashboardViewController
    {
        #region Variables

        /// <summary>
        /// Lives as long as the controller; AwakeFromNib embeds its view into
        /// cvActionPanelContainer and fills it with Edit-menu items.
        /// </summary>
        ActionPanelViewController actionPanelController = new ActionPanelViewController();
        /// <summary>
        /// Its view becomes the Handbook tab's content, and LoadHandbook pushes the current
        /// connection into it.
        /// </summary>
        ConnectionHandbookViewController handbookController = new ConnectionHandbookViewController();
        #endregion Variables
        #region Properties

        /// <summary>
        /// Every constructor calls Initialize, so the same setup runs whether the controller comes
        /// from a native handle, from a nib archive, or from code using the DashboardDocumentView
        /// nib name.
        /// </summary>
        public DashboardDocumentViewController(IntPtr handle) : base(handle)
        {
           Initialize();
        }

        [Export("initWithCoder:")]
        public DashboardDocumentViewController(NSCoder coder) : base(coder)
        {
           Initialize();
        }

        public DashboardDocumentViewController() : base("DashboardDocumentView")
        {
           Initialize();
        }

        public DashboardDocumentView View
        {
            // Hides the base View with a typed accessor; the cast throws InvalidCastException if
            // the root view is not a DashboardDocumentView.
            get { return (DashboardDocumentView)base.View; }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// Runs after the nib outlets are connected, so every outlet used here is set. Both tab
        /// pages must be added before LoadOptions, because LoadOptions checks the saved index
        /// against tabView.TabCount.
        /// </summary>
        public override void AwakeFromNib()
        {
            //Set NSSplitView delegate
            splitview.Delegate = new DashboardDocumentViewNSSplitViewDelegate(this);

            //Set chrome views
            this.View.PreventDrawingWithSubViews = false;
            this.View.BackgroundColour = NSColor.WindowBackground;

            rightBox.FillColor = Client.ColorConstants.DashboardDarkBackground;

            //Set tabview
            tabView.TranslatesAutoresizingMaskIntoConstraints = false;

            cvActionPanelContainer.AddSubview(actionPanelController.View);
            cvActionPanelContainer.ResetConstraintsForEmbedding(actionPanelController.View);

            boxActions.InitLocalize();

            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuOpenConnection, true);
            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuCheckOut, true);
            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuCheckIn, true);
            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuExportDocument, true);
            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuUpdateDocument, true);
            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuAddEntry, true);
            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuEditConnection);

            // Overview page: its callback reloads the connection overview, and it passes null
            // where the Handbook page passes ShouldShowHandbook.
            tabView.AddTabPage(overviewPanelView, Properties.UIResources.gbOverview,
                                                         Properties.Resources.DescriptionTemplate,
                                                         ColorConstants.DashboardBoxBorder,
                                                         null, delegate
                                                         {

                                                             LoadConnectionOverview(true);
                                                         });

            // ShouldShowHandbook is handed over as a method rather than a bool, so the tab view
            // can evaluate it later instead of using a value fixed at setup.
            tabView.AddTabPage(handbookController.View, Properties.UIResources.gbHandbook,
                                                            Properties.Resources.HandbookTemplate,
                                                            NSColor.Clear,
                                                            ShouldShowHandbook, delegate
                                                            {
                                                                LoadHandbook();
                                                            });

            // Recomputes the tab buttons now that both pages exist.
            tabView.RefreshButtons();
            LoadOptions();

            base.AwakeFromNib();
        }

        public void LoadOptions()
        {
            // Places the first divider 275 points past its minimum; with a minimum of 0, the
            // divider lands at 275.
            splitview.SetPositionOfDivider(splitview.MinPositionOfDivider(0) + 275, 0);

            var selectedTab = OptionManager.OptionExtension.DashboardDocumentSelectedTab;

            // A stored index outside 0..TabCount-1 falls back to the first tab. With the two pages
            // here, a saved 2 or -1 both become 0.
            if (OptionManager.OptionExtension.DashboardDocumentSelectedTab >= tabView.TabCount || selectedTab < 0)
            {
                selectedTab = 0;
            }

            tabView.SelectedTab = selectedTab;
        }

        public override void SaveOptions()
        {
            // Persists the index that LoadOptions restores next time.
            OptionManager.OptionExtension.DashboardDocumentSelectedTab = tabView.SelectedTab;
        }

        protected override void ConnectionDidChange()
        {
            // Reloads only when a document is the selection, so other selections leave these tabs
            // untouched; the base handler runs in every case.
            if (IsDocumentSelected)
            {
                tabView.ReloadSelectedTab();
                tabView.RefreshButtons();
            }

            base.ConnectionDidChange();
        }

        private void LoadHandbook()
        {
            // Passes null to the handbook controls when there is no model.
            handbookController.LoadConnectionInControls(this.ConnectionModel?.Connection);
        }

        /// <summary>
        /// Returns true only when a model and its connection exist, handbook support is on, the
        /// user holds the ShowHandbook right on that connection, the data source is online, and the
        /// connection is not private. Any failed check returns false.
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

            if (HandbookManager.IsSupported)
            {
                if (SecurityRoleManager.HasAccess(this.ConnectionModel.Connection, SecurityRoleRight.ShowHandbook))
                {
                    if (!DataSourceManager.DataSource.IsOffline)
                    {
                        return !PrivateConnectionManager.IsPrivateConnection(this.ConnectionModel.Connection);
                    };
                }
            };

            return false;
        }

        public override void ViewWillAppear()
        {
            // Recomputes the tab buttons on every appearance, so they reflect the state at that
            // moment.
            tabView.RefreshButtons();
        }

        /// <summary>
        /// Keeps the actions pane at a fixed size when the split view is resized.
        /// </summary>
        private class DashboardDocumentViewNSSplitViewDelegate : NSSplitViewDelegate
        {
            private readonly DashboardDocumentViewController controller;

            public DashboardDocumentViewNSSplitViewDelegate(DashboardDocumentViewController controller)
            {
                this.controller = controller;
            }

            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                // Returning false for svActionsPane tells NSSplitView not to resize that pane, so
                // the other subviews absorb the size change.
                return view != controller.svActionsPane;
            }
        }
    }
    #endregion Methods
}
