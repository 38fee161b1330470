namespace Daldevel.RemoteDesktopManager
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Linq;
    using AppKit;
    using Client;
    using Client.Controls;
    using Client.Scaffolds;
    using Core;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.RemoteDesktopManager.Services;
    using Daldevel.Utils;
    using Foundation;

    [Register("BatchEditGeneralViewController")]
    public partial class BatchEditGeneralViewController : BaseViewController
    {
        readonly List<BaseBatchEditGeneralViewController> _batchViewController = new List<BaseBatchEditGeneralViewController>();
        readonly List<TabPage> _tabPages = new List<TabPage>();
        readonly SimpleTreeModel _sectionsModel = new SimpleTreeModel();
        readonly BatchEditGeneralUserInterfaceViewController _userInterfaceViewController = new BatchEditGeneralUserInterfaceViewController();
        readonly ObservingHandler _observingHandler = new ObservingHandler();
        readonly BatchEditGeneralLogViewController _logViewController = new BatchEditGeneralLogViewController();
        readonly BatchEditGeneralEventsViewController _eventViewController = new BatchEditGeneralEventsViewController();
        readonly BatchEditGeneralMoreViewController _moreViewController = new BatchEditGeneralMoreViewController();
        readonly BatchEditGeneralGeneralViewController _generalViewController = new BatchEditGeneralGeneralViewController();
        readonly BatchEditGeneralAdvancedViewController _advancedViewController = new BatchEditGeneralAdvancedViewController();
        readonly BatchEditGeneralSecurityViewController _securityViewController = new BatchEditGeneralSecurityViewController();
        readonly BatchEditGeneralVPNViewController _vpnViewController = new BatchEditGeneralVPNViewController();
        ConnectionModel _connectionOverride;
        Connection[] _connections;

        public BatchEditGeneralViewController (nint handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public BatchEditGeneralViewController (NSCoder coder) : base (coder)
        {
        }

        public BatchEditGeneralViewController(Connection[] connections) :
            base("BatchEditGeneralViewController", NSBundle.MainBundle)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return;
            }

            this.Connections = connections;
        }

        #region Properties

        [Outlet]
        AppKit.NSOutlineView ovSections { get; set; }

        [Outlet]
        AppKit.NSTreeController tcSections { get; set; }

        [Outlet]
        AppKit.NSTabView tvTabView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (this.tcSections != null)
            {
                this.tcSections.Dispose();
                this.tcSections = null;
            }

            if (this.ovSections != null)
            {
                this.ovSections.Dispose();
                this.ovSections = null;
            }

            if (this.tvTabView != null)
            {
                this.tvTabView.Dispose();
                this.tvTabView = null;
            }
        }

        [Export("sectionsModel")]
        public SimpleTreeModel SectionsModel
        {
            get { return this._sectionsModel; }
        }

        public BatchEditGeneralView View
        {
            get { return (BatchEditGeneralView) base.View; }
        }

        [Export("connectionOverride")]
        ConnectionModel ConnectionOverride
        {
            get
            {
                return this._connectionOverride;
            }
            set
            {
                this.WillChangeValue("connectionOverride");
                this._connectionOverride = value;
                this.DidChangeValue("connectionOverride");
            }
        }

        Connection[] Connections
        {
            get
            {
                return this._connections;
            }
            set
            {
                this._connections = value;
            }
        }
        #endregion

        #region Methods

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (this.Connections == null || this.Connections.Length == 0 || this.Connections[0] == null)
            {
                this.DialogHost.Close(System.Windows.Forms.DialogResult.Cancel);
                return;
            }

            NSObjectExtensions.Bind(View, "connectionOverride", this, "connectionOverride", null);
            this.ConnectionOverride = new ConnectionModel(this.Connections[0].Clone(false, false));
            this.ovSections.Delegate = new AlternatingSelectionImageOutlineViewDelegate();
            
            NSObjectExtensions.Bind(this._generalViewController, "connectionOverride", this, "connectionOverride", null);
            TreeNode generalNode = this.CreateSection(null, UIResources.gbGeneral, Sections.General, this._generalViewController, Resources.GeneralTemplate);
            
            NSObjectExtensions.Bind(this._moreViewController, "connectionOverride", this, "connectionOverride", null);
            TreeNode moreNode = this.CreateSection(null, UIResources.gbMore, Sections.More, this._moreViewController, Resources.MoreTemplate);
            
            NSObjectExtensions.Bind(this._securityViewController, "connectionOverride", this, "connectionOverride", null);
            TreeNode securityNode = this.CreateSection(null, UIResources.gbSecurity, Sections.Security, this._securityViewController, Resources.SecurityTemplate);

            NSObjectExtensions.Bind(this._vpnViewController, "connectionOverride", this, "connectionOverride", null);
            TreeNode vpnNode = this.CreateSection(null, UIResources.gbVPNTunnelGateway, Sections.Vpn, this._vpnViewController, Resources.NavVPNTemplate);
            
            NSObjectExtensions.Bind(this._userInterfaceViewController, "connectionOverride", this, "connectionOverride", null);
            this.CreateSection(null, UIResources.gbUserInterface, Sections.UserInterface, this._userInterfaceViewController, Resources.UserInterfaceTemplate);
            
            NSObjectExtensions.Bind(this._eventViewController, "connectionOverride", this, "connectionOverride", null);
            TreeNode eventLogNode = this.CreateSection(null, UIResources.gbEvents, Sections.Events, this._eventViewController, Resources.EventTemplate);
            
            NSObjectExtensions.Bind(this._logViewController, "connectionOverride", this, "connectionOverride", null);
            TreeNode logsNode = this.CreateSection(null, UIResources.gbLogs, Sections.Logs, this._logViewController, Resources.LocalLogTemplate);
            
            NSObjectExtensions.Bind(this._advancedViewController, "connectionOverride", this, "connectionOverride", null);
            TreeNode detailsNode = this.CreateSection(null, UIResources.gbAdvanced, Sections.Advanced, this._advancedViewController, Resources.DetailsTemplate);
            
            this._observingHandler.StartObserving(this.tcSections, "selectionIndexPaths", NSKeyValueObservingOptions.New, this.OutlineViewSelectionChanged);

            this.PrepareViewControllersSize();
        }

        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            foreach (var viewController in this._batchViewController)
            {
                if (!viewController.OnBeforeOKClick())
                {
                    return false;
                }
            }

            if (!this.OnBeforeOKClickGeneral())
            {
                return false;
            }

            var connectionOverride = this.ConnectionOverride;

            foreach (var connection in this.Connections)
            {
                if (_moreViewController.OverrideDescription)
                {
                    connection.Description = connectionOverride.ConnectionDescription;
                    connection.DescriptionRtf = connectionOverride.DescriptionRtf;
                    connection.DescriptionUrl = connectionOverride.DescriptionUrl;
                    connection.DescriptionMode = connectionOverride.Connection.DescriptionMode;
                }

                if (_moreViewController.OverrideKeywords)
                {
                    connection.MetaInformation.Keywords = connectionOverride.MetaInformation.Keywords;
                }

                if (_moreViewController.OverrideExpiration)
                {
                    if (_moreViewController.Expires)
                    {
                        connection.MetaInformation.Expiration = ConnectionOverride.MetaInformation.Expiration.ToDateTime();
                    }
                    else
                    {
                        connection.MetaInformation.Expiration = null;
                    }
                }

                if (_securityViewController.OverrideGeneral)
                {
                    if (SecurityRoleManager.CanViewPassword(connection))
                    {
                        connection.AllowPasswordVariable = ConnectionOverride.AllowPasswordVariable;
                    }

                    connection.AllowClipboard = ConnectionOverride.AllowClipboard;
                }

                if (_securityViewController.OverridePermission)
                {
                    connection.SecurityGroup = StringUtils.ToGuid(ConnectionOverride.SecurityGroup.Tag);
                }

                if (_securityViewController.OverrideTemplates)
                {
                    //PasswordComplexityUsage
                    connection.Security.PasswordComplexityUsageOverride = (PasswordComplexityUsage)ConnectionOverride.Security.PasswordComplexityUsageValue.Value;

                    //PasswordComplexityId
                    var passwordComplexity = ConnectionOverride.Security.GetPasswordComplexity();
                    if (passwordComplexity == null || passwordComplexity.IsEmpty() || ConnectionOverride.Security.PasswordComplexityId == String.Empty)
                    {
                        connection.Security.PasswordComplexityId = String.Empty;
                    }
                    else
                    {
                        connection.Security.PasswordComplexityId = passwordComplexity.ID;
                    }

                    //PasswordComplexityCustom
                    if (passwordComplexity == null || !(PasswordComplexityManager.IsPasswordComplexityCustom(passwordComplexity.ID)))
                    {
                        connection.Security.PasswordComplexityCustomMinimumLength = 0;
                        connection.Security.PasswordComplexityCustomMinimumLowerCase = 0;
                        connection.Security.PasswordComplexityCustomMinimumUpperCase = 0;
                        connection.Security.PasswordComplexityCustomMinimumNumeric = 0;
                        connection.Security.PasswordComplexityCustomMinimumSymbol = 0;
                    }
                    else
                    {
                        connection.Security.PasswordComplexityCustomMinimumLength = passwordComplexity.MinimumLengthCount;
                        connection.Security.PasswordComplexityCustomMinimumLowerCase = passwordComplexity.MinimumLowerCaseCount;
                        connection.Security.PasswordComplexityCustomMinimumUpperCase = passwordComplexity.MinimumUpperCaseCount;
                        connection.Security.PasswordComplexityCustomMinimumNumeric = passwordComplexity.MinimumNumericCount;
                        connection.Security.PasswordComplexityCustomMinimumSymbol = passwordComplexity.MinimumSymbolCount;
                    }
                }

                if (_generalViewController.OverrideDisplay)
                {
                    connection.DisplayMode = ConnectionOverride.Connection.DisplayMode;
                    connection.DisplayMonitor = ConnectionOverride.Connection.DisplayMonitor;
                }

                if (_generalViewController.OverrideGroup)
                {
                    connection.Group = ConnectionOverride.Group;
                }

                if (_generalViewController.OverrideImage)
                {
                    connection.Image = ConnectionOverride.Connection.Image;
                    connection.ImageMD5 = ConnectionOverride.Connection.ImageMD5;
                    connection.ImageName = ConnectionOverride.Connection.ImageName;
                }

                if (_eventViewController.OverrideEvents)
                {
                    _eventViewController.SaveConnectionFromControls(connection);
                }

                if (_vpnViewController.OverrideVPN)
                {
                    _vpnViewController.SaveConnectionFromControls(connection);
                }

                if (_logViewController.OverrideLogs)
                {
                    connection.Events.OpenCommentIsRequired = ConnectionOverride.Connection.Events.OpenCommentIsRequired;
                    connection.Events.OpenCommentPrompt = ConnectionOverride.Connection.Events.OpenCommentPrompt;
                    connection.Events.WarnIfAlreadyOpened = ConnectionOverride.Connection.Events.WarnIfAlreadyOpened;
                    connection.Events.CloseCommentIsRequired = ConnectionOverride.Connection.Events.CloseCommentIsRequired;
                    connection.Events.CloseCommentPrompt = ConnectionOverride.Connection.Events.CloseCommentPrompt;
                }

                if (_advancedViewController.OverrideAllowOpenMultiple)
                {
                    connection.MetaInformation.AllowMultipleConnections = ConnectionOverride.Connection.MetaInformation.AllowMultipleConnections;
                }

                if (_advancedViewController.OverrideUsernameFormat)
                {
                    connection.UserNameFormat = ConnectionOverride.Connection.UserNameFormat;
                }

                if (_generalViewController.OverrideClipboard)
                {
                    connection.AllowClipboard = ConnectionOverride.AllowClipboard;
                }

                //UI
                if (_userInterfaceViewController.OverrideTabTitle)
                {
                    connection.TabTitle = ConnectionOverride.TabTitle;
                }

                if (this._userInterfaceViewController.OverrideSortPriority)
                {
                    connection.SortPriority = ConnectionOverride.SortPriority;
                }

                if (this._userInterfaceViewController.OverridePinEmbeddedMode)
                {
                    connection.PinEmbeddedMode = (ConnectionOverride.PinEmbeddedMode == false) ? DefaultBoolean.False : DefaultBoolean.True;
                    
                }
            }

            return true;
        }

        void OutlineViewSelectionChanged(string kind, NSObject sender, NSDictionary change)
        {
            //after a section move update the tabs
            OutlineViewSelectionChanged(ovSections, EventArgs.Empty);
        }

        void OutlineViewSelectionChanged(object sender, EventArgs e)
        {
            var selectedObjects = this.tcSections.SelectedObjects;

            if (ArrayUtils.IsNullOrEmpty(selectedObjects))
            {
                return;
            }
            
            var treeNode = selectedObjects[0] as TreeNode;
            if (treeNode == null)
            {
                return;
            }

            var contentObject = treeNode.GetContentObject<SectionContentObject>();
            var tabViewItem = this.tvTabView.Items.FirstOrDefault(c => ((SectionContentObject)c.Identifier).Section == contentObject.Section);

            if (tabViewItem != null)
            {
                this.tvTabView.Select(tabViewItem);
            }
        }

        void PrepareViewControllersSize()
        {
            nfloat width = 0.0f;
            nfloat height = 0.0f;
            
            foreach (var tabPage in this._tabPages)
            {
                var preferredSize = tabPage.ViewController.View.PreferredSize;
                if (preferredSize.Width > width)
                {
                    width = preferredSize.Width;
                }

                if (preferredSize.Height > height)
                {
                    height = preferredSize.Height;
                }
            }

            var lastRect = this.ovSections.RectForRow(ovSections.RowCount - 1);
            var lastRectMaxy = lastRect.Y + lastRect.Height;
            var newHeight = height;

            if (lastRectMaxy > height)
            {
                newHeight = lastRectMaxy;
            }

            View.PreferredSize = new CoreGraphics.CGSize(310 + width, newHeight + 115);
        }

        bool OnBeforeOKClickGeneral()
        {
            if (this._generalViewController.OverrideGroup)
            {
                if (Kernel.ConnectionService.DataSource.Filters.HasDepartments)
                {
                    if (string.IsNullOrEmpty(this.ConnectionOverride.Group))
                    {
                        Kernel.UIService.ShowErrorMessage(MsgResources.ShowAccessDeniedInRoot, false);
                        return false;
                    }
                }
            }
            return true;
        }

        private TreeNode CreateSection(TreeNode parent, string title, Sections section, BaseBatchEditGeneralViewController viewController, Core.Graphics.IImage image = null)
        {
            var node = new TreeNode(title);
            node.Image = image;
            node.SelectedImage = image;
            node.ContentObject = new SectionContentObject() { Section = section };

            var tabPage = new TabPage(title, viewController);
            this._tabPages.Add(tabPage);
            this._batchViewController.Add(viewController);

            var tabView = new NSTabViewItem();
            tabView.Label = tabPage.Label;
            tabView.Identifier = node.ContentObject;
            tabView.View = tabPage.ViewController.View;

            this.tvTabView.Add(tabView);

            if (parent != null)
            {
                parent.Children.Add(node);
            }
            else
            {
                this.SectionsModel.InsertObject(node);
            }

            return node;
        }
        #endregion

        #region Override

        protected override void Dispose (bool disposing)
        {
            this._observingHandler.Dispose();
            base.Dispose (disposing);
        }

        #endregion

        #region Nested types

        class SectionContentObject : NSObject
        {
            public Sections Section { get; set; }
        }

        #endregion
    }
}
