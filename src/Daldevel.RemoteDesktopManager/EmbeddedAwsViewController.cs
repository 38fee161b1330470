/*
 * Runs an embedded AWS console pane for one stored connection. An outline tree picks one of four
 * child view controllers (instances, images, security groups, key pairs). The chosen controller's
 * view is pinned into a container and filled with data that AwsManager fetches using the selected
 * region and the connection's credentials. ViewDidLoad must create the child controllers before
 * building the tree, because tree items keep references to them. After that, a key-value observer
 * on the tree selection calls RefreshCurrentTab, which swaps the shown view and reloads its data.
 * The last fetched instance list is kept so the text filter can narrow it without fetching again,
 * and a 30-second timer repeats the refresh while auto-refresh is on.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using System.Linq;
using Amazon;
using Daldevel.RemoteDesktopManager.Managers;
using System.Timers;
using System.ComponentModel;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedAwsViewController")]
    public class EmbeddedAwsViewController : BaseEmbeddedViewController
    {
        /// <summary>
        /// Builds a new object on every read, so each API call uses whatever region is selected at
        /// that moment.
        /// </summary>
        public AwsManager.AwsApiCallInfo AwsApiCallInfo => new AwsManager.AwsApiCallInfo
        {
            Endpoint = CurrentRegion,
            AccessKeyId = Connection.Aws.AccessKeyId,
            SecretAccessKey = Connection.Aws.SecretAccessKey
        };

        /// <summary>
        /// Falls back to USEast1 while no region is selected, for example when ViewDidLoad found no
        /// list entry matching the connection's default region.
        /// </summary>
        public RegionEndpoint CurrentRegion => selectedRegion?.Endpoint ?? RegionEndpoint.USEast1;

        /// <summary>
        /// Every exported property in this class wraps its assignment in
        /// WillChangeValue/DidChangeValue with the same key string as its Export name, so Cocoa
        /// bindings in the nib see the change; a mismatched key would leave the bound control
        /// stale.
        /// </summary>
        [Export("enableLaunch")]
        public bool EnableLaunch
        {
            get => bEnableLaunch;

            set
            {
                WillChangeValue("enableLaunch");
                bEnableLaunch = value;
                DidChangeValue("enableLaunch");
            }
        }

        [Export("enableStart")]
        public bool EnableStart
        {
            get => bEnableStart;

            set
            {
                WillChangeValue("enableStart");
                bEnableStart = value;
                DidChangeValue("enableStart");
            }
        }

        public EmbeddedAwsView View => (EmbeddedAwsView)base.View;

        [Export("autoRefresh")]
        bool AutoRefresh
        {
            // Has no backing field; it reads and writes the persisted option, so the value carries
            // over to other uses of the options object.
            get => OptionManager.Options.AutoRefreshAwsVirtualMachines;

            set
            {
                WillChangeValue("autoRefresh");
                OptionManager.Options.AutoRefreshAwsVirtualMachines = value;
                // Keeps the timer in step with the option; setting this to false stops further
                // timed refreshes.
                autoRefreshTimer.Enabled = value;
                DidChangeValue("autoRefresh");
            }
        }

        #region Buttons

        [Export("enableAwsNewConnection")]
        bool EnableNewConnection
        {
            get => bEnableNewConnection;

            set
            {
                WillChangeValue("enableAwsNewConnection");
                bEnableNewConnection = value;
                DidChangeValue("enableAwsNewConnection");
            }
        }

        [Export("enableAwsQuickConnect")]
        bool EnableQuickConnect
        {
            get => bEnableQuickConnect;

            set
            {
                WillChangeValue("enableAwsQuickConnect");
                bEnableQuickConnect = value;
                DidChangeValue("enableAwsQuickConnect");
            }
        }

        [Export("enableCreateKeyPair")]
        bool EnableCreateKeyPair
        {
            get => bEnableCreateKeyPair;

            set
            {
                WillChangeValue("enableCreateKeyPair");
                bEnableCreateKeyPair = value;
                DidChangeValue("enableCreateKeyPair");
            }
        }

        [Export("enableCreateSecurityGroup")]
        bool EnableCreateSecurityGroup
        {
            get => bEnableCreateSecurityGroup;

            set
            {
                WillChangeValue("enableCreateSecurityGroup");
                bEnableCreateSecurityGroup = value;
                DidChangeValue("enableCreateSecurityGroup");
            }
        }

        [Export("enableReboot")]
        bool EnableReboot
        {
            get => bEnableReboot;

            set
            {
                WillChangeValue("enableReboot");
                bEnableReboot = value;
                DidChangeValue("enableReboot");
            }
        }

        [Export("enableStop")]
        bool EnableStop
        {
            get => bEnableStop;

            set
            {
                WillChangeValue("enableStop");
                bEnableStop = value;
                DidChangeValue("enableStop");
            }
        }

        [Export("enableTerminate")]
        bool EnableTerminate
        {
            get => bEnableTerminate;

            set
            {
                WillChangeValue("enableTerminate");
                bEnableTerminate = value;
                DidChangeValue("enableTerminate");
            }
        }
        #endregion

        [Export("filter")]
        string Filter
        {
            get => filter;

            // Assigning the text re-runs the filter at once, so every edit of the bound field
            // updates the instance list without pressing the filter button.
            set
            {
                WillChangeValue("filter");
                filter = value;
                FilterOutputWithString();
                DidChangeValue("filter");
            }
        }

        [Export("nodes")]
        AwsTreeItem[] Nodes
        {
            // Bound to the tree controller's content; replacing the array rebuilds the outline.
            get => awsTreeObjects;

            set
            {
                WillChangeValue("nodes");
                awsTreeObjects = value;
                DidChangeValue("nodes");
            }
        }

        [Export("regions")]
        MyRegionEndpoint[] Regions
        {
            // Filled once in ViewDidLoad with one wrapper per region the SDK lists, for the bound
            // region picker.
            get => myRegionEndpoints;

            set
            {
                WillChangeValue("regions");
                myRegionEndpoints = value;
                DidChangeValue("regions");
            }
        }

        [Export("selectedRegion")]
        MyRegionEndpoint SelectedRegion
        {
            get => selectedRegion;

            set
            {
                WillChangeValue("selectedRegion");
                selectedRegion = value;
                DidChangeValue("selectedRegion");
            }
        }

        /// <summary>
        /// Sets the control enabled-state in the viewcontroller and all children.
        /// </summary>
        /// <param name="awsActionState"></param>
        public void SetControlStatesDeep(AwsActionState awsActionState)
        {
            // Stays false when nothing is selected or a group node without a controller is
            // selected, which disables every instance action below.
            bool bIsInstanceController = false;

            // Get the current view.
            NSViewController currentController = GetSelectedViewController();

            // Check if the current view is the Instance-view.
            if (currentController != null)
            {
                bIsInstanceController = currentController == awsInstancesViewController;
            }

            // Set the current control-state in every nested view.
            if (awsActionState == null)
            {
                // A null state clears all nine flags, so every toolbar button is disabled.
                EnableLaunch = false;
                EnableStart = false;
                EnableStop = false;
                EnableReboot = false;
                EnableTerminate = false;
                EnableNewConnection = false;
                EnableQuickConnect = false;
                EnableCreateKeyPair = false;
                EnableCreateSecurityGroup = false;

                return;
            }

            // Only the instance flags can become true, and only while the instances view is shown;
            // for example InstanceCanStart = true with the AMI view selected still gives
            // EnableStart = false. Launch, key pair and security group stay off in every case.
            EnableLaunch = false;
            EnableStart = awsActionState.InstanceCanStart & bIsInstanceController;
            EnableStop = awsActionState.InstanceCanStop & bIsInstanceController;
            EnableReboot = awsActionState.InstanceCanReboot & bIsInstanceController;
            EnableTerminate = awsActionState.InstanceCanTerminate & bIsInstanceController;
            // Both connect buttons share the same condition.
            EnableNewConnection = awsActionState.InstanceCanBeUsedToConnect & bIsInstanceController;
            EnableQuickConnect = awsActionState.InstanceCanBeUsedToConnect & bIsInstanceController;
            EnableCreateKeyPair = false;
            EnableCreateSecurityGroup = false;
        }

        /// <summary>
        /// Used when the object is created from a native handle.
        /// </summary>
        public EmbeddedAwsViewController(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Passes the connection data and the nib name to the base class.
        /// </summary>
        public EmbeddedAwsViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, "AwsNib")
        {
        }

        /// <summary>
        /// Order matters here: the child controllers must exist before PopulateTree stores them in
        /// tree items, or every item would hold null and GetSelectedViewController would never find
        /// a controller.
        /// </summary>
        public override void ViewDidLoad()
        {
            // Create all viewcontrollers
            InitializeViewControllers();

            // Populate the tree
            PopulateTree();

            // Get the regions
            Regions = RegionEndpoint.EnumerableAllRegions.Select(item => new MyRegionEndpoint(item)).ToArray();
            // Converts the connection's stored region into an SDK endpoint; a Default value is
            // resolved through the app-wide option inside the helper.
            var defaultRegion = GetRegionFromAmazonRegionEndpoint(Connection.Aws.DefaultRegionEndpoint);
            // If no listed region matches, SelectedRegion is null and CurrentRegion falls back to
            // USEast1.
            SelectedRegion = Regions.FirstOrDefault(item => item.Endpoint == defaultRegion);

            // Set whether refresh is enable.
            AutoRefresh = OptionManager.Options.AutoRefreshAwsVirtualMachines;

            // Set the event handler for the timer tick event.
            autoRefreshTimer.Elapsed += (sender, e) =>
            {
                // System.Timers.Timer raises Elapsed on a pool thread, so the refresh is moved to
                // the main thread because it changes AppKit views.
                InvokeOnMainThread(() => RefreshCurrentTab());
            };
        }

        #region Shortcuts

        [Action("butAwsNewConnectionClick:")]
        void butAwsNewConnectionClick(NSObject sender)
        {
            // Acts on the instance currently chosen in the instances view; EnableNewConnection
            // keeps this button off elsewhere.
            AwsManager.CreateConnection(awsInstancesViewController.CurrentInstance);
        }

        [Action("butAwsQuickConnectClick:")]
        void butAwsQuickConnectClick(NSObject sender)
        {
            AwsManager.QuickConnect(awsInstancesViewController.CurrentInstance);
        }

        [Action("butCreateKeyPairClick:")]
        void butCreateKeyPairClick(NSObject sender)
        {

        }

        [Action("butCreateSecurityGroupClick:")]
        void butCreateSecurityGroupClick(NSObject sender)
        {

        }

        [Action("butFilterClick:")]
        void butFilterClick(NSObject sender)
        {
            // Force a refresh of the current tab with the new filter.
            FilterOutputWithString();
        }

        [Action("butLaunchClick:")]
        void butLaunchClick(NSObject sender)
        {

        }

        /// <summary>
        /// Start, stop, reboot and terminate are all handed to the instances controller, which
        /// works on its current instance.
        /// </summary>
        [Action("butReboot:")]
        void butReboot(NSObject sender)
        {
            awsInstancesViewController.RebootCurrentInstance();
        }

        [Action("butRefreshClick:")]
        void butRefreshClick(NSObject sender)
        {
            // Fetches the selected tab again, then reapplies the current filter text so the list
            // still matches the search box.
            RefreshCurrentTab();
            FilterOutputWithString();
        }

        [Action("butStartClick:")]
        void butStartClick(NSObject sender)
        {
            awsInstancesViewController.StartCurrentInstance();
        }

        [Action("butStopClick:")]
        void butStopClick(NSObject sender)
        {
            awsInstancesViewController.StopCurrentInstance();
        }

        [Action("butTerminateClick:")]
        void butTerminateClick(NSObject sender)
        {
            awsInstancesViewController.TerminateCurrentInstance();
        }
        #endregion

        public override void Terminate()
        {
            // The timer is stopped before disposal so no further tick queues a refresh on a
            // controller being torn down.
            autoRefreshTimer.Stop();
            autoRefreshTimer.Dispose();
            // Disposing the observer ends selection callbacks into this controller.
            tcNodesObserver.Dispose();
            base.Terminate();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal goes through Terminate, so the timer and observer are released even when
            // Terminate was not called first.
            Terminate();
            base.Dispose(disposing);
        }

        #region UI
        /// <summary>
        /// Null until the user types; FilterOutputWithString turns null into an empty string and
        /// stores it.
        /// </summary>
        private string filter = null;

        private AwsTreeItem[] awsTreeObjects;

        private MyRegionEndpoint[] myRegionEndpoints;
        private MyRegionEndpoint selectedRegion;

        private AwsImagesViewController awsImagesViewController;
        private AwsInstancesViewController awsInstancesViewController;
        private AwsKeyPairsViewController awsKeyPairsViewController;
        private AwsSecurityGroupsViewController awsSecurityGroupsViewController;
        /// <summary>
        /// Watches tcNodes for selection changes; this class owns it and releases it in Terminate.
        /// </summary>
        private readonly ObservingHandler tcNodesObserver = new ObservingHandler();
        /// <summary>
        /// The interval is in milliseconds, so a tick comes every 30 seconds while enabled; only
        /// the AutoRefresh setter enables it.
        /// </summary>
        private readonly Timer autoRefreshTimer = new Timer { Interval = 30000 };
        /// <summary>
        /// The last unfiltered result from the instances fetch, kept so filtering does not need
        /// another API call; null until the instances view has been refreshed once.
        /// </summary>
        private List<AwsInstance> instances;
        #endregion

        #region UI-Links

        [Outlet]
        NSOutlineView ovNodes { get; set; }

        [Outlet]
        NSTreeController tcNodes { get; set; }

        [Outlet]
        NSView viewContainer { get; set; }

        /// <summary>
        /// Each outlet is checked before disposal and then set to null, so the method can run when
        /// some outlets were never connected.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (ovNodes != null)
            {
                ovNodes.Dispose();
                ovNodes = null;
            }

            if (tcNodes != null)
            {
                tcNodes.Dispose();
                tcNodes = null;
            }

            if (viewContainer != null)
            {
                viewContainer.Dispose();
                viewContainer = null;
            }
        }
        #endregion

        #region UI-Values

        /// <summary>
        /// All flags start false, so every toolbar button is disabled until SetControlStatesDeep
        /// sets them.
        /// </summary>
        bool bEnableLaunch = false, bEnableStart = false, bEnableNewConnection = false, bEnableQuickConnect = false, bEnableCreateKeyPair = false,
            bEnableCreateSecurityGroup = false, bEnableReboot = false, bEnableStop = false, bEnableTerminate = false;
        #endregion

        /// <summary>
        /// A node for the NSTreeController; the registered name exposes it to the Objective-C
        /// runtime for bindings.
        /// </summary>
        [Register("awsTreeItem")]
        public class AwsTreeItem : NSObject
        {
            private AwsTreeItem[] children;
            private string title;
            private NSViewController controller;

            [Export("children")]
            public AwsTreeItem[] Children
            {
                get => children;

                set
                {
                    // count and isLeaf are derived from children, so observers of those keys are
                    // notified too; the Did calls close in the reverse order of the Will calls.
                    WillChangeValue("count");
                    WillChangeValue("isLeaf");
                    WillChangeValue("children");
                    children = value;
                    DidChangeValue("children");
                    DidChangeValue("isLeaf");
                    DidChangeValue("count");
                }
            }

            /// <summary>
            /// Not exported, because only C# reads it, in GetSelectedViewController; group nodes
            /// leave it null, so selecting them shows nothing.
            /// </summary>
            public NSViewController Controller
            {
                get => controller;

                set => controller = value;
            }

            /// <summary>
            /// A node with no children array counts as 0.
            /// </summary>
            [Export("count")]
            public int Count => children == null ? 0 : Children.Length;

            /// <summary>
            /// Null and empty children both make a leaf, so the outline shows no disclosure
            /// triangle for either.
            /// </summary>
            [Export("isLeaf")]
            public bool IsLeaf => children == null || children.Length == 0;

            [Export("title")]
            public string Title
            {
                get => title;

                set
                {
                    WillChangeValue("title");
                    title = value;
                    DidChangeValue("title");
                }
            }

            public AwsTreeItem()
            {

            }

            public AwsTreeItem(string title)
            {
                Title = title;
            }
        }

        /// <summary>
        /// Filled elsewhere and passed to SetControlStatesDeep, which pairs its instance flags with
        /// the check that the instances view is shown.
        /// </summary>
        public class AwsActionState
        {
            public bool InstanceCanBeUsedToConnect { get; set; }
            public bool InstanceCanLaunch { get; set; }
            public bool InstanceCanReboot { get; set; }
            public bool InstanceCanStart { get; set; }
            public bool InstanceCanStop { get; set; }
            public bool InstanceCanTerminate { get; set; }

            public bool SecurityGroupCanCreate { get; set; }
            public bool SecurityKeyPairCanCreate { get; set; }
        }

        /// <summary>
        /// Carries all methods and properties which are need to be exterior accesible.
        /// </summary>
        class MyRegionEndpoint : NSObject
        {
            /// <summary>
            /// Exported so the region picker can bind to the SDK's display name.
            /// </summary>
            [Export("title")] public string Title => Endpoint.DisplayName;
            public MyRegionEndpoint(RegionEndpoint newItem)
            {
                Endpoint = newItem;
            }
            /// <summary>
            /// Set only in the constructor, so a wrapper always keeps the endpoint it was created
            /// with.
            /// </summary>
            public RegionEndpoint Endpoint
            {
                get; private set;
            }
        }

        /// <summary>
        /// Takes a NSView and checks if it belongs to the current tab and inserts it.
        /// </summary>
        /// <param name="nsAwsView"></param>
        void InsertViewInContainer(NSView nsAwsView)
        {
            // Removed all subviews in the replacement control.
            foreach (NSView subView in viewContainer.Subviews)
            {
                // The container is shared by all tabs, so clearing it first leaves at most one
                // child view showing.
                subView.RemoveFromSuperview();
            }

            // A null view leaves the container empty.
            if (nsAwsView == null)
            {
                return;
            }

            // Switched off so the four constraints below alone place the view, without conflicting
            // constraints built from its autoresizing mask.
            nsAwsView.TranslatesAutoresizingMaskIntoConstraints = false;

            viewContainer.AddSubview(nsAwsView);

            // Leading, trailing, bottom and top are each pinned with multiplier 1 and constant 0,
            // so the child fills the container and resizes with it.
            viewContainer.AddConstraint(NSLayoutConstraint.Create(nsAwsView, NSLayoutAttribute.Leading,
                NSLayoutRelation.Equal, viewContainer, NSLayoutAttribute.Leading, 1, 0));

            viewContainer.AddConstraint(NSLayoutConstraint.Create(nsAwsView, NSLayoutAttribute.Trailing,
                NSLayoutRelation.Equal, viewContainer, NSLayoutAttribute.Trailing, 1, 0));

            viewContainer.AddConstraint(NSLayoutConstraint.Create(nsAwsView, NSLayoutAttribute.Bottom,
                NSLayoutRelation.Equal, viewContainer, NSLayoutAttribute.Bottom, 1, 0));

            viewContainer.AddConstraint(NSLayoutConstraint.Create(nsAwsView, NSLayoutAttribute.Top,
                NSLayoutRelation.Equal, viewContainer, NSLayoutAttribute.Top, 1, 0));
        }

        /// <summary>
        /// Filters the output by looking for the input as an substring in instance name, id, status, etc.
        /// </summary>
        void FilterOutputWithString()
        {
            // Nothing is fetched yet, so typing before the first instance load does nothing.
            if (instances == null)
            {
                return;
            }

            if (filter == null)
            {
                filter = string.Empty;
            }

            // Both sides are lowercased, which makes the match case-insensitive: the filter "Run"
            // becomes "run" and matches a StateName of "running".
            string lowercasedFilter = filter.ToLower();

            List<AwsInstance> newDataInOutline = new List<AwsInstance>();

            // If no filter, insert all. If filer is there, filter...
            if (string.IsNullOrWhiteSpace(lowercasedFilter))
            {
                // A blank or whitespace-only filter shows the full cached list, using the same
                // list object.
                newDataInOutline = instances;
            }
            else
            {
                foreach (var instance in instances)
                {
                    // Each field is skipped when it is null or whitespace, so ToLower is never
                    // called on null; a match in any one field keeps the instance.
                    if (
                        (!string.IsNullOrWhiteSpace(instance.Name) && instance.Name.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.InstanceId) && instance.InstanceId.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.Platform) && instance.Platform.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.InstanceType) && instance.InstanceType.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.StateName) && instance.StateName.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.GroupId) && instance.GroupId.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.KeyName) && instance.KeyName.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.NameOrDnsName) && instance.NameOrDnsName.ToLower().Contains(lowercasedFilter))

                        || (!string.IsNullOrWhiteSpace(instance.PrivateDnsName) && instance.PrivateDnsName.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.IpAddress) && instance.IpAddress.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.PrivateIpAddress) && instance.PrivateIpAddress.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.Tags) && instance.Tags.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.PublicDnsName) && instance.PublicDnsName.ToLower().Contains(lowercasedFilter))
                        || (!string.IsNullOrWhiteSpace(instance.KeyName) && instance.KeyName.ToLower().Contains(lowercasedFilter))

                        )
                    {
                        newDataInOutline.Add(instance);
                    }
                }
            }
            // The result always goes to the instances controller, whichever tab is currently
            // shown.
            awsInstancesViewController.LoadDataInControls(newDataInOutline);
        }

        void PopulateTree()
        {
            // Initiate all tree elements.
            AwsTreeItem instancesTree = new AwsTreeItem("Instances");
            // Group nodes get no Controller; only the leaf items below them are linked to a child
            // view controller.
            AwsTreeItem templatesTree = new AwsTreeItem("Templates");
            AwsTreeItem instances1 = new AwsTreeItem("Instances");
            instances1.Controller = awsInstancesViewController;
            instancesTree.Children = new AwsTreeItem[] { instances1 };

            AwsTreeItem images = new AwsTreeItem("AMI");
            images.Controller = awsImagesViewController;
            templatesTree.Children = new AwsTreeItem[] { images };

            AwsTreeItem manageTree = new AwsTreeItem("Manage");
            AwsTreeItem securityGroups = new AwsTreeItem("Security Groups");
            securityGroups.Controller = awsSecurityGroupsViewController;
            AwsTreeItem keyPair = new AwsTreeItem("Key Pairs");
            keyPair.Controller = awsKeyPairsViewController;
            manageTree.Children = new AwsTreeItem[] { securityGroups, keyPair };

            // Setting Nodes through the property raises the change notification that fills the
            // bound tree controller.
            Nodes = new AwsTreeItem[] { instancesTree, templatesTree, manageTree };

            // This observer fires when user selects another node in the tree, it changes the view.
            tcNodesObserver.StartObserving(tcNodes, "selectedObjects", NSKeyValueObservingOptions.New, TcNodesObserver);

            // Expand all tree nodes
            ovNodes.ExpandAll();

            // Select the first after root node to enable the connect buttons
            // If "select root", there is not selected node!
            ovNodes.SelectRow(1, false);
        }

        void RefreshCurrentTab()
        {
            // Get the current view.
            NSViewController currentController = GetSelectedViewController();

            // A group node or an empty selection leaves the container and data as they are.
            if (currentController == null)
            {
                return;
            }

            // Empty the current container before repopulating.
            InsertViewInContainer(currentController.View);

            // Shared by all branches; the first two pass it as out and the last two as ref, so it
            // must start as null.
            AwsManager.AwsErrorInfo err = null;

            // Check if the current view is the Instances-view.
            if (currentController == awsInstancesViewController)
            {
                // Stored in the field so later filtering can work from this result.
                instances = AwsManager.GetRunningInstancesWrapped(AwsApiCallInfo, out err);

                // Populate the instances view with the output.
                awsInstancesViewController.LoadDataInControls(instances);
                // The full list is loaded first, then the filter replaces it with the matching
                // subset, so an active filter survives a refresh.
                FilterOutputWithString();

                // Only a non-empty ErrorCode shows a message; an error object whose code is empty
                // is ignored.
                if (err != null && !string.IsNullOrEmpty(err.ErrorCode))
                {
                    UIHelper.ShowMessage(MsgResources.TheServerReturnedAnError, err.Message);
                }
            }
            else if (currentController == awsImagesViewController)
            {
                // Populate the templates view with the output.
                awsImagesViewController.LoadDataInControls(AwsManager.GetAmi(AwsApiCallInfo, new List<string> { "amazon" }, out err));

                if (err != null && !string.IsNullOrEmpty(err.ErrorCode))
                {
                    UIHelper.ShowMessage(MsgResources.TheServerReturnedAnError, err.Message);
                }
            }

            // The four child controllers are separate objects, so at most one of these comparisons
            // matches per refresh.
            if (currentController == awsSecurityGroupsViewController)
            {
                // Populate the management view with the output.
                awsSecurityGroupsViewController.LoadDataInControls(AwsManager.GetSecurityGroups(AwsApiCallInfo, new List<string> { "amazon" }, ref err));

                if (err != null && !string.IsNullOrEmpty(err.ErrorCode))
                {
                    UIHelper.ShowMessage(MsgResources.TheServerReturnedAnError, err.Message);
                }
            }

            if (currentController == awsKeyPairsViewController)
            {
                // Populate the management view with the output.
                awsKeyPairsViewController.LoadDataInControls(AwsManager.GetKeyPairs(AwsApiCallInfo, ref err));

                if (err != null && !string.IsNullOrEmpty(err.ErrorCode))
                {
                    UIHelper.ShowMessage(MsgResources.TheServerReturnedAnError, err.Message);
                }
            }
        }

        /// <summary>
        /// Mapper for AmazonRegionEndpoint -> RegionEndpoint
        /// </summary>
        /// <param name="awsRegionEndpoint"></param>
        /// <returns></returns>
        RegionEndpoint GetRegionFromAmazonRegionEndpoint(AmazonRegionEndpoint awsRegionEndpoint)
        {
            // Default stands for the app-wide console region; if that option is Default as well,
            // the switch falls to USEast1.
            if (awsRegionEndpoint == AmazonRegionEndpoint.Default)
            {
                awsRegionEndpoint = OptionManager.Options.DefaultAWSConsoleRegion;
            }

            // Each case maps to the SDK endpoint of the same name; any value not listed returns
            // USEast1.
            switch (awsRegionEndpoint)
            {
                case AmazonRegionEndpoint.APNortheast3:
                    return RegionEndpoint.APNortheast3;

                case AmazonRegionEndpoint.APNortheast1:
                    return RegionEndpoint.APNortheast1;

                case AmazonRegionEndpoint.APNortheast2:
                    return RegionEndpoint.APNortheast2;

                case AmazonRegionEndpoint.APSouth1:
                    return RegionEndpoint.APSouth1;

                case AmazonRegionEndpoint.APSoutheast1:
                    return RegionEndpoint.APSoutheast1;

                case AmazonRegionEndpoint.APSoutheast2:
                    return RegionEndpoint.APSoutheast2;

                case AmazonRegionEndpoint.CACentral1:
                    return RegionEndpoint.CACentral1;

                case AmazonRegionEndpoint.CNNorth1:
                    return RegionEndpoint.CNNorth1;

                case AmazonRegionEndpoint.CNNorthWest1:
                    return RegionEndpoint.CNNorthWest1;

                case AmazonRegionEndpoint.EUCentral1:
                    return RegionEndpoint.EUCentral1;

                case AmazonRegionEndpoint.EUWest1:
                    return RegionEndpoint.EUWest1;

                case AmazonRegionEndpoint.EUWest2:
                    return RegionEndpoint.EUWest2;

                case AmazonRegionEndpoint.EUWest3:
                    return RegionEndpoint.EUWest3;

                case AmazonRegionEndpoint.EUNorth1:
                    return RegionEndpoint.EUNorth1;

                case AmazonRegionEndpoint.SAEast1:
                    return RegionEndpoint.SAEast1;

                case AmazonRegionEndpoint.USEast1:
                    return RegionEndpoint.USEast1;

                case AmazonRegionEndpoint.USEast2:
                    return RegionEndpoint.USEast2;

                case AmazonRegionEndpoint.USWest1:
                    return RegionEndpoint.USWest1;

                case AmazonRegionEndpoint.USWest2:
                    return RegionEndpoint.USWest2;

                case AmazonRegionEndpoint.USGovCloudWest1:
                    return RegionEndpoint.USGovCloudWest1;

                default:
                    return RegionEndpoint.USEast1;
            }
        }

        /// <summary>
        /// Gets the Viewcontroller associated with the current selected tree item.
        /// </summary>
        /// <returns></returns>
        NSViewController GetSelectedViewController()
        {
            // Every missing step returns null, so callers treat no selection, an unknown object
            // and a group node the same way.
            if (tcNodes.SelectedNodes == null)
            {
                return null;
            }

            if (tcNodes.SelectedNodes.Length == 0)
            {
                return null;
            }

            // Only the first selected node counts; the as cast gives null for any other
            // represented object type.
            AwsTreeItem selectedItem = tcNodes.SelectedNodes[0].RepresentedObject as AwsTreeItem;

            if (selectedItem == null)
            {
                return null;
            }

            if (selectedItem.Controller == null)
            {
                return null;
            }

            return selectedItem.Controller;
        }

        void InitializeViewControllers()
        {
            // Each child receives this controller as its constructor argument; this must run
            // before PopulateTree.
            awsImagesViewController = new AwsImagesViewController(this);
            awsInstancesViewController = new AwsInstancesViewController(this);
            awsKeyPairsViewController = new AwsKeyPairsViewController(this);
            awsSecurityGroupsViewController = new AwsSecurityGroupsViewController(this);
        }

        /// <summary>
        /// Matches the observer callback signature; the change details are ignored and the newly
        /// selected tab is reloaded.
        /// </summary>
        void TcNodesObserver(string keypath, NSObject ofobject, NSDictionary change)
        {
            RefreshCurrentTab();
        }
    }
}
