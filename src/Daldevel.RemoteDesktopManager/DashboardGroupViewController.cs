/*
 * Builds the dashboard pane shown when a group is selected, along with its host view class. One
 * split-view pane hosts an action panel with Add Entry and Properties. A tab view holds Entries,
 * Overview and Handbook pages, each loaded by a callback registered in AwakeFromNib.
 * ReloadConnections fills the entry list from the connection source given at construction, scoped
 * to the model's group. LoadOptions and SaveOptions round-trip the selected tab through the option
 * store. A connection change while a group is selected reloads the current tab.
 */
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using System;
using static Client.DashboardTabView;

namespace Daldevel.RemoteDesktopManager
{
    public partial class DashboardGroupView : RDMBaseView
    {
        /// <summary>
        /// Bodyless constructors let the view be created from a native handle or from a nib
        /// archive.
        /// </summary>
        public DashboardGroupView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DashboardGroupView(NSCoder coder) : base(coder)
        {
        }
	}

    public partial class DashboardGroupViewController : BaseDashboardViewController
    {
        #region Variables

        ActionPanelViewController actionPanelController = new ActionPanelViewController();
        /// <summary>
        /// Shown in the Entries tab; AwakeFromNib configures it and ReloadConnections fills it.
        /// </summary>
        ConnectionListViewController connectionListController = new ConnectionListViewController();
        ConnectionHandbookViewController handbookController = new ConnectionHandbookViewController();

        /// <summary>
        /// Set only by the constructor that takes a source; the handle and coder constructors leave
        /// it null. ReloadConnections reads CurrentConnections from it.
        /// </summary>
        readonly Forms.IConnectionSourceMac _connectionSource;

        #endregion Variables
        #region Properties

        public DashboardGroupViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DashboardGroupViewController(NSCoder coder) : base(coder)
        {

        }

        /// <summary>
        /// Loads the DashboardGroupView nib and keeps the source that supplies the listed
        /// connections.
        /// </summary>
        public DashboardGroupViewController(Forms.IConnectionSourceMac source) : base("DashboardGroupView")
        {
            _connectionSource = source;
        }

        public DashboardGroupView View
        {
            // Typed accessor over the base View; the cast throws InvalidCastException if the root
            // view is of another type.
            get { return (DashboardGroupView)base.View; }
        }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Runs after the outlets are connected. All three pages must exist before LoadOptions
        /// runs, because the saved index is checked against TabCount.
        /// </summary>
        public override void AwakeFromNib()
        {
            //Set NSSplitView delegate
            splitview.Delegate = new DashboardGroupNSSplitViewDelegate(this);

            //Set chrome views
            this.View.PreventDrawingWithSubViews = false;
            this.View.BackgroundColour = NSColor.WindowBackground;

            rightBox.FillColor = Client.ColorConstants.DashboardDarkBackground;

            //Set tabview
            tabView.TranslatesAutoresizingMaskIntoConstraints = false;

            cvActionPanelContainer.AddSubview(actionPanelController.View);
            cvActionPanelContainer.ResetConstraintsForEmbedding(actionPanelController.View);

            boxActions.InitLocalize();

            // These list settings are applied before the list's view is requested for the Entries
            // page below.
            connectionListController.ShowSubConnectionParentName = true;
            connectionListController.AllowGroups = true; 
            connectionListController.AllowCredentials = true;
            connectionListController.BorderType = NSBorderType.BezelBorder;

            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuAddEntry, true);
            actionPanelController.Add(MainMenuManager.Instance.EditMenuManager.MnuProperties, true);

            // The Entries page is added first, so it is index 0 and the fallback when a saved
            // index is out of range.
            tabView.AddTabPage(connectionListController.View, Properties.UIResources.gbEntries,
                                                        Properties.Resources.NavAllTemplate,
                                                        ColorConstants.DashboardBoxBorder,
                                                        null, delegate
                                                        {
                                                            ReloadConnections();
                                                        });

            tabView.AddTabPage(overviewPanelView, Properties.UIResources.gbOverview,
                                                         Properties.Resources.DescriptionTemplate,
                                                         ColorConstants.DashboardBoxBorder,
                                                         null, delegate
                                                         {

                                                             LoadConnectionOverview(true);
                                                         });

            // ShouldShowHandbook is passed as a method so the tab view can evaluate it later
            // rather than once here.
            tabView.AddTabPage(handbookController.View, Properties.UIResources.gbHandbook,
                                                            Properties.Resources.HandbookTemplate,
                                                            NSColor.Clear,
                                                            ShouldShowHandbook, delegate
                                                            {
                                                                LoadHandbook();
                                                            });

            // Recomputes the tab buttons once all pages exist.
            tabView.RefreshButtons();
            LoadOptions();

            base.AwakeFromNib();
        }

        public void LoadOptions()
        {
            // Places the first divider 175 points past its minimum; a minimum of 10 puts it at
            // 185.
            splitview.SetPositionOfDivider(splitview.MinPositionOfDivider(0) + 175, 0);

            var selectedTab = OptionManager.OptionExtension.DashboardGroupSelectedTab;

            // Three pages are registered, so valid indexes are 0..2; a saved 3 or -1 becomes 0.
            if (OptionManager.OptionExtension.DashboardGroupSelectedTab >= tabView.TabCount || selectedTab < 0)
            {
                selectedTab = 0;
            }

            tabView.SelectedTab = selectedTab;
        }

        /// <summary>
        /// Does nothing without a model. LoadedGroup is set before LoadConnections, so the group is
        /// in place when the list receives the source's current connections.
        /// </summary>
        public void ReloadConnections()
        {
            if (this.ConnectionModel != null)
            {
                connectionListController.LoadedGroup = this.ConnectionModel.Group;
                connectionListController.LoadConnections(_connectionSource.CurrentConnections);
            }
        }

        public override void SaveOptions()
        {
            // Persists the index that LoadOptions restores.
            OptionManager.OptionExtension.DashboardGroupSelectedTab = tabView.SelectedTab;
        }

        protected override void ConnectionDidChange()
        {
            // Reloads only when a group is the selection; the base handler always runs afterwards.
            if (IsGroupSelected)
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
        /// Returns true only if the model and connection exist, handbooks are supported, the
        /// ShowHandbook right is held, the data source is online, and the connection is not
        /// private.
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
            // Recomputes the tab buttons on every appearance.
            tabView.RefreshButtons();
        }

        private class DashboardGroupNSSplitViewDelegate : NSSplitViewDelegate
        {
            private readonly DashboardGroupViewController controller;

            public DashboardGroupNSSplitViewDelegate(DashboardGroupViewController controller)
            {
                this.controller = controller;
            }

            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                // Returning false for svActionsPane makes NSSplitView leave that pane's size alone
                // on resize, so the other panes take up the change.
                return view != controller.svActionsPane;
            }
        }
    }
	#endregion Methods
}
