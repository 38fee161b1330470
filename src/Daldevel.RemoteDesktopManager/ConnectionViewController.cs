/*
 * Drives the general settings page of a connection editor on macOS: name, group, image, display
 * mode, jump host and where credentials come from. Exported properties raise key-value change
 * notifications so the XIB's bindings follow them. AwakeFromNib binds the image picker, sets the
 * credential flags and registers observers on ConnectionModel, and ObserveValue then keeps outlet
 * visibility and the display-mode list in step with the model. Button actions open sheets or
 * dialogs and write their results back into ConnectionModel or Connection. OnBeforeOKClick
 * validates, clears settings that the chosen credential mode does not use, and lets the base class
 * check before it finalises the name. Dispose removes the same five observers AwakeFromNib added,
 * then releases the outlets.
 */
#pragma warning disable XI0001
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager;
using Core;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Daldevel.RemoteDesktopManager
{
    // Each attribute registers this controller as the settings view for one connection type;
    // several types are given only by their raw numeric value.
    [ViewForConnectionType((ConnectionType)86)]
    [ViewForConnectionType((ConnectionType)85)]
    [ViewForConnectionType((ConnectionType)84)]
    [ViewForConnectionType((ConnectionType)91)]
    [ViewForConnectionType((ConnectionType)79)]
    [ViewForConnectionType((ConnectionType)95)]
    [ViewForConnectionType((ConnectionType)96)]
    [ViewForConnectionType(ConnectionType.Info)]
    [ViewForConnectionType(ConnectionType.WebBrowser)]
    [ViewForConnectionType(ConnectionType.FTP)]
    [ViewForConnectionType((ConnectionType)77)]
    [ViewForConnectionType((ConnectionType)88)]
    [ViewForConnectionType(ConnectionType.Host)]
    [ViewForConnectionType((ConnectionType)74)]
    [ViewForConnectionType((ConnectionType)93)]
    [ViewForConnectionType((ConnectionType)109)]
    [ViewForConnectionType((ConnectionType)113)]
    [ViewForConnectionType(ConnectionType.AddOn)]
    [ViewForConnectionType((ConnectionType)106)]
    [ViewForConnectionType(ConnectionType.Sync)]
    [ViewForConnectionType((ConnectionType)102)]
    [ViewForConnectionType((ConnectionType)98)]
    [ViewForConnectionType(ConnectionType.PowerShellScript)]
    [ViewForConnectionType(ConnectionType.SQLServer)]
    [ViewForConnectionType((ConnectionType)87)]
    [ViewForConnectionType(ConnectionType.Computer)]
    [ViewForConnectionType(ConnectionType.Putty)]
    [ViewForConnectionType(ConnectionType.VNC)]
    [ViewForConnectionType((ConnectionType)99)]
    [ViewForConnectionType(ConnectionType.PowerShellScript)]
    [ViewForConnectionType(ConnectionType.PowerShell)]
    [ViewForConnectionType(ConnectionType.AWSCLI)]
    [ViewForConnectionType(ConnectionType.ExecuteSQL)]
    [ViewForConnectionType(ConnectionType.SQLServer)]
    [ViewForConnectionType(ConnectionType.MSSQL)]
    [ViewForConnectionType(ConnectionType.RestApi)]
    [ViewForConnectionType(ConnectionType.MicrosoftRemoteDesktop)]
    [ViewForConnectionType(ConnectionType.InventoryReport)]
    [ViewForConnectionType(ConnectionType.MacSSH)]
    [ViewForConnectionType(ConnectionType.SFTP)]
    [ViewForConnectionType(ConnectionType.AzureBastion)]
    [ViewForConnectionType(ConnectionType.Citrix)]
    [ViewForConnectionType(ConnectionType.Command)]
    [ViewForConnectionType(ConnectionType.Dynamic)]
    [ViewForConnectionType(ConnectionType.Host)]
    [ViewForConnectionType(ConnectionType.RDMFile)]
    [ViewForConnectionType((ConnectionType)53)]
    [ViewForConnectionType(ConnectionType.File)]
    [ViewForConnectionType(ConnectionType.RDPConfigured2012)]
    [ViewForConnectionType(ConnectionType.DomainControllerSelector)]
    [ViewForConnectionType(ConnectionType.ActiveDirectory)]
    [ViewForConnectionType(ConnectionType.ProxyTunnel)]
    [ViewForConnectionType(ConnectionType.MetaConnection)]
    [ViewForConnectionType(ConnectionType.SonicWall)]
    [ViewForConnectionType(ConnectionType.MultiRDPSession)]
    [ViewForConnectionType(ConnectionType.TeamViewer)]
    [ViewForConnectionType(ConnectionType.ScreenConnect)]
    [ViewForConnectionType((ConnectionType)70)]
    [ViewForConnectionType(ConnectionType.SSHPortForward)]
    [ViewForConnectionType(ConnectionType.TelnetConfigured)]
    [ViewForConnectionType(ConnectionType.JumpDesktop)]
    [ViewForConnectionType((ConnectionType)89)]
    [ViewForConnectionType((ConnectionType)76)]
    [ViewForConnectionType((ConnectionType)71)]
    [ViewForConnectionType(ConnectionType.CommandLine)]
    [ViewForConnectionType(ConnectionType.Firebird)]
    [ViewForConnectionType((ConnectionType)81)]
    [ViewForConnectionType(ConnectionType.AppleRemoteDesktop)]
    [ViewForConnectionType(ConnectionType.Telnet)]
    [ViewForConnectionType(ConnectionType.SSHPortForward)]
    [ViewForConnectionType(ConnectionType.SSHTunnel)]
    [ViewForConnectionType(ConnectionType.NativeSSH)]
    [ViewForConnectionType(ConnectionType.Terminal)]
    [ViewForConnectionType(ConnectionType.VPN)]
    [ViewForConnectionType(ConnectionType.SSHShell)]
    [ViewForConnectionType(ConnectionType.VMware)]
    [ViewForConnectionType(ConnectionType.HyperV)]
    [ViewForConnectionType(ConnectionType.Wayk)]
    [ViewForConnectionType(ConnectionType.Web)]
    [ViewForConnectionType(ConnectionType.VMWareHorizonClient)]
    [ViewForConnectionType((ConnectionType)68)]
    [Register("ConnectionViewController")]
    [ViewForConnectionType(ConnectionType.RDPFilename)]
    [ViewForConnectionType(ConnectionType.RDPConfigured)]
    public partial class ConnectionViewController : BaseConnectionViewController
    {
        // Backing list of display-mode entries offered to the UI; UpdateDisplayModes replaces it
        // with the model's modes minus those the connection cannot use.
        NSArray availableDisplayModes = new NSArray();
        // The setter brackets the assignment with WillChangeValue and DidChangeValue so bound
        // controls refresh; the other settable exported properties below follow the same pattern.
        [Export("availableDisplayModes")]
        public NSArray AvailableDisplayModes
        {
            get { return availableDisplayModes; }
            set { WillChangeValue("availableDisplayModes"); availableDisplayModes = value; DidChangeValue("availableDisplayModes"); }
        }

        // The shown code only ever sets this to true, in AwakeFromNib and after every
        // credential-related change.
        bool canChangeCredentialsMode = false;
        [Export("canChangeCredentialsMode")]
        public bool CanChangeCredentialsMode
        {
            get { return canChangeCredentialsMode; }
            set { WillChangeValue("canChangeCredentialsMode"); canChangeCredentialsMode = value; DidChangeValue("canChangeCredentialsMode"); }
        }

        // Seeded in Initialize (dual-monitor support and a mode that is neither Auto nor
        // Fullscreen) and recomputed whenever DisplayMode changes (dual-monitor support and a mode
        // other than Auto).
        bool displayMonitorEnabled = false;
        [Export("displayMonitorEnabled")]
        public bool DisplayMonitorEnabled
        {
            get { return displayMonitorEnabled; }
            set { WillChangeValue("displayMonitorEnabled"); displayMonitorEnabled = value; DidChangeValue("displayMonitorEnabled"); }
        }

        // Computed on each read and sends no change notification: true only when the connection
        // data source is an advanced one and the editor is not read-only.
        [Export("isSecurityGroupAvailable")]
        public bool IsSecurityGroupAvailable
        {
            get { return Kernel.ConnectionService.DataSource.IsAdvancedDataSource && ConnectionEditMode != ConnectionEditMode.ReadOnly; }
        }

        // Caption for the name field, switching to the template caption in template mode; a
        // trailing colon is appended to either caption.
        [Export("lblNameText")]
        public string LblNameText
        {
            get
            {
                return (this.IsTemplateMode ?
                        UIResources.lblTemplateName :
                        UIResources.lblName) + ":";
            }
        }

        // Template mode draws the name label in a highlighted gray, otherwise in the standard
        // control text color.
        [Export("lblNameTextColor")]
        public NSColor LblNameTextColor
        {
            get
            {
                return (this.IsTemplateMode ?
                    ColorConstants.HightlightedGray :
                        NSColor.ControlText);
            }
        }

        // True only while the credential mode is PrivateVaultSearch; a null mode counts as false.
        // Recomputed in AwakeFromNib and on every credential change.
        bool privateVaultSearch = false;
        [Export("privateVaultSearch")]
        public bool PrivateVaultSearch
        {
            get { return privateVaultSearch; }
            set { WillChangeValue("privateVaultSearch"); privateVaultSearch = value; DidChangeValue("privateVaultSearch"); }
        }

        // True only while the credential mode is PrivilegedAccount; a null mode counts as false.
        bool privilegedAccount = false;
        [Export("privilegedAccount")]
        public bool PrivilegedAccount
        {
            get { return privilegedAccount; }
            set { WillChangeValue("privilegedAccount"); privilegedAccount = value; DidChangeValue("privilegedAccount"); }
        }

        // True when the mode is SingleSessionCredentials and also when no mode is set, so a null
        // mode behaves like single-session credentials for this flag.
        bool sessionSpecificCredentials = false;
        [Export("sessionSpecificCredentials")]
        public bool SessionSpecificCredentials
        {
            get { return sessionSpecificCredentials; }
            set { WillChangeValue("sessionSpecificCredentials"); sessionSpecificCredentials = value; DidChangeValue("sessionSpecificCredentials"); }
        }

        // Whether an embedded credential is already set. It is assigned directly, without change
        // notifications, so UpdateEmbeddedCredential pushes the resulting visibility to the
        // outlets by hand. It only matters while the mode value is 2.
        bool showEmbededCredential = false;
        [Export("showEmbeddedCredential")]
        public bool ShowEmbeddedCredential
        {
            get
            {
                if (ConnectionModel != null && ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == 2)
                    return showEmbededCredential;

                return false;
            }
        }

        // Complement of ShowEmbeddedCredential while the mode value is 2, so exactly one of the
        // change and set controls shows; for any other or missing mode both are false.
        [Export("showSetEmbeddedCredential")]
        public bool ShowSetEmbededCredential
        {
            get
            {
                if (ConnectionModel != null && ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == 2)
                    return !showEmbededCredential;

                return false;
            }
        }

        // Computed once in Initialize from the connection type and subtype; SaveSelectedType does
        // not refresh it.
        bool supportDualMonitor;

        // Filled by UpdateDisplayModes for the current submode, together with supportExternal; the
        // two decide which display modes are removed from AvailableDisplayModes.
        bool supportEmbedded = false;
        [Export("supportEmbedded")]
        public bool SupportEmbedded
        {
            get { return supportEmbedded; }
            set { WillChangeValue("supportEmbedded"); supportEmbedded = value; DidChangeValue("supportEmbedded"); }
        }

        bool supportExternal = false;
        [Export("supportExternal")]
        public bool SupportExternal
        {
            get { return supportExternal; }
            set { WillChangeValue("supportExternal"); supportExternal = value; DidChangeValue("supportExternal"); }
        }

        // Reset to false in Initialize and on every DisplayMode change; the shown code never sets
        // it to true.
        bool unsupportedDisplayMode = false;
        [Export("unsupportedDisplayMode")]
        public bool UnsupportedDisplayMode
        {
            get { return unsupportedDisplayMode; }
            set { WillChangeValue("unsupportedDisplayMode"); unsupportedDisplayMode = value; DidChangeValue("unsupportedDisplayMode"); }
        }

        // Narrows the base view to ConnectionView so PreferredSize and DidMoveToWindow are
        // reachable; the cast throws if the nib supplies another view class.
        public new ConnectionView View
        {
            get { return (ConnectionView)base.View; }
        }

        // Called when created from unmanaged code
        public ConnectionViewController(nint handle) : base(handle)
        {
            // All three constructors run Initialize, so the dual-monitor and display flags are set
            // before AwakeFromNib runs.
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ConnectionViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Loads the nib named by StringConstants.ConnectionViewController from the main bundle for
        // the given connection.
        public ConnectionViewController(Connection connection) :
            base(connection, StringConstants.ConnectionViewController, NSBundle.MainBundle)
        {
            Initialize();
        }

        // Writes backing fields instead of properties, so no change notifications fire. Example:
        // dual monitor supported and mode Fullscreen gives displayMonitorEnabled false; the same
        // with any mode other than Auto or Fullscreen gives true.
        private void Initialize()
        {
            supportDualMonitor = Kernel.ConnectionTypeService.SupportDualMonitor(ConnectionModel.Connection.ConnectionType, ConnectionModel.ConnectionSubType);
            displayMonitorEnabled = supportDualMonitor && ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Auto &&
                ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Fullscreen;
            unsupportedDisplayMode = false;
        }

        #region AppKit

        #region Outlet

        #region private

        // Each outlet pairs a backing field with an [Outlet] property that the nib loader fills
        // in; ReleaseDesignerOutlets disposes and nulls every one of them.
        NSBox bHeaderField;
        [Outlet]
        NSBox bHeader
        {
            get
            {
                return this.bHeaderField;
            }
            set
            {
                this.bHeaderField = value;
            }
        }

        NSButton btnBrowseCredentialsField;
        [Outlet]
        NSButton btnBrowseCredentials
        {
            get
            {
                return this.btnBrowseCredentialsField;
            }
            set
            {
                this.btnBrowseCredentialsField = value;
            }
        }

        NSButton btnDeleteSelectedLastPassField;
        [Outlet]
        NSButton btnDeleteSelectedLastPass
        {
            get
            {
                return this.btnDeleteSelectedLastPassField;
            }
            set
            {
                this.btnDeleteSelectedLastPassField = value;
            }
        }

        NSButton btnSelectFromListField;
        [Outlet]
        NSButton btnSelectFromList
        {
            get
            {
                return this.btnSelectFromListField;
            }
            set
            {
                this.btnSelectFromListField = value;
            }
        }

        NSButton butChangeCredentialsGroupField;
        [Outlet]
        NSButton butChangeCredentialsGroup
        {
            get
            {
                return this.butChangeCredentialsGroupField;
            }
            set
            {
                this.butChangeCredentialsGroupField = value;
            }
        }

        NSButton butChangeEmbeddedCredentialField;
        [Outlet]
        NSButton butChangeEmbeddedCredential
        {
            get
            {
                return this.butChangeEmbeddedCredentialField;
            }
            set
            {
                this.butChangeEmbeddedCredentialField = value;
            }
        }

        NSButton butJumpField;
        [Outlet]
        NSButton butJump
        {
            get
            {
                return this.butJumpField;
            }
            set
            {
                this.butJumpField = value;
            }
        }

        NSButton butMyCredentialsField;
        [Outlet]
        NSButton butMyCredentials
        {
            get
            {
                return this.butMyCredentialsField;
            }
            set
            {
                this.butMyCredentialsField = value;
            }
        }

        NSButton butSetEmbeddedCredentialField;
        [Outlet]
        NSButton butSetEmbeddedCredential
        {
            get
            {
                return this.butSetEmbeddedCredentialField;
            }
            set
            {
                this.butSetEmbeddedCredentialField = value;
            }
        }

        NSPopUpButton cbCredentialsField;
        [Outlet]
        NSPopUpButton cbCredentials
        {
            get
            {
                return this.cbCredentialsField;
            }
            set
            {
                this.cbCredentialsField = value;
            }
        }

        NSPopUpButton cbPersonalCredentialField;
        [Outlet]
        NSPopUpButton cbPersonalCredential
        {
            get
            {
                return this.cbPersonalCredentialField;
            }
            set
            {
                this.cbPersonalCredentialField = value;
            }
        }

        RDMImagePicker ipImageField;
        [Outlet]
        RDMImagePicker ipImage
        {
            get
            {
                return this.ipImageField;
            }
            set
            {
                this.ipImageField = value;
            }
        }

        NSTextField lblCredentialGroupNameField;
        [Outlet]
        NSTextField lblCredentialGroupName
        {
            get
            {
                return this.lblCredentialGroupNameField;
            }
            set
            {
                this.lblCredentialGroupNameField = value;
            }
        }

        NSTextField lblEmbededCredentialNameField;
        [Outlet]
        NSTextField lblEmbededCredentialName
        {
            get
            {
                return this.lblEmbededCredentialNameField;
            }
            set
            {
                this.lblEmbededCredentialNameField = value;
            }
        }

        NSTextField lblLastPassSelectionField;
        [Outlet]
        NSTextField lblLastPassSelection
        {
            get
            {
                return this.lblLastPassSelectionField;
            }
            set
            {
                this.lblLastPassSelectionField = value;
            }
        }

        NSTextField txtNameField;
        [Outlet]
        NSTextField txtName
        {
            get
            {
                return this.txtNameField;
            }
            set
            {
                this.txtNameField = value;
            }
        }
        #endregion

        // ID of the credential entry the current dynamic value was picked for;
        // UpdateCredentialSelection clears the dynamic value whenever this no longer matches the
        // model's CredentialConnectionID.
        string credentialDynamicConnectionID;
        private string CredentialDynamicConnectionID
        {
            get { return credentialDynamicConnectionID; }
            set { credentialDynamicConnectionID = value; }
        }

        // Runs once outlets are connected. Without a model it returns before binding or observing
        // anything, and Dispose then skips observer removal because it tests the same null.
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            if (this.ConnectionModel == null)
            {
                return;
            }

            // In template mode the name field shows the template's name; OnBeforeOKClick moves it
            // back into TemplateName on save.
            if (this.IsTemplateMode)
            {
                this.ConnectionModel.Name = Kernel.TemplateService.GetTemplateName(ConnectionModel.Connection);
            }

            if(ipImage != null)
            {
                // Binds the picker's imagePath to the model's Image so a picked image is written
                // straight into the model.
                ipImage.Bind(new NSString("imagePath"), this.ConnectionModel, "Image", ObjectHelper.NSDictionaryEmpty);

                if (ConnectionEditMode != ConnectionEditMode.LimitedEdit) //In limited mode we cannot save image to the connection.
                {
                    // Passes the method itself, not its result, as the source of default images.
                    ipImage.AddDefaultImageList(GetDefaultImageList);
                }

                // With no stored image the first type default is displayed; GetDefaultImageList
                // returns one image or none, so the count check avoids indexing an empty array.
                if (ConnectionModel.Image == null)
                {
                    if(GetDefaultImageList().Count() > 0)
                    {
                        ipImage.Image = GetDefaultImageList()[0].ToNSImage();
                    }
                }
            }

            if (Connection != null)
            {
                // SubMode is observed with New only and gets no initial callback, so the
                // display-mode list has to be built here once.
                UpdateDisplayModes(Connection.SubMode);
            }

            // A Session mode whose credential entry cannot be resolved only warns here;
            // OnBeforeOKClick later swaps the mode for the entry whose value is 0.
            if (ConnectionModel.CredentialSourceModeValue != null)
            {
                if (ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialMode.Session)
                {
                    if (ConnectionModel.CredentialConnection == null)
                    {
                        Kernel.UIService.ShowValidationMessage(MsgResources.UnableToFindTheCredentialsSessionThisSettingWillBeLost);
                    }
                }
            }

            // Must be stored before the observers are added: their initial callbacks call
            // UpdateCredentialSelection, which clears the saved dynamic value if this ID differs
            // from the model's.
            CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;

            // These flags repeat the logic in ObserveValue; here they are set before the observers
            // exist, and the initial callbacks recompute them anyway.
            if (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialMode.SingleSessionCredentials)
            {
                SessionSpecificCredentials = true;
            }
            else
            {
                SessionSpecificCredentials = false;
            }

            if(ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialMode.PrivateVaultSearch)
            {
                PrivateVaultSearch = false;
            }
            else
            {
                PrivateVaultSearch = true;
            }

            if (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialMode.PrivilegedAccount)
            {
                PrivilegedAccount = false;
            }
            else
            {
                PrivilegedAccount = true;
            }

            CanChangeCredentialsMode = true;

            // showEmbededCredential starts true only in RDMCredentials mode; afterwards only
            // ButSetEmbeddedCredentialClick changes it.
            if (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialMode.RDMCredentials)
            {
                showEmbededCredential = false;
            }
            else
            {
                showEmbededCredential = true;
            }

            // Initial makes each registration call ObserveValue at once, so the first three run
            // the full credential refresh three times in all, and every outlet used there must
            // already be connected.
            ConnectionModel.AddObserver(this, (NSString)"CredentialSourceModeValue", NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, (NSString)"CredentialConnectionID", NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, (NSString)"CredentialDynamicValue", NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, (NSString)"DisplayMode", NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            // New puts the new value into the change dictionary, which the SubMode branch of
            // ObserveValue reads.
            ConnectionModel.AddObserver(this, (NSString)"SubMode", NSKeyValueObservingOptions.New, IntPtr.Zero);

            // Gives the name field keyboard focus once the view is placed in a window; Dispose
            // unsubscribes.
            View.DidMoveToWindow += View_DidMoveToWindow;
            UpdateJumpLabel();
        }

        // The preferred size is exactly the header box's frame, so nothing laid out outside that
        // box is counted.
        public override void CalculatePreferredSize()
        {
            var height = bHeader.Frame.Height;
            var width = bHeader.Frame.Width;

            View.PreferredSize = new CGSize(width, height);
        }

        // Routes change notifications from ConnectionModel: credential keys refresh the credential
        // controls and flags, DisplayMode recomputes the monitor switch, and SubMode rebuilds the
        // display-mode list. Each handled key returns early; anything else, including the same
        // keys from other objects, goes to the base class.
        public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, nint context)
        {
            if (keyPath == "CredentialSourceModeValue" || keyPath == "CredentialConnectionID" ||
                keyPath == "CredentialDynamicValue")
            {
                if (control == ConnectionModel)
                {
                    // The order matters: UpdateCredentialSelection runs before the stored ID is
                    // updated. When CredentialConnectionID changes from entry A to entry B it
                    // still sees A, hides the list button and clears the dynamic value and
                    // description picked for A; only then is B remembered.
                    UpdateEmbeddedCredential();
                    UpdateCredentialSelection();
                    if (keyPath == "CredentialConnectionID")
                    {
                        this.CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;
                    }
                    UpdatePersonalCredential();
                    UpdateMyCredentials();

                    if (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialMode.SingleSessionCredentials)
                    {
                        SessionSpecificCredentials = true;
                    }
                    else
                    {
                        SessionSpecificCredentials = false;
                    }
                    if (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialMode.PrivateVaultSearch)
                    {
                        PrivateVaultSearch = false;
                    }
                    else
                    {
                        PrivateVaultSearch = true;
                    }

                    if (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialMode.PrivilegedAccount)
                    {
                        PrivilegedAccount = false;
                    }
                    else
                    {
                        PrivilegedAccount = true;
                    }

                    CanChangeCredentialsMode = true;

                    return;
                }
            }

            if (keyPath == "DisplayMode")
            {
                if (control == ConnectionModel)
                {
                    // Example: with dual monitor supported, picking Fullscreen gives true and
                    // picking Auto gives false.
                    DisplayMonitorEnabled = supportDualMonitor && ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Auto;
                    UnsupportedDisplayMode = false;

                    return;
                }
            }

            if (keyPath == "SubMode" && control == ConnectionModel)
            {
                // The new value arrives as an NSNumber under the new-value key; if it is missing
                // or is not a number, the list is left unchanged.
                var subModeValue = change[AppkitConstants.NSKeyValueChangeNewKey] as Foundation.NSNumber;
                if (subModeValue != null)
                {
                    UpdateDisplayModes(subModeValue.Int32Value);
                }

                return;
            }

            base.ObserveValue(keyPath, control, change, context);
        }

        // Returning false keeps the editor open. Validation, clean-up of the credential settings
        // and the base check run in that order. The name is finalised only after everything has
        // passed, so a rejected save leaves the edited name in place for the next attempt.
        public override bool OnBeforeOKClick()
        {
            // The group is sanitised before CanSaveInGroup checks it, and it is written back only
            // if that check passes.
            var group = GroupConnectionTypeManager.SanitizeGroup(ConnectionModel.Group);
            if (!this.CanSaveInGroup(group, IsNew))
                return false;

            ConnectionModel.Group = group;

            // A blank name is accepted for a session only when DefaultName can supply one; the
            // name is filled in at the end.
            if (string.IsNullOrWhiteSpace(ConnectionModel.Name))
            {
                if (this.IsTemplateMode)
                {
                    Kernel.UIService.ShowValidationMessage(MsgResources.TheTemplateNameIsRequired);
                    return false;
                }
                else if (string.IsNullOrWhiteSpace(this.DefaultName))
                {
                    Kernel.UIService.ShowValidationMessage(MsgResources.TheSessionNameIsRequired);
                    return false;
                }
            }

            // A Session mode without a resolvable credential entry falls back to the available
            // mode whose value is 0. If no mode has that value, the mode becomes null, and the
            // checks below then clear the credential group and PAM fields.
            if (ConnectionModel.CredentialSourceModeValue?.Value == (int) CredentialMode.Session)
            {
                if (ConnectionModel.CredentialConnection == null)
                {
                    //Set the first credential mode to true
                    ConnectionModel.CredentialSourceModeValue = ConnectionModel.AvailableCredentialModes.ToManagedArray().FirstOrDefault(p => p.Value == 0);
                }
            }

            // The ID is cleared here first so that the check further down finds it empty and a
            // single-session connection keeps its own credentials. Example: mode
            // SingleSessionCredentials with a leftover ID abc ends with an empty ID and unchanged
            // username, domain and password.
            if (ConnectionModel.CredentialSourceModeValue?.Value == (int) CredentialMode.SingleSessionCredentials)
            {
                Connection.CredentialConnectionID = string.Empty;
            }

            // Fields that belong to other modes are emptied so they are not saved with a mode that
            // does not use them.
            if (ConnectionModel.CredentialSourceModeValue?.Value != (int) CredentialMode.Session)
            {
                Connection.CredentialConnectionGroup = string.Empty;
            }

            if (ConnectionModel.CredentialSourceModeValue?.Value != (int)CredentialMode.PrivilegedAccount)
            {
                Connection.PamCredentialID = string.Empty;
                Connection.PamCredentialName = string.Empty;
            }

            // When credentials come from another entry, the connection's own username, domain and
            // password are blanked.
            if (!string.IsNullOrEmpty(Connection.CredentialConnectionID))
            {
                Connection.SetUserName(string.Empty);
                var oldDomain = Connection.SetDomain(string.Empty);
                Connection.SetPassword(string.Empty);
            }

            // The base check sees the fields cleared above; if it fails, those clean-ups stay
            // applied to the model.
            if (!base.OnBeforeOKClick())
                return false;

            // Templates keep their name in TemplateName and save an empty Name, the reverse of
            // what AwakeFromNib did on load.
            if (this.IsTemplateMode)
            {
                ConnectionModel.TemplateName = ConnectionModel.Name;
                ConnectionModel.Name = string.Empty;
            }

            else if (string.IsNullOrWhiteSpace(ConnectionModel.Name))
            {
                ConnectionModel.Name = DefaultName;
            }

            return true;
        }

        // Only the first descriptor is used. VPN and Sync descriptors carry their own enum, which
        // is stored in the nested VPN or Sync settings together with the subtype; any other type
        // value is converted with ToConnectionType.
        public override void SaveSelectedType(IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
        {
            var selectedTypeDescriptor = selectedTypeDescriptors.FirstOrDefault();
            if (selectedTypeDescriptor.TypeValue is VPNApplication)
            {
                ConnectionModel.Connection.ConnectionType = ConnectionType.VPN;
                ConnectionModel.Connection.VPN.Application = (VPNApplication)selectedTypeDescriptor.TypeValue;
                ConnectionModel.VPN.ApplicationSubType = selectedTypeDescriptor.SubType;

                return;
            }

            if (selectedTypeDescriptor.TypeValue is SyncConnectionType)
            {
                ConnectionModel.Connection.ConnectionType = ConnectionType.Sync;
                ConnectionModel.Connection.Sync.SyncType = (SyncConnectionType)selectedTypeDescriptor.TypeValue;
                ConnectionModel.Connection.Sync.ConnectionSubType = selectedTypeDescriptor.SubType;

                return;
            }

            ConnectionModel.Connection.ConnectionType = selectedTypeDescriptor.TypeValue.ToConnectionType();
            ConnectionModel.ConnectionSubType = selectedTypeDescriptor.SubType;
        }

        // Removes the same five key paths AwakeFromNib registered and unhooks the window event,
        // then releases the outlets before the base class disposes.
        protected override void Dispose(bool disposing)
        {
            if (this.ConnectionModel != null)
            {
                ConnectionModel.RemoveObserver(this, "CredentialSourceModeValue", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "CredentialConnectionID", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "CredentialDynamicValue", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "DisplayMode", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "SubMode", IntPtr.Zero);
            }

            View.DidMoveToWindow -= View_DidMoveToWindow;

            this.ReleaseDesignerOutlets();

            base.Dispose(disposing);
        }

        #endregion
        #endregion

        #region Action
        // Clears the picked dynamic value and its description, then refreshes so the delete button
        // hides again.
        [Action("btnDeleteSelectedLastPass_Click:")]
        private void BtnDeleteSelectedLastPass_Click(NSObject sender)
        {
            ConnectionModel.CredentialDynamicValue = string.Empty;
            ConnectionModel.CredentialDynamicDescription = string.Empty;
            UpdateCredentialSelection();
        }

        // Browses dynamic values of the current credential entry, starting from the current value
        // and description. A null or cancelled result changes nothing. On success the entry ID is
        // remembered so that UpdateCredentialSelection keeps the new value instead of clearing it.
        [Action("btnSelectFromList_Click:")]
        private void BtnSelectFromList_Click(NSObject sender)
        {
            var dynamicValueResult = Kernel.CredentialTypeService.BrowseDynamicValue(
                this.Connection,
                Managers.ConnectionManager.FindConnection(this.ConnectionModel.CredentialConnectionID),
                    ConnectionModel.CredentialDynamicValue,
                        ConnectionModel.CredentialDynamicDescription);

            if (dynamicValueResult == null || !dynamicValueResult.Result)
                return;

            ConnectionModel.CredentialDynamicValue = dynamicValueResult.Value;
            ConnectionModel.CredentialDynamicDescription = dynamicValueResult.Description;
            CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;

            UpdateCredentialSelection();
        }

        // Lets the user pick one or more session groups from the private connection list when that
        // service is current, otherwise from the shared one.
        [Action("butBrowseClick:")]
        private void ButBrowseClick(NSObject sender)
        {
            var select = new SelectGroupController()
            {
                ShowSessionGroup = true,
                AllowsMultipleSelection = true
            };

            if (Kernel.PrivateConnectionService.IsCurrent)
            {
                select.LoadConnectionList(Kernel.PrivateConnectionService.Connections);
            }
            else
            {
                select.LoadConnectionList(Kernel.ConnectionService.Connections);
            }

            if (DialogHelper.RunSheetForController(select) == DialogResult.Cancel || select.SelectedNodes.IsNullOrEmpty())
                return;

            var groupName = string.Empty;
            // Root nodes are skipped, and the remaining tags are joined with the group separator.
            // Example: picking tags Servers and Web gives Servers, the separator, then Web;
            // picking only the root gives an empty group.
            foreach (var item in select.SelectedNodes)
            {
                if (item.ParentNode == null)
                    continue;

                if (groupName.IsNotNullOrEmpty())
                    groupName += DataSourceConstants.GroupSeparator;

                groupName += item.Tag.ToString();
            }

            ConnectionModel.Group = groupName;
        }

        // Session mode browses credential entries of the shared connection service; every other
        // mode browses the private service. The chosen entry is wrapped in a new ConnectionModel
        // and stored as CredentialConnection or PersonalCredentialConnection; a null result leaves
        // both unchanged.
        [Action("butBrowseCredentialsClick:")]
        private void ButBrowseCredentialsClick(NSObject sender)
        {
            Connection[] list;

            if (ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialMode.Session)
            {
                list = Kernel.ConnectionService.CredentialsAndCredentialDataEntries;
            }
            else
            {
                list = Kernel.PrivateConnectionService.CredentialsAndCredentialDataEntries;
            }

            var cred = ActionManager.BrowseCredentials(list);
            if (cred != null)
            {
                if (ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialMode.Session)
                    ConnectionModel.CredentialConnection = new Client.Scaffolds.ConnectionModel(cred);
                else
                    ConnectionModel.PersonalCredentialConnection = new Client.Scaffolds.ConnectionModel(cred);
            }
        }

        // Fetches the privileged-access tree only from an RDMSConnectionDataSource; any other data
        // source yields null items, and nothing happens.
        [Action("butBrowsePrivilegedAccessesClick:")]
        private void ButBrowsePrivilegedAccessesClick(NSObject sender)
        {
            if (DataSourceManager.DataSource == null)
            {
                return;
            }

            RDMSConnectionDataSource rdmsConn = DataSourceManager.DataSource as RDMSConnectionDataSource;
            BrokeringTreeItem items;
            // The finally block restores the cursor even when the fetch throws.
            try
            {
                Kernel.UIService.LoadOverrideCursor(MsgResources.GettingCredentialsFromDaldevelPasswordServer);
                items = rdmsConn?.GetPamBrokeringTree();
            }
            finally
            {
                Kernel.UIService.RestoreOverrideCursor();
            }

            // Null children do nothing, and an empty list shows an error; otherwise the ID and
            // name of the chosen entry are stored on the model after an OK.
            if (items?.Children != null)
            {
                if (items.Children.Count > 0)
                {
                    using (var pam = new SelectPAMEntryViewController(items))
                    {
                        if (pam.ShowDialog() == DialogResult.OK)
                        {
                            ConnectionModel.PamCredentialID = pam.EntryID;
                            ConnectionModel.PamCredentialName = pam.EntryName;
                        }
                    }
                }
                else
                {
                    Kernel.UIService.ShowMessageBox(MsgResources.NoPasswordsFound, Client.Enums.MessageDialogButtons.Ok, Client.Enums.MessageDialogIcon.Error);
                }
            }
        }

        // Single selection over credential entries only; the tag of the chosen node becomes
        // CredentialConnectionGroup, and picking a root node gives an empty group.
        [Action("butChangeCredentialsGroupClick:")]
        private void ButChangeCredentialsGroupClick(NSObject sender)
        {
            var select = new SelectGroupController()
            {
                ShowCredentialGroup = true,
                ShowSessionGroup = false,
                AllowsMultipleSelection = false
            };

            select.LoadConnectionList(Kernel.ConnectionService.Credentials);

            if (DialogHelper.RunSheetForController(select) == DialogResult.Cancel || select.SelectedNodes.IsNullOrEmpty())
                return;

            var groupName = string.Empty;
            foreach (var item in select.SelectedNodes)
            {
                if (item.ParentNode == null)
                    continue;

                if (groupName.IsNotNullOrEmpty())
                    groupName += DataSourceConstants.GroupSeparator;

                groupName += item.Tag.ToString();
            }

            ConnectionModel.CredentialConnectionGroup = groupName;
        }
        
        // Opens the embedded-credential editor; unlike ButSetEmbeddedCredentialClick, this leaves
        // the visibility flag unchanged.
        [Action("butChangeEmbededCredentialClick:")]
        private void ButChangeEmbededCredentialClick(NSObject sender)
        {
            var hasChanged = EditEmbeddedCredential();
        }
        
        // The dialog edits ConnectionModel.Jump; the button label is refreshed afterwards,
        // whatever the dialog returned.
        [Action("butJumpClick:")]
        private void ButJumpClick(NSObject sender)
        {
            using (var jump = new ConnectionJumpViewController(this.Connection.ID, ConnectionModel.Jump))
            {
                jump.ShowDialog();
            }

            UpdateJumpLabel();
        }

        [Action("butMyCredentialsClick:")]
        private void ButMyCredentialsClick(NSObject sender)
        {
            Managers.ActionManager.EditMyPersonalCredentials();
        }

        // Works in two steps: an add-only sheet limited to credential types picks a type, which is
        // copied into the connection before the editor opens. The copied type stays even if the
        // editor is then cancelled, and showEmbededCredential becomes true only when the editor
        // returns OK.
        [Action("butSetEmbeddedCredentialClick:")]
        private void ButSetEmbeddedCredentialClick(NSObject sender)
        {
            var control = new AddConnectionViewController(
                new Client.ConnectionItemListViewModel()
                {
                    CanLoadContactTypes = false,
                    CanLoadCredentialTypes = true,
                    CanLoadDataEntryTypes = false,
                    CanLoadDataEntryTemplates = false,
                    CanLoadDocumentTypes = false,
                    CanLoadGroupTypes = false,
                    CanLoadImportTypes = false,
                    CanLoadSessionScriptToolTypes = false,
                    CanLoadSessionTypes = false,
                    CanLoadSyncTypes = false,
                    CanLoadTemplates = false,
                    CanLoadVPNTypes = false,
                    CanShowGeneral = false,
                    ImportOnly = false,
                    IsChild = false,
                    AddOnly = true
                });

            if (DialogHelper.RunSheetForController(control) != DialogResult.OK)
                return;

            var res = control.GetList();
            Connection.Credentials.CredentialType = res[0].Credentials.CredentialType;

            this.showEmbededCredential = EditEmbeddedCredential();
            UpdateEmbeddedCredential();
        }
        #endregion

        #region Implementation

        #region Private
        // Disposes and nulls each outlet. It is called from Dispose, and the update methods that
        // touch outlets must not run after it.
        private void ReleaseDesignerOutlets()
        {
            if (this.bHeader != null)
            {
                this.bHeader.Dispose();
                this.bHeader = null;
            }
            if (this.btnBrowseCredentials != null)
            {
                this.btnBrowseCredentials.Dispose();
                this.btnBrowseCredentials = null;
            }
            if (this.btnDeleteSelectedLastPass != null)
            {
                this.btnDeleteSelectedLastPass.Dispose();
                this.btnDeleteSelectedLastPass = null;
            }
            if (this.btnSelectFromList != null)
            {
                this.btnSelectFromList.Dispose();
                this.btnSelectFromList = null;
            }
            if (this.butChangeCredentialsGroup != null)
            {
                this.butChangeCredentialsGroup.Dispose();
                this.butChangeCredentialsGroup = null;
            }
            if (this.butChangeEmbeddedCredential != null)
            {
                this.butChangeEmbeddedCredential.Dispose();
                this.butChangeEmbeddedCredential = null;
            }
            if (this.butJump != null)
            {
                this.butJump.Dispose();
                this.butJump = null;
            }
            if (this.butMyCredentials != null)
            {
                this.butMyCredentials.Dispose();
                this.butMyCredentials = null;
            }
            if (this.butSetEmbeddedCredential != null)
            {
                this.butSetEmbeddedCredential.Dispose();
                this.butSetEmbeddedCredential = null;
            }
            if (this.cbCredentials != null)
            {
                this.cbCredentials.Dispose();
                this.cbCredentials = null;
            }
            if (this.cbPersonalCredential != null)
            {
                this.cbPersonalCredential.Dispose();
                this.cbPersonalCredential = null;
            }
            if (this.ipImage != null)
            {
                this.ipImage.Dispose();
                this.ipImage = null;
            }
            if (this.lblCredentialGroupName != null)
            {
                this.lblCredentialGroupName.Dispose();
                this.lblCredentialGroupName = null;
            }
            if (this.lblEmbededCredentialName != null)
            {
                this.lblEmbededCredentialName.Dispose();
                this.lblEmbededCredentialName = null;
            }
            if (this.lblLastPassSelection != null)
            {
                this.lblLastPassSelection.Dispose();
                this.lblLastPassSelection = null;
            }
            if (this.txtName != null)
            {
                this.txtName.Dispose();
                this.txtName = null;
            }
        }

        // Edits a clone so that Cancel discards every change; on OK only the Credentials object is
        // copied back and the model's credential view-model is rebuilt. Returns whether the user
        // confirmed.
        private bool EditEmbeddedCredential()
        {
            var credentials = Connection.Clone(true, true);

            using (var connectionControl = new ConnectionCredentialsViewController(credentials))
            using (var proxyControl = new ConnectionHostViewController(connectionControl, credentials, ConnectionType.Credential, ConnectionOverrideMode.ConnectionsAndLocalCredentials, ConnectionEditMode.Normal, false))
            {
                proxyControl.CanChangeType = true;
                proxyControl.ShowSidebar = true;
                if (DialogHelper.RunSheetForController(proxyControl) != DialogResult.OK)
                    return false;

                Connection.Credentials = credentials.Credentials;
                ConnectionModel.ResetCredentialsModel();
                
                return true;
            }
        }

        /// <summary>
        /// Gets the default image list based on connection.
        /// </summary>
        /// <returns>The default image list.</returns>
        Core.Graphics.IImage[] GetDefaultImageList()
        {
            Core.Graphics.IImage defaultImage;
            // VPN connections look up the image by VPN application and subtype, others by
            // connection type and subtype; the returned array holds one image or none.
            if (Connection.ConnectionType == ConnectionType.VPN)
            {
                defaultImage = Kernel.ImageService.GetDefaultLargeImage(ConnectionModel.Connection.VPN.Application, ConnectionModel.Connection.VPN.ApplicationSubType);
            }
            else
            {
                defaultImage = Kernel.ImageService.GetDefaultLargeImage(ConnectionModel.Connection.ConnectionType, ConnectionModel.Connection.ConnectionSubType);
            }
            
            if (defaultImage != null)
            {
                return new Core.Graphics.IImage[] { defaultImage };
            }

            return new Core.Graphics.IImage[] { };
        }

        // Relabels the jump button from the current jump connection and resizes it to fit the new
        // text.
        private void UpdateJumpLabel()
        {
            this.butJump.Title = Managers.JumpManager.GetJumpLabel(this.ConnectionModel?.Jump.JumpConnection);
            this.butJump.SizeToFit();
        }

        // The credential controls show only in Session mode. The group label and button appear
        // only when the credential ID equals the string form of Guid.Empty. The list button
        // appears when the entry supports dynamic values and the value was picked for this same
        // entry; otherwise the dynamic value and description are cleared. The delete button needs
        // both a visible list button and a non-empty description.
        private void UpdateCredentialSelection()
        {
            bool hideCredentialSelection = ConnectionModel == null || ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialMode.Session;

            lblCredentialGroupName.Hidden = hideCredentialSelection || ConnectionModel.CredentialConnectionID != Guid.Empty.ToString();
            butChangeCredentialsGroup.Hidden = hideCredentialSelection || ConnectionModel.CredentialConnectionID != Guid.Empty.ToString();

            if (!hideCredentialSelection && Kernel.CredentialTypeService.SupportCredentialDynamicValue(ConnectionModel.CredentialConnectionID, false) &&
                CredentialDynamicConnectionID == ConnectionModel.CredentialConnectionID)
            {
                btnSelectFromList.Hidden = false;

            }
            else
            {
                btnSelectFromList.Hidden = true;
                ConnectionModel.CredentialDynamicValue = string.Empty;
                ConnectionModel.CredentialDynamicDescription = string.Empty;
            }

            if (!btnSelectFromList.Hidden && !string.IsNullOrEmpty(ConnectionModel.CredentialDynamicDescription))
            {
                btnDeleteSelectedLastPass.Hidden = false;
            }
            else
            {
                btnDeleteSelectedLastPass.Hidden = true;
            }

            cbCredentials.Hidden = hideCredentialSelection;

            // In DDVault mode the browse button keeps whatever visibility it had before.
            if(ConnectionModel.CredentialSourceModeValue?.Value != (int) CredentialMode.DDVault)
                btnBrowseCredentials.Hidden = hideCredentialSelection;
        }

        // Filters the model's display modes by what the type supports for this submode, and moves
        // the current choice off a removed mode. When external is unsupported, only the external
        // mode is removed, even if embedded is unsupported too. Example: no external support with
        // the mode at AutoResizeMonitorsExternal switches to Auto; external but no embedded
        // support removes Auto and Fullscreen and moves any other mode to
        // AutoResizeMonitorsExternal.
        private void UpdateDisplayModes(int subMode)
        {
            this.SupportEmbedded = Kernel.ConnectionTypeService.SupportEmbedded(Connection.ConnectionType, Connection.ConnectionSubType, subMode);
            this.SupportExternal = Kernel.ConnectionTypeService.SupportExternal(Connection.ConnectionType, Connection.ConnectionSubType, subMode);

            var notSupported = new List<ConnectionDisplayMode>();

            if (!SupportExternal)
            {
                notSupported.Add(ConnectionDisplayMode.AutoResizeMonitorsExternal);

                if (ConnectionModel.DisplayModeValue.Value == (int)ConnectionDisplayMode.AutoResizeMonitorsExternal)
                {
                    var displayModes = ConnectionModel.AvailableDisplayModes.ToManagedArray();
                    // If no available entry has the target value, FirstOrDefault leaves
                    // DisplayModeValue null.
                    ConnectionModel.DisplayModeValue = displayModes.FirstOrDefault(p => p.Value == (int) ConnectionDisplayMode.Auto);
                }
            }
            else if (!SupportEmbedded)
            {
                notSupported.Add(ConnectionDisplayMode.Auto);
                notSupported.Add(ConnectionDisplayMode.Fullscreen);

                if (ConnectionModel.DisplayModeValue.Value != (int)ConnectionDisplayMode.AutoResizeMonitorsExternal)
                {
                    var displayModes = ConnectionModel.AvailableDisplayModes.ToManagedArray();
                    ConnectionModel.DisplayModeValue = displayModes.FirstOrDefault(p => p.Value == (int)ConnectionDisplayMode.AutoResizeMonitorsExternal);
                }
            }

            // The filtered list goes through the property setter so bound pop-ups are notified.
            var supportedDisplayModes = ConnectionModel.AvailableDisplayModes.ToManagedArray().Where(item => !notSupported.Contains((ConnectionDisplayMode)item.Value)).ToArray();
            this.AvailableDisplayModes = NSArray.FromNSObjects(supportedDisplayModes);
        }

        // Pushes ShowEmbeddedCredential and its complement to the outlets, since those properties
        // send no change notifications.
        private void UpdateEmbeddedCredential()
        {
            this.lblEmbededCredentialName.Hidden = !ShowEmbeddedCredential;
            this.butChangeEmbeddedCredential.Hidden = !ShowEmbeddedCredential;
            this.butSetEmbeddedCredential.Hidden = !ShowSetEmbededCredential;
        }

        private void UpdateMyCredentials()
        {
            // The personal credentials button shows only in DDVaultMyAccount mode.
            this.butMyCredentials.Hidden = ConnectionModel.CredentialSourceModeValue?.Value != (int)CredentialMode.DDVaultMyAccount;
        }

        private void UpdatePersonalCredential()
        {
            // The personal credential pop-up shows only in DDVault mode; a null model or mode
            // hides it.
            bool showPersonalCredentials = ConnectionModel != null && ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialMode.DDVault;
            this.cbPersonalCredential.Hidden = !showPersonalCredentials;
        }

        private void View_DidMoveToWindow()
        {
            // Runs each time the view enters a window, so the name field takes focus whenever the
            // page is shown.
            var res = this.txtName.BecomeFirstResponder();
        }

        #endregion
        #endregion
    }
}
