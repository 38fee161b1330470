/*
 * Builds the data source settings window: the outline on the left lists the settings pages, and a
 * tab view on the right holds one tab per page. AwakeFromNib walks the page table, numbering each
 * parent and child in turn. Each number goes into its outline node, and the page's view is added
 * as a tab in the same step, so the number matches the tab's position. A KVO observer copies the
 * selected node's number into CurrentTabIndex. On OK, every page is validated before the settings
 * are saved and the navigation UI is refreshed.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsViewController")]
    public partial class DataSourceSettingsViewController : BaseDataSourceSettingsViewController
    {
        public DataSourceSettingsViewController(IntPtr handle) : base(handle)
        { }

        [Export("initWithCoder:")]
        public DataSourceSettingsViewController (Foundation.NSCoder coder) : base (coder)
        { }

        [Outlet]
        NSOutlineView ovSettingsTabsNames { get; set; }

        [Outlet]
        NSTreeController tcSettingsTabs { get; set; }

        [Outlet]
        NSTabView tvSettingsTabs { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set and skips null ones, so calling it again
        /// does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (ovSettingsTabsNames != null)
            {
                ovSettingsTabsNames.Dispose();
                ovSettingsTabsNames = null;
            }

            if (tcSettingsTabs != null)
            {
                tcSettingsTabs.Dispose();
                tcSettingsTabs = null;
            }

            if (tvSettingsTabs != null)
            {
                tvSettingsTabs.Dispose();
                tvSettingsTabs = null;
            }
        }

        /// <summary>
        /// Raises KVO change notifications around the write, so anything observing currentTabIndex
        /// sees each new value.
        /// </summary>
        [Export("currentTabIndex")]
        public nuint CurrentTabIndex
        {
            get { return _currentTabIndex; }
            set
            {
                WillChangeValue("currentTabIndex");
                _currentTabIndex = value;
                DidChangeValue("currentTabIndex");
            }
        }

        [Export("settingsTabsNameModel")]
        public SimpleTreeModel SettingsTabsNamesModel { get; set; }

        private nuint _currentTabIndex = 0;

        private readonly Client.ObservingHandler _observingHandler = new Client.ObservingHandler();
        /// <summary>
        /// Each key is a top-level page and its value holds the pages nested under it; an empty
        /// array means the page has no children. Every page controller is created when this field
        /// is initialized.
        /// </summary>
        private readonly Dictionary<Client.TabPage<BaseDataSourceSettingsViewController>, Client.TabPage<BaseDataSourceSettingsViewController>[]> _tabsDictionnary = new Dictionary<Client.TabPage<BaseDataSourceSettingsViewController>, Client.TabPage<BaseDataSourceSettingsViewController>[]>()
        {
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbGeneral, new DataSourceSettingsGeneralTabViewController()), new[]
                {
                    new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.lblFavorites, new DataSourceSettingsFavoritesViewController())
                }
            },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbCustomUser, new DataSourceSettingsCustomUserViewController()), new Client.TabPage<BaseDataSourceSettingsViewController>[0] },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbPasswordPolicy, new DataSourceSettingsPasswordPolicyTabViewController()), new[]
                {
                    new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbPasswordTemplates, new DataSourceSettingsPasswordTemplatesViewController()),
                }
            },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbVersionManagement, new DataSourceSettingsVersionTabViewController()), new Client.TabPage<BaseDataSourceSettingsViewController>[0] },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.lblSerial, new DataSourceSettingsSerialTabViewController()), new Client.TabPage<BaseDataSourceSettingsViewController>[0] },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbSystemMessage, new DataSourceSettingsMessageTabViewController()), new Client.TabPage<BaseDataSourceSettingsViewController>[0] },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbTypeAvailability, new DataSourceSettingsTypeAvailabilityViewController()), new Client.TabPage<BaseDataSourceSettingsViewController>[0] },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.gbMiscellaneous, new DataSourceSettingsMiscTabViewController()), new Client.TabPage<BaseDataSourceSettingsViewController>[0] },
            {new Client.TabPage<BaseDataSourceSettingsViewController>(Properties.UIResources.lblCustomVariables, new DataSourceSettingsCustomVariablesTabViewController()), new Client.TabPage<BaseDataSourceSettingsViewController>[0] },
        };

        public DataSourceSettingsView View => (DataSourceSettingsView)base.View;
        
        public override void AwakeFromNib()
        {
	        base.AwakeFromNib();
            ovSettingsTabsNames.Delegate = new DataSourceSettingsViewDelagat();
            // The running maximum size starts from the view's current frame, so the preferred size
            // can grow but never drops below it.
            nfloat tabViewWidth = View.Frame.Width;
            nfloat tabViewHeight = View.Frame.Height;

            // A single counter numbers parents and children together: a parent with one child
            // takes i and i+1, and the next parent takes i+2. Tabs are appended in the same order,
            // so a node's number is its tab's index.
            int i = 0;
	        foreach (var tp in _tabsDictionnary.Keys)
	        {
                TreeNode node = new TreeNode(tp.Label.ToNSString());
                node.ContentObject = new NSNumber(i);
                i++;
                SettingsTabsNamesModel.InsertObject(node);
                AddTabItemInView(tp, ref tabViewHeight, ref tabViewWidth);
                if (_tabsDictionnary[tp] != null)
	            {
                    foreach (var child in _tabsDictionnary[tp])
                    {
                        TreeNode childNode = new TreeNode(child.Label.ToNSString());
                        childNode.ContentObject = new NSNumber(i);
                        i++;

                        node.Children.Add(childNode);
                        AddTabItemInView(child, ref tabViewHeight, ref tabViewWidth);
                    }
	            }
            }
            // Takes only the first component of the selection path. Because the observer below is
            // registered with Initial, it runs at once and replaces this value with the selected
            // node's number when a node is selected.
            CurrentTabIndex = tcSettingsTabs.SelectionIndexPath.IndexAtPosition(0);
            _observingHandler.StartObserving(tcSettingsTabs, "selectedObjects", NSKeyValueObservingOptions.Initial,(keyPath, ofObject, change) =>
            {
                // Does nothing when nothing is selected, so CurrentTabIndex keeps its last value.
                if (tcSettingsTabs.SelectedObjects != null && tcSettingsTabs.SelectedObjects.Length > 0)
                {
                    if (tcSettingsTabs.SelectedObjects[0] is TreeNode treeNode)
                    {
                        if (treeNode.ContentObject is NSNumber number)
                        {
                            CurrentTabIndex = number.UInt32Value;
                        }
                    }
                }
            });

            // Expanding the outline shows the child pages, such as Favorites under General,
            // without the user opening their parents.
            ovSettingsTabsNames.ExpandAll();
        }
    
        /// <summary>
        /// The base check runs first. If it fails, no page is asked to validate and nothing is
        /// saved.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;
            
            bool ret = true;
            foreach (var tab in _tabsDictionnary.Keys)
            {
                // &= evaluates both operands, so every page and child runs its own OnBeforeOKClick
                // even after an earlier one fails.
                ret &= tab.ViewController.OnBeforeOKClick();
                foreach (var child in _tabsDictionnary[tab])
                    ret &= child.ViewController.OnBeforeOKClick();
            }
            if (!ret)
                return false;

            // Only reached when every page accepted, so a single failing page blocks the save and
            // all the refreshes below.
            Kernel.ConnectionService.SaveDataSourceSettings(DataSourceSettingsModel.DataSourceSettings);
            Kernel.UIService.RefreshNavigationToolbar();
            Kernel.UIService.RefreshView(true);
            Managers.DecoratorManager.NavBarControlDecorator.NavigationViewController.ReloadViews();
                
            // The base check runs a second time here, and its result becomes the result of the
            // whole OK handling.
            return base.OnBeforeOKClick();
        }

        protected override void Dispose(bool disposing)
        {
            // Stops the selectedObjects observation on the tree controller before the base tears
            // the controller down.
            _observingHandler.Dispose();
            base.Dispose(disposing);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // AwakeFromNib inserts nodes into SettingsTabsNamesModel, so the model must already
            // have been created here.
            SettingsTabsNamesModel = new SimpleTreeModel();
            DataSourceSettingsModel = new Client.Scaffolds.DataSourceSettingsModel(Kernel.DataSourceService.DataSource.GetDataSourceSettings());
        }

        private void AddTabItemInView(Client.TabPage<BaseDataSourceSettingsViewController> tabPage, ref nfloat maxTabViewHeight, ref nfloat maxTabViewWidth)
        {
            var item = new NSTabViewItem();
            // Binds each page's representedObject to this controller's representedObject, so every
            // page works on the same object.
            tabPage.ViewController.Bind("representedObject".ToNSString(), this, "representedObject", ObjectHelper.NSDictionaryEmpty);

            item.View = tabPage.ViewController.View;
            // The height adds 123 to the page view and the width adds 238; a 400 by 300 page gives
            // 638 by 423. The sum is kept only if it beats the current maximum.
            nfloat tmpTabViewHeight = item.View.Frame.Height + (110 + 1 + 12);
            nfloat tmpTabViewWidth = item.View.Frame.Width + ((2 * 110) + 18);
            if (maxTabViewHeight < tmpTabViewHeight)
                maxTabViewHeight = tmpTabViewHeight;
            if (maxTabViewWidth < tmpTabViewWidth)
                maxTabViewWidth = tmpTabViewWidth;

            tvSettingsTabs.Add(item);
            // Runs after every page is added, so once the loop ends the preferred size fits the
            // largest page.
            View.PreferredSize = new CGSize(maxTabViewWidth,maxTabViewHeight);
        }

        //Define a customvView of OutlineViewItem(AppKit.NSTableCellView AppKit.INSOutlineViewDelegate)
        private class DataSourceSettingsViewDelagat : NSOutlineViewDelegate
        {
            public DataSourceSettingsViewDelagat() {}

            /// <summary>
            /// Returns a cell made from the "treeCell" identifier for every column and item, so the
            /// outline view must provide a cell with that identifier.
            /// </summary>
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return (NSTableCellView)outlineView.MakeView("treeCell", this);
            }
        }
    }

}
