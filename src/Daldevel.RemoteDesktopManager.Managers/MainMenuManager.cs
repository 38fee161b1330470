/*
 * Builds and maintains the application's main menu tree. The constructor gives every fixed item
 * its name, icon, text and click command, and arranges the items into the File, Admin, View,
 * Tools, Help, Window and Workspaces submenus. The state setters then recompute each item's
 * Visible, Enabled, Checked and sometimes Text from the current data source, offline mode,
 * subscription, edition and security-role rights. InternalSetControlStates runs all of those
 * setters in a fixed order, starting with the edit-menu SessionMenuManager. The Workspaces submenu
 * is the only part rebuilt at run time: opening it calls RefreshWorkspaces, which regenerates
 * string-tagged entries only when the joined workspace names differ from the last stamp. Most
 * click handlers only forward to ActionManager or open a sheet through DialogHelper, and most
 * external account items first pass RegistrationService.ValidateEnterprise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AppKit;
using Client;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using BaseViewController = Client.BaseViewController;
using IToolStripMenuItem = Client.IToolStripMenuItem;
using ToolStripItem = Client.IToolStripItem;
using ToolStripMenuItem = Client.ToolStripMenuItem;
using ToolStripSeparator = Client.ToolStripSeparator;
using StringUtils = Daldevel.Utils.StringUtils;
using MainWindowController = global::RemoteDesktopManager.MainWindowController;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class MainMenuManager : BaseMenuManager
    {
        /// <summary>
        /// True while the registration subscription has not expired. It is combined with IsReady or
        /// IsReadyOrOffline to form the "addOn" style gates in the state setters, so an expired
        /// subscription disables most feature items even when the data source is fully connected.
        /// </summary>
        private static bool LicenseNotExpired => !RegistrationManager.SubscriptionExpired;

        /// <summary>
        /// Requires both the registration service and the connection to report ready. Unlike
        /// IsReadyOrOffline below, an offline data source does not count here, so any item gated
        /// only on this property becomes disabled while the application works offline.
        /// </summary>
        public static bool IsReady => Kernel.RegistrationService.IsReady && ConnectionManager.IsReady;

        /// <summary>
        /// Same registration requirement as IsReady, but the connection side also accepts the
        /// offline state. Items gated on this stay usable against offline data, for example the
        /// external account settings items in SetApplicationControlStates and the playlist in
        /// SetViewControlStates.
        /// </summary>
        public static bool IsReadyOrOffline => Kernel.RegistrationService.IsReady && ConnectionManager.IsReadyOrOffline;

        /// <summary>
        /// Every menu item is created by a field initializer, so all instances exist before the
        /// constructor body runs and no Init method or state setter needs a null check. Readonly
        /// keeps each reference fixed, which matters because one instance is placed once into a
        /// submenu list and then only updated in place by the state setters.
        /// </summary>
        public readonly IToolStripMenuItem MnuAbout = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuAdmin = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuAdvancedSearch = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuAllConnection = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuAuthAnvilPasswordServerAccount = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuChangeCurrentPassword = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuChangeHistory = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuChangeMasterKey = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuCheckVersion = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuCloseAll = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuCloseCurrent = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuConvertTo = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuCyberArkAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuCyberArkAimAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDatabaseSettings = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDataSourcePermissions = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDataSources = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDefaultCredentialTypeTemplates = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDefaultGroupTypeTemplates = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDefaultSessionTypeTemplates = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDefaultSettings = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDiagnostic = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuDPSCredentialsAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuOnePasswordAccountSettings = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuEmailSupport = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuExit = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuExport = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuExtensionsManager = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuExtract = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuFavoriteConnection = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuFile = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuFilterFocus = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuFilterSearch = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuForceRefresh = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuForum = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuGoOffline = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuGoogleDriveAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuGoOnline = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuHelp = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuHelpOnline = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuHomePage = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuImport = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuKeeperMyAccountSettings = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuLockApplication = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuManagePassword = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuMRUConnection = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuMultiVaultAdvancedSearch = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuMyAccountInfo = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuMyDataSourceInfo = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuMyDefaultCredentials = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuMyDefaultPrivateKey = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuMyInventory = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuOpenedConnection = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuOpenedConnectionGlobal = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuOpenedConnectionLocal = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuOptions = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuPackDataSource = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuPasswordAnalyzer = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuPasswordGenerator = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuPersonalConnection = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuPleasantPasswordServerAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuPMProUserSettingsManager = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuProfiler = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuQuickConnect = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMO = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOAccountEmail = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOAccountName = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOAutomaticSignIn = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackup = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupAccountEmail = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupAccountName = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupExecute = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupLogin = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupLogout = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupRestore = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupViewHistory = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuRDMOBackupViewSubscription = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRDMOCreateAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRDMOEditAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRDMOLogin = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRDMOLogout = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRefresh = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRegisterVersion = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuReports = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRepository = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuResetLayout = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRoles = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuRootSettings = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuSecretServerAccount = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuSecurityGroups = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuSecurityProvider = new ToolStripMenuItem();
        /// <summary>
        /// Its Visible is derived in SetFileConstrolStates from the two password items, so it shows
        /// only when MnuManagePassword or MnuChangeMasterKey is visible.
        /// </summary>
        public readonly IToolStripMenuItem MnuSeparator = new ToolStripMenuItem(true);
        public readonly IToolStripMenuItem MnuSubConnection = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuSupport = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuTeamPassSettingsManager = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuTemplate = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuTemplates = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuToggleDashboard = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuToggleDetails = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuToggleNavigation = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuTools = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuTrpPlayer = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuUsers = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuLicense = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuView = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuViewConnectionLogGlobal = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuViewConnectionLogLocal = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuViewCredentials = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuViewDeleted = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuViewLog = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuViewPlayList = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuViewSessionLogs = new ToolStripMenuItem();
        public readonly ToolStripMenuItem MnuViewTodoGlobal = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuWindow = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuWorkspaces = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuWorkspacesCreate = new ToolStripMenuItem();
        public readonly IToolStripMenuItem MnuWorkspacesManage = new ToolStripMenuItem();
        /// <summary>
        /// Divides the personal default credential and private key items from the external account
        /// items in the My Account submenu built in InitFileMenus.
        /// </summary>
        public readonly ToolStripSeparator SepMyAccountInfo = new ToolStripSeparator();
        /// <summary>
        /// Shown only together with the backup execute, history and restore items, when
        /// isBackupConfigured is true in SetFileConstrolStates.
        /// </summary>
        public readonly ToolStripSeparator SepRDMOBackup = new ToolStripSeparator();
        /// <summary>
        /// Holds the workspace items generated by RefreshWorkspaces. ClearDynamicWorkspaces empties
        /// it before a rebuild, but removing the items from the submenu relies on their string Tag,
        /// not on this list.
        /// </summary>
        private readonly List<IToolStripMenuItem> dynamicWorspaceMenus = new List<IToolStripMenuItem>();
        /// <summary>
        /// Editing-mode session menu manager, exposed through EditMenuManager.
        /// InternalSetControlStates refreshes it first, before any of this class's own setters run.
        /// </summary>
        private readonly SessionMenuManager editMenuManager = new SessionMenuManager(SessionMenuMode.Editing);
        /// <summary>
        /// Supplies the Import and Export child item arrays used in InitFileMenus. Because it is a
        /// field initializer it already exists when the constructor calls InitFileMenus, and
        /// SetFileConstrolStates refreshes its states before setting the parent items.
        /// </summary>
        private readonly SessionMenuManager importExportMenuManager = new SessionMenuManager(SessionMenuMode.ImportExport);
        /// <summary>
        /// Admin separator whose Visible is true only when the connection data source is an
        /// XmlConnectionDataSource; sepAdmin2 below is only enabled or disabled by the xml-mode
        /// flag.
        /// </summary>
        private readonly ToolStripSeparator sepAdmin = new ToolStripSeparator();
        private readonly ToolStripSeparator sepAdmin2 = new ToolStripSeparator();
        private readonly ToolStripSeparator sepDefaultTemplates = new ToolStripSeparator();
        /// <summary>
        /// Sits between the login/logout pair and the create/edit account pair in the RDMO submenu.
        /// </summary>
        private readonly ToolStripSeparator sepRDMO = new ToolStripSeparator();
        /// <summary>
        /// Inserted by EnrichRDMOBackupMenu under the backup account rows; shown only while
        /// RDMOManager.IsLogged.
        /// </summary>
        private readonly ToolStripSeparator sepRDMOBackupEnriched = new ToolStripSeparator();

        /// <summary>
        /// sepRDMOEnriched and sepRDMOEnriched2 frame the original RDMO items between the account
        /// rows and the automatic sign-in item; both follow RDMOManager.IsLogged in
        /// SetAdditionalFileConstrolStates.
        /// </summary>
        private readonly ToolStripSeparator sepRDMOEnriched = new ToolStripSeparator();
        private readonly ToolStripSeparator sepRDMOEnriched2 = new ToolStripSeparator();
        private readonly ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
        /// <summary>
        /// Workspace names joined with "_" as of the last rebuild. It starts null, so the first
        /// RefreshWorkspaces that gets past the ready check always rebuilds, even with zero
        /// workspaces, because the new stamp "" differs from null.
        /// </summary>
        private string workspacesStamp;

        /// <summary>
        /// Runs each Init method once. InitFileMenus only places MnuRDMO, MnuRDMOBackup and
        /// MnuWorkspaces into File by reference, and the later Init calls fill their submenus; this
        /// works because the submenu lists hold the shared instances. No Visible or Enabled state
        /// is computed here, so those keep the items' defaults until InternalSetControlStates runs.
        /// </summary>
        public MainMenuManager()
        {
            InitFileMenus();
            InitRDMOMenus();
            InitRDMOBackupMenus();
            InitViewMenus();
            InitToolsMenus();
            InitWindowMenus();
            InitHelpMenus();
            InitWorkspacesMenus();
        }

        /// <summary>
        /// Lets callers reach the editing-mode manager; this class itself only calls its
        /// SetControlStates.
        /// </summary>
        public SessionMenuManager EditMenuManager => editMenuManager;

        /// <summary>
        /// Exposes the manager whose ImportMenus and ExportMenus fill the File menu's Import and
        /// Export submenus.
        /// </summary>
        public SessionMenuManager ImportExportMenuManager => importExportMenuManager;

        /// <summary>
        /// Returns the top-level menus in the order File, View, Tools, Help, Admin, filtered by
        /// Visible each time it is read, and builds a new array on every access. For example, if
        /// SetToolsControlStates hid Tools and no data source made Admin invisible, only File, View
        /// and Help are returned. MnuWindow is built but is not part of this list.
        /// </summary>
        public override IToolStripMenuItem[] Menus =>
            new List<IToolStripMenuItem> {MnuFile, MnuView, MnuTools, MnuHelp, MnuAdmin}.Where(item => item.Visible)
                .ToArray();

        /// <summary>
        /// Saves the current split layout of the key window as a new workspace. It returns silently
        /// when there is no key window, when the window controller is not an ISplitableForm, or
        /// when its container is null. It shows an error for an invalid root, runs the editor sheet
        /// on that window, and saves only on OK. The SaveWorkspace result is not used.
        /// </summary>
        public void MnuWorkspacesCreateClick(object sender, EventArgs args)
        {
            var window = NSApplication.SharedApplication.KeyWindow;
            if (window == null)
            {
                return;
            }

            // The as-cast yields null for any other kind of window controller; the ?. check below
            // covers both that case and a form without a split container.
            var form = window.WindowController as ISplitableForm;
            if (form?.SplitableTabContainer == null)
            {
                return;
            }

            // The workspace is captured from the live tab container, so it reflects whatever
            // splits and tabs the window holds at the moment of the click.
            var workspace = new Workspace(form.SplitableTabContainer.ToWorkspaceSplitItem());

            // A null root or a root whose IsValid returns false gives nothing that can be saved.
            // The error result is ignored and the editor never opens.
            if (workspace.Root == null || !workspace.Root.IsValid())
            {
                var result = UIService.ShowErrorMessage(MsgResources.TheWorkspaceIsInvalid);
                return;
            }

            var viewController = new WorkspaceEditorViewController(workspace);

            // The sheet is attached to the same key window that was captured. On OK, the same
            // workspace instance that was handed to the editor is what SaveWorkspace receives.
            if (DialogHelper.RunSheetForController(viewController, window) == DialogResult.OK)
            {
                var success = WorkspaceManager.SaveWorkspace(workspace);
            }
        }

        /// <summary>
        /// Opens the workspace manager sheet with no explicit parent window. The dialog result is
        /// not checked; whether anything runs depends only on the controller's Workspace property,
        /// which is executed if it is non-null after the sheet closes.
        /// </summary>
        public void MnuWorkspacesManageClick(object sender, EventArgs args)
        {
            var viewController = new WorkspacesManagerViewController();
            var dialogResult = DialogHelper.RunSheetForController(viewController);
            if (viewController.Workspace != null)
            {
                WorkspaceManager.ExecuteWorkspace(viewController.Workspace);
            }
        }

        /// <summary>
        /// Rebuilds the dynamic workspace entries only when the list of saved names changed. It
        /// returns false without touching control states when the connection is not ready, returns
        /// false after refreshing control states when the stamp is unchanged, and returns true
        /// after a rebuild. Example: the names Dev and Ops give the stamp "Dev_Ops"; a second call
        /// with the same names only refreshes states; after Ops is deleted the stamp "Dev" differs,
        /// so the old entries are cleared and a separator plus Dev are added.
        /// </summary>
        public bool RefreshWorkspaces()
        {
            if (!ConnectionManager.IsReady)
            {
                return false;
            }

            // The order of names from GetWorkspaceNames feeds both the stamp and the menu order,
            // so a reordered list also counts as a change.
            var workspaces = WorkspaceManager.GetWorkspaceNames();
            var newStamp = string.Join("_", workspaces);
            if (newStamp == workspacesStamp)
            {
                SetControlStates();
                return false;
            }

            // Clearing comes before the stamp is stored. It removes every string-tagged item,
            // including the separator from the previous rebuild, so entries are never duplicated.
            ClearDynamicWorkspaces();
            workspacesStamp = newStamp;

            // The separator is added only when at least one workspace exists; with zero workspaces
            // the submenu keeps just its Create and Manage items.
            if (workspaces.Length > 0)
            {
                var sep = new ToolStripSeparator();
                // Giving the separator a string Tag is what lets ClearDynamicWorkspaces find and
                // remove it on the next rebuild.
                sep.Tag = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.SeparatorTagKey;
                MnuWorkspaces.DropDownItems.Add(sep);
            }

            foreach (var name in workspaces)
            {
                IToolStripMenuItem mnuWorkspace = new ToolStripMenuItem();
                mnuWorkspace.Name = name;
                mnuWorkspace.Text = name;
                // The Tag carries the workspace name for the lookup in Workspace_Click, and being
                // a string it also marks the item as removable for ClearDynamicWorkspaces.
                mnuWorkspace.Tag = name;
                // Every generated item shares Workspace_Click as its handler; the clicked
                // workspace is identified only through the sender's Tag.
                mnuWorkspace.Command = new Command
                {
                    Target = this,
                    Handler = Workspace_Click
                };
                MnuWorkspaces.DropDownItems.Add(mnuWorkspace);
                dynamicWorspaceMenus.Add(mnuWorkspace);
            }

            // Control states are refreshed after a rebuild so the fixed items, such as
            // MnuWorkspacesCreate, reflect the current key window.
            SetControlStates();
            return true;
        }

        /// <summary>
        /// Computes the Admin menu. Visible comes from the data source's security capabilities plus
        /// the matching SecurityRoleManager right, and Enabled mostly from readiness and
        /// subscription. Because Visible and Enabled use different inputs, an item can appear but
        /// stay disabled, for example after the subscription expires.
        /// </summary>
        public void SetAdministrationControlStates()
        {
            // isInXmlMode is true only when the connection data source exposes Security, that
            // Security reports IsSupported, and the application is not offline. It does not test
            // the data source type; only sepAdmin below does that. Going offline therefore hides
            // the users, license, security group, role and repository items at once.
            var isInXmlMode = ConnectionManager.DataSource?.Security != null && ConnectionManager.DataSource.Security.IsSupported
                                                                             && !OfflineService.IsOffline;

            // Users are shown only when the security object also reports IsUserSupported; the same
            // pattern repeats below for roles and security groups.
            var userOption = isInXmlMode && ConnectionManager.DataSource?.Security != null
                             && ConnectionManager.DataSource.Security.IsUserSupported;
            // The license flag reads the data source from DataSourceManager and treats a missing
            // Security or license flag as false through the ?? default.
            var licenseOption = isInXmlMode && (DataSourceManager.DataSource?.Security?.IsLicensesSupported ?? false);
            // Security groups additionally need ConnectionManager.IsReady, unlike the users, roles
            // and license flags.
            var securityGroupOption = isInXmlMode && ConnectionManager.DataSource?.Security != null
                                      && ConnectionManager.DataSource.Security.IsSecurityGroupSupported && ConnectionManager.IsReady;
            var roleOption = isInXmlMode && ConnectionManager.DataSource?.Security != null
                             && ConnectionManager.DataSource.Security.IsRoleSupported;
            // The repository flag reads the data source through Kernel.DataSourceService rather
            // than ConnectionManager.
            var repositoryOption = isInXmlMode && Kernel.DataSourceService.DataSource?.Security != null
                                                                          && Kernel.DataSourceService.DataSource.Security.IsRepositorySupported;
            // The deleted-sessions item does not depend on isInXmlMode; it needs a ready
            // connection, version-history support in the log, and online mode.
            var removedSessionOption = ConnectionManager.IsReady && ConnectionManager.DataSource != null
                                                                         && ConnectionManager.DataSource.Log.IsVersionHistorySupported &&
                                                                              !OfflineService.IsOffline;
            // rootSettingsOption requires a fully online ready state plus an unexpired
            // subscription, while managementOption also accepts offline readiness; only
            // MnuRootSettings uses the latter.
            var rootSettingsOption = IsReady && LicenseNotExpired;
            var managementOption = IsReadyOrOffline && LicenseNotExpired;
            var _ = IsReady;

            // Admin stays visible whenever a data source exists but is enabled only with
            // rootSettingsOption, so when offline the menu shows but cannot be opened.
            MnuAdmin.Visible = ConnectionManager.DataSource != null;
            MnuAdmin.Enabled = rootSettingsOption;

            // Root settings appear only in the All view mode and with the EditRootSettings right.
            // Switching to another view mode hides the item on the next state refresh.
            MnuRootSettings.Visible = ViewController.ViewMode == ViewMode.All
                                      && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.EditRootSettings);
            MnuRootSettings.Enabled = managementOption && Kernel.RootConnectionService.CanEditRoot;

            MnuUsers.Visible = userOption
                               && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageUsers);
            // Enabled repeats isInXmlMode even though Visible already includes it, so a visible
            // item and its enabled state stay consistent when only one of them is refreshed.
            MnuUsers.Enabled = rootSettingsOption && isInXmlMode;

            MnuLicense.Visible = licenseOption
                                 && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageLicense);
            // The license item is also enabled for administrators when rootSettingsOption is
            // false, for example with an expired subscription, but it still requires xml mode.
            MnuLicense.Enabled = (rootSettingsOption || SecurityManager.IsAdministrator) && isInXmlMode;

            MnuSecurityGroups.Visible = securityGroupOption
                                        && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageSecurityGroups);
            MnuSecurityGroups.Enabled = rootSettingsOption;

            MnuRepository.Visible = repositoryOption
                                    && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageRepositories);
            MnuRepository.Enabled = rootSettingsOption && isInXmlMode;

            MnuRoles.Visible = roleOption
                               && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageRoles);
            MnuRoles.Enabled = rootSettingsOption && isInXmlMode;

            sepAdmin2.Enabled = isInXmlMode;

            // The security provider item needs xml mode, a non-free edition, administrator rights,
            // and a data source type other than DataSourceHub.
            MnuSecurityProvider.Visible = isInXmlMode && !RegistrationManager.IsFreeEdition &&
                                                SecurityManager.IsAdministrator &&
                                                DataSourceManager.DataSource.DataSourceType != DataSourceType.DataSourceHub;
            MnuSecurityProvider.Enabled = rootSettingsOption;

            // IsDataSourceSettingsSupported == true treats a null data source as unsupported; data
            // source permissions below use the same test but require administrator rights instead
            // of a role right.
            MnuDatabaseSettings.Visible = isInXmlMode && DataSourceManager.DataSource?.IsDataSourceSettingsSupported == true
                                                                && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.EditDataSourceSettings);
            MnuDatabaseSettings.Enabled = rootSettingsOption;

            MnuDataSourcePermissions.Visible = isInXmlMode && DataSourceManager.DataSource?.IsDataSourceSettingsSupported == true
                                                                          && SecurityManager.IsAdministrator;
            MnuDataSourcePermissions.Enabled = rootSettingsOption;

            // Both separators follow xml mode for Enabled, but only sepAdmin has its Visible tied
            // to the data source being an XmlConnectionDataSource.
            sepAdmin.Enabled = isInXmlMode;
            sepAdmin.Visible = ConnectionManager.DataSource != null && ConnectionManager.DataSource is XmlConnectionDataSource;

            // Deleted sessions need the ViewDeletedSession right on top of the version-history
            // condition computed above.
            MnuViewDeleted.Visible = removedSessionOption &&
                                     SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ViewDeletedSession);
            MnuViewDeleted.Enabled = rootSettingsOption;

            // Reports depend on ReportManager.IsSupported and the ShowAdvancedReporting right, and
            // are enabled like most admin items by rootSettingsOption.
            MnuReports.Visible = ReportManager.IsSupported &&
                                 SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ShowAdvancedReporting);
            MnuReports.Enabled = rootSettingsOption;

			// Packing is shown only when the data source supports it and the user is an
			// administrator; the administrator test is repeated for Enabled.
			MnuPackDataSource.Visible = DataSourceManager.DataSource?.SupportPackDataSource == true
																		 && SecurityManager.IsAdministrator;
			MnuPackDataSource.Enabled = rootSettingsOption && SecurityManager.IsAdministrator;

            // Order matters here: Visible is derived from the Enabled value left by the previous
            // refresh, because Enabled is only recomputed on the next line; userOption can also
            // make the item visible on its own.
            MnuChangeCurrentPassword.Visible = MnuChangeCurrentPassword.Enabled || userOption;
            // Enabled requires an advanced data source that is logged in, whose security allows
            // password changes, while not offline, and with rootSettingsOption.
            MnuChangeCurrentPassword.Enabled = rootSettingsOption && DataSourceManager.DataSource?.IsAdvancedDataSource == true && DataSourceManager.DataSource.IsLogged
                                                                   && DataSourceManager.DataSource.Security.IsChangePasswordAllowed && OfflineManager.IsOffline == false;
        }

        /// <summary>
        /// Computes the application-level items. About, version check, registration, options and
        /// exit are always enabled. Template items depend on the ManageTemplates right, the edition
        /// and the addOn gate. The external account items are shown only for the application kind
        /// tested by ApplicationManager and outside the free edition, and they use the
        /// offline-tolerant gate so they stay usable while offline.
        /// </summary>
        public void SetApplicationControlStates()
        {
            bool isReady = IsReady;
            var isReadyWithOffline = IsReadyOrOffline;
            // addOn requires full online readiness and an unexpired subscription;
            // addOnWithoutAccount also accepts offline readiness.
            var addOn = IsReady && LicenseNotExpired;
            var addOnWithoutAccount = IsReadyOrOffline && LicenseNotExpired;

            MnuAbout.Enabled = true;
            MnuCheckVersion.Enabled = true;
            MnuRegisterVersion.Enabled = true;
            MnuOptions.Enabled = true;

            // Default settings only need IsReady to be enabled, while its Templates child below
            // also needs an unexpired subscription, so the submenu can open with that child
            // disabled.
            MnuDefaultSettings.Visible = SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageTemplates);
            MnuDefaultSettings.Enabled = isReady;

            MnuTemplates.Visible = SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageTemplates);
            MnuTemplates.Enabled = addOn;

            // The session-type defaults also depend on the application kind, whereas the
            // credential and group defaults below only exclude the free edition.
            MnuDefaultSessionTypeTemplates.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuDefaultSessionTypeTemplates.Enabled = addOn;

            MnuDefaultCredentialTypeTemplates.Enabled = addOn;
            MnuDefaultCredentialTypeTemplates.Visible = !RegistrationManager.IsFreeEdition;

            MnuDefaultGroupTypeTemplates.Enabled = addOn;
            MnuDefaultGroupTypeTemplates.Visible = !RegistrationManager.IsFreeEdition;

            MnuMyAccountInfo.Visible = true;
            MnuMyAccountInfo.Enabled = addOn;

            // Visible here also requires addOn (the non-short-circuit & gives the same result for
            // two bools), whereas the private key item below is visible without it. Both are
            // disabled when the DisableMyPersonalCredentials policy is set.
            MnuMyDefaultCredentials.Visible = ApplicationManager.IsRemoteDesktopManager & addOn;
            MnuMyDefaultCredentials.Enabled = addOn && !PolicyManager.Policy.DisableMyPersonalCredentials;
            MnuMyDefaultPrivateKey.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuMyDefaultPrivateKey.Enabled = addOn && !PolicyManager.Policy.DisableMyPersonalCredentials;

            MnuPMProUserSettingsManager.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuPMProUserSettingsManager.Enabled = addOnWithoutAccount;

            MnuPleasantPasswordServerAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuPleasantPasswordServerAccount.Enabled = addOnWithoutAccount;

            MnuDPSCredentialsAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuDPSCredentialsAccount.Enabled = addOnWithoutAccount;

            MnuKeeperMyAccountSettings.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuKeeperMyAccountSettings.Enabled = addOnWithoutAccount;

            MnuOnePasswordAccountSettings.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuOnePasswordAccountSettings.Enabled = addOnWithoutAccount;

            MnuSecretServerAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuSecretServerAccount.Enabled = addOnWithoutAccount;

            // This account item additionally requires SystemService.IsDevelopmentComputer to be
            // visible; otherwise it follows the same rule as its siblings.
            MnuAuthAnvilPasswordServerAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition && SystemService.IsDevelopmentComputer;
            MnuAuthAnvilPasswordServerAccount.Enabled = addOnWithoutAccount;

            // The free-edition test here goes through Kernel.RegistrationService rather than
            // RegistrationManager, unlike the sibling items.
            MnuTeamPassSettingsManager.Visible = ApplicationManager.IsRemoteDesktopManager && !Kernel.RegistrationService.IsFreeEdition;
            MnuTeamPassSettingsManager.Enabled = addOnWithoutAccount;

            MnuGoogleDriveAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuGoogleDriveAccount.Enabled = addOnWithoutAccount;

            MnuCyberArkAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuCyberArkAccount.Enabled = addOnWithoutAccount;

            MnuCyberArkAimAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
            MnuCyberArkAimAccount.Enabled = addOnWithoutAccount;

            MnuExit.Enabled = true;
        }

        /// <summary>
        /// Computes the File menu. Both local gates include the subscription check, and most items
        /// depend on whether a data source exists or the connection is ready. The RDMO and backup
        /// items follow RDMOManager.IsLogged. It ends by delegating the RDMO account rows to
        /// SetAdditionalFileConstrolStates.
        /// </summary>
        public void SetFileConstrolStates()
        {
            var isReady = IsReady && LicenseNotExpired;
            var isReadyOrOffline = IsReadyOrOffline && LicenseNotExpired;

            // The data source info item is visible whenever a data source exists, but is disabled
            // offline or when not ready.
            MnuMyDataSourceInfo.Visible = DataSourceManager.DataSource != null;
            MnuMyDataSourceInfo.Enabled = isReady && !OfflineManager.IsOffline;

            // Refresh and force refresh only need a data source, not readiness, so they stay
            // enabled offline or while loading.
            MnuRefresh.Enabled = ConnectionManager.DataSource != null;
            MnuForceRefresh.Enabled = ConnectionManager.DataSource != null;
            MnuDataSources.Enabled = true;

            MnuWorkspaces.Visible = Kernel.ApplicationService.IsRemoteDesktopManager;
            // Mirrors the guard at the start of MnuWorkspacesCreateClick: the item is enabled only
            // when the key window's controller is an ISplitableForm.
            MnuWorkspacesCreate.Enabled = NSApplication.SharedApplication.KeyWindow != null &&
                                          NSApplication.SharedApplication.KeyWindow.WindowController is ISplitableForm;

            // The two offline items are mutually exclusive: GoOffline shows when offline-on-demand
            // is allowed, the app is online and the connection is ready; GoOnline shows when it is
            // allowed and the app is offline. Both are enabled only while the connection is ready.
            var offlineSupported = OfflineService.AllowOffline(OfflineMode.OfflineOnDemand);
            MnuGoOffline.Visible = offlineSupported && !OfflineService.IsOffline && ConnectionManager.IsReady;
            MnuGoOffline.Enabled = ConnectionManager.IsReady;
            MnuGoOnline.Visible = offlineSupported && OfflineService.IsOffline;
            MnuGoOnline.Enabled = ConnectionManager.IsReady;
            // Lock is hidden rather than only disabled when the lock service reports it cannot
            // lock.
            MnuLockApplication.Enabled = Kernel.LockService.CanLockApplication;
            MnuLockApplication.Visible = Kernel.LockService.CanLockApplication;

			// Login and create account show only while logged out, and logout and edit account
			// only while logged in, so each pair swaps on every refresh after a login change.
			MnuRDMOLogin.Visible = !RDMOManager.IsLogged;
			MnuRDMOLogin.Enabled = !RDMOManager.IsLogged;
			MnuRDMOLogout.Visible = RDMOManager.IsLogged;
			MnuRDMOLogout.Enabled = RDMOManager.IsLogged;
			MnuRDMOCreateAccount.Visible = !RDMOManager.IsLogged;
			MnuRDMOCreateAccount.Enabled = !RDMOManager.IsLogged;
			MnuRDMOEditAccount.Visible = RDMOManager.IsLogged;
			MnuRDMOEditAccount.Enabled = RDMOManager.IsLogged;

			// The backup submenu is visible when backup is supported and the data source's backup
			// connection type is RDMO or Both; a type of Both shows it just like RDMO.
			MnuRDMOBackup.Visible = BackupManager.IsSupported && (Kernel.DataSourceService.DataSource.BackupConnectionType == BackupConnectionType.RDMO ||
																  Kernel.DataSourceService.DataSource.BackupConnectionType == BackupConnectionType.Both);
			// The backup login and logout items only switch Visible; their Enabled is left as it
			// was.
			MnuRDMOBackupLogin.Visible = !RDMOManager.IsLogged;
			MnuRDMOBackupLogout.Visible = RDMOManager.IsLogged;
			MnuRDMOBackupViewSubscription.Enabled = true;
			// Example: logged in and configured but expired gives false, which hides the
			// separator, execute, history and restore items, while login/logout and the
			// subscription item remain.
			bool isBackupConfigured = RDMOManager.IsLogged && BackupManager.IsConfigured && !BackupManager.IsExpired;

	        SepRDMOBackup.Visible = isBackupConfigured;
	        MnuRDMOBackupExecute.Visible = isBackupConfigured;
	        MnuRDMOBackupExecute.Enabled = isBackupConfigured;
	        MnuRDMOBackupViewHistory.Visible = isBackupConfigured;
	        MnuRDMOBackupViewHistory.Enabled = isBackupConfigured;
	        MnuRDMOBackupRestore.Visible = isBackupConfigured;
	        MnuRDMOBackupRestore.Enabled = isBackupConfigured;

			// SupportMasterKey == true treats a missing data source as unsupported. Manage
			// password appears only for a SQLiteConnectionDataSource; both are enabled only while
			// the connection is ready.
			MnuChangeMasterKey.Visible = ConnectionManager.DataSource?.SupportMasterKey == true;
            MnuChangeMasterKey.Enabled = ConnectionManager.IsReady;

            MnuManagePassword.Visible = ConnectionManager.DataSource is SQLiteConnectionDataSource;
            MnuManagePassword.Enabled = ConnectionManager.IsReady;

            MnuSeparator.Visible = MnuManagePassword.Visible || MnuChangeMasterKey.Visible;
            MnuSeparator.Enabled = true;

            // The import/export children are refreshed before their parent items are set, so a
            // parent is never left enabled with stale child states from this refresh.
            ImportExportMenuManager.SetControlStates();

            MnuImport.Visible = true;
            MnuImport.Enabled = isReady;
            MnuExport.Visible = true;
            // Export can stay enabled when not ready or after expiry if OfflineManager.AllowExport
            // is true, whereas Import strictly needs isReady.
            MnuExport.Enabled = isReady || OfflineManager.AllowExport;

            // Runs last, after the RDMO login items above, so the account rows use the same
            // IsLogged state.
            SetAdditionalFileConstrolStates();
        }

        /// <summary>
        /// Help items are always enabled except session logs, which depend on the application kind
        /// for both Visible and Enabled.
        /// </summary>
        public void SetHelpControlStates()
        {
            MnuHomePage.Enabled = true;

            MnuViewLog.Enabled = true;

            MnuViewSessionLogs.Enabled = ApplicationManager.IsRemoteDesktopManager;
            MnuViewSessionLogs.Visible = ApplicationManager.IsRemoteDesktopManager;

            MnuEmailSupport.Enabled = true;
            MnuForum.Enabled = true;
        }

        /// <summary>
        /// Tools is visible only for the application kind reported by Kernel.ApplicationService.
        /// </summary>
        public void SetToolsControlStates()
        {
            bool _canRunPreview = IsReady && LicenseNotExpired;

            MnuTools.Visible = Kernel.ApplicationService.IsRemoteDesktopManager;

            MnuExtensionsManager.Enabled = ConnectionManager.IsReady;
            // The password analyzer needs online readiness with an unexpired subscription, and
            // either administrator rights or the private vault as current view; Visible mirrors
            // Enabled, so the item is hidden whenever it would be disabled.
            MnuPasswordAnalyzer.Enabled = (_canRunPreview && (SecurityManager.IsAdministrator || PrivateConnectionManager.IsCurrent));
            MnuPasswordAnalyzer.Visible = MnuPasswordAnalyzer.Enabled;
            MnuMyInventory.Visible = ApplicationManager.IsRemoteDesktopManager;
        }

        /// <summary>
        /// Computes the View menu. The view-mode items act as a radio group through Checked, each
        /// comparing ViewController.ViewMode with its own mode. The favorite item instead follows
        /// FavoriteManager.IsCurrent. It also keeps the details toggle text in step with the
        /// option.
        /// </summary>
        public void SetViewControlStates()
        {
            var isReady = IsReady;
            var isReadyWithOffline = IsReadyOrOffline;
            var addOn = IsReady && LicenseNotExpired;

            MnuAllConnection.Enabled = true;
            MnuAllConnection.Checked = ViewController.ViewMode == ViewMode.All;

            MnuPersonalConnection.Enabled = true;
            // The personal vault item shows only when a data source exists and the private
            // connection service supports it.
            MnuPersonalConnection.Visible = Kernel.DataSourceService.DataSource != null &&
                                            Kernel.PrivateConnectionService.IsSupported;
            MnuPersonalConnection.Checked = ViewController.ViewMode == ViewMode.Personnal;

            MnuOpenedConnection.Enabled = true;
            MnuOpenedConnection.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuOpenedConnection.Checked = ViewController.ViewMode == ViewMode.Sessions;

            // The local and global opened-session items need log support on the connection data
            // source; a null data source hides both.
            MnuOpenedConnectionLocal.Visible = ApplicationManager.IsRemoteDesktopManager && ConnectionManager.DataSource?.Log.IsSupported == true;
            MnuOpenedConnectionGlobal.Visible = ApplicationManager.IsRemoteDesktopManager && ConnectionManager.DataSource?.Log.IsSupported == true;

            MnuFavoriteConnection.Enabled = true;
            MnuFavoriteConnection.Checked = FavoriteManager.IsCurrent;

            // The same text selection as MnuToggleDetailsClick, so a change of the option made
            // elsewhere still shows up here on the next refresh.
            MnuToggleDetails.Text = OptionManager.Options.HideDetailsPanel ? UIResources.mnuShowDetails : UIResources.mnuHideDetails;

            MnuMRUConnection.Enabled = true;
            MnuMRUConnection.Checked = ViewController.ViewMode == ViewMode.MRU;

            MnuQuickConnect.Enabled = true;
            MnuQuickConnect.Visible = ApplicationManager.IsRemoteDesktopManager;

            MnuViewCredentials.Visible = true;
            MnuViewCredentials.Enabled = addOn;

            // canUseLog decides which log item is shown: the local one is shown only when
            // canUseLog is false and the global one only when it is true. Example: with log
            // support and the ViewDataSourceLog right, only the global item shows, and it is
            // disabled while offline.
            var canUseLog = addOn && DataSourceManager.DataSource?.Log.IsSupported == true
                                  && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ViewDataSourceLog);
            MnuViewConnectionLogLocal.Enabled = addOn;
            MnuViewConnectionLogLocal.Visible = !canUseLog;
            MnuViewConnectionLogGlobal.Enabled = canUseLog && OfflineManager.IsOffline == false;
            MnuViewConnectionLogGlobal.Visible = canUseLog;

            var _showTodoGlobal = TodoManager.IsSupported;
            MnuViewTodoGlobal.Enabled = _showTodoGlobal;
            MnuViewTodoGlobal.Visible = _showTodoGlobal;

            MnuViewPlayList.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuViewPlayList.Enabled = isReadyWithOffline;

            MnuAdvancedSearch.Visible = true;
            MnuAdvancedSearch.Enabled = addOn;

            // Multi-vault search needs data source support plus either more than one repository or
            // private vault support. Example: one repository without private vault support hides
            // it; two repositories show it.
            MnuMultiVaultAdvancedSearch.Visible = DataSourceManager.DataSource?.SupportMultiVaultSearch == true &&
                                                  (RepositoryManager.Repositories.Length > 1 ||
                                                   PrivateConnectionManager.IsSupported);
            MnuMultiVaultAdvancedSearch.Enabled = addOn;
        }

        /// <summary>
        /// Order of the refresh: edit menu first, then admin, application, file, help, tools and
        /// view. SetFileConstrolStates also refreshes the import/export manager and the RDMO
        /// account rows.
        /// </summary>
        protected override void InternalSetControlStates()
        {
            EditMenuManager.SetControlStates();

            SetAdministrationControlStates();
            SetApplicationControlStates();
            SetFileConstrolStates();
            SetHelpControlStates();
            SetToolsControlStates();
            SetViewControlStates();
        }

        private static void mnuChangeHistory_Click(object sender, EventArgs e)
        {
            ActionManager.ShowChangeHistory();
        }

        private static void mnuCheckVersion_Click(object sender, EventArgs e)
        {
            UIService.CheckForUpdate();
        }

        /// <summary>
        /// Runs the enterprise registration check first and returns without opening anything when
        /// it fails; the sheet's DialogResult is not used. Several other account handlers below
        /// follow the same pattern.
        /// </summary>
        private static void mnuCyberArkAccount_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogResult result = DialogHelper.RunSheetForController(new CyberArkMyAccountSettingsViewController());
        }

        private static void mnuCyberArkAimAccount_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogResult result = DialogHelper.RunSheetForController(new CyberArkAimMyAccountSettingsViewController());
        }

        /// <summary>
        /// Opens the shared user-name/password sheet prefilled with the stored DPS values; note the
        /// constructor takes the password before the user name. Only on OK are both values written
        /// back and the user settings saved, so Cancel leaves the stored credentials untouched.
        /// </summary>
        private static void mnuDPSCredentialsAccount_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            using (var viewController = new PasswordUserNameMyAccountSettingsViewController(ImageResources.CredentialDPSLarge,
                BusinessResources.CredentialResolverConnectionType_DPS, DataSourceManager.UserSettings.DPSPassword,
                DataSourceManager.UserSettings.DPSUsername))
            {
                if (DialogHelper.RunSheetForController(viewController) == DialogResult.OK)
                {
                    DataSourceManager.UserSettings.DPSUsername = viewController.Username;
                    DataSourceManager.UserSettings.DPSPassword = viewController.Password;
                    DataSourceManager.SaveUserSettings();
                }
            }
        }

        private static void mnuGoogleDriveAccount_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogResult result = DialogHelper.RunSheetForController(new GoogleDriveMyAccountSettingsViewController());
        }

        /// <summary>
        /// Same flow as the DPS handler with the Keeper settings: prefilled from the user settings,
        /// and the values are saved only when the sheet returns OK.
        /// </summary>
        private static void mnuKeeperMyAccountSettings_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            using (var viewController = new PasswordUserNameMyAccountSettingsViewController(ImageResources.CredentialKeeperLarge,
                BusinessResources.CredentialResolverConnectionType_Keeper, DataSourceManager.UserSettings.KeeperPassword,
                DataSourceManager.UserSettings.KeeperUsername))
            {
                if (DialogHelper.RunSheetForController(viewController) == DialogResult.OK)
                {
                    DataSourceManager.UserSettings.KeeperUsername = viewController.Username;
                    DataSourceManager.UserSettings.KeeperPassword = viewController.Password;
                    DataSourceManager.SaveUserSettings();
                }
            }
        }

        /// <summary>
        /// The generated password returned by ShowPasswordGenerator is not used here.
        /// </summary>
        private static void mnuPasswordGenerator_Click(object sender, EventArgs e)
        {
            var password = ActionManager.ShowPasswordGenerator();
        }

        private static void mnuQuickConnect_Click(object sender, EventArgs e)
        {
            ActionManager.ShowQuickConnect();
        }

        private static void mnuViewConnectionLogGlobal_Click(object sender, EventArgs e)
        {
            ActionManager.ViewLogGlobal();
        }

        private static void mnuViewConnectionLogLocal_Click(object sender, EventArgs e)
        {
            ActionManager.ViewLogLocal();
        }

        private static void mnuViewCredentials_Click(object sender, EventArgs e)
        {
            ActionManager.BrowseCredentials();
        }

        private static void mnuViewPlayList_Click(object sender, EventArgs e)
        {
            ActionManager.ShowPlayListManager();
        }

        private static void mnuViewTodoGlobal_Click(object sender, EventArgs e)
        {
            ActionManager.ViewTodoGlobal();
        }

        /// <summary>
        /// Shared by the users, roles, repositories, security groups and license items. It returns
        /// when SecurityManager reports no security management. Otherwise, after the sheet closes
        /// with any result, it refreshes repositories (forced), the main form's repository list and
        /// the connections, and the using block disposes the controller afterwards.
        /// </summary>
        private static void ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType type)
        {
            if (!SecurityManager.HasSecurityManagement())
            {
                return;
            }

            using (var viewController = new SecurityManagementViewController(type))
            {
                DialogResult result = DialogHelper.RunSheetForController(viewController);
                RepositoryManager.Refresh(true);
                MainForm.RefreshRepositories();
                ActionManager.RefreshConnections(true, true, false, true);
            }
        }

        /// <summary>
        /// Scans from the end so that RemoveAt never shifts an index that is still to be visited.
        /// Items whose Tag is a string are removed, which covers the separator and workspace
        /// entries from RefreshWorkspaces; Create and Manage get no Tag in this class. A null item
        /// ends the scan at once with return, leaving any earlier items untouched.
        /// </summary>
        private void ClearDynamicWorkspaces()
        {
            dynamicWorspaceMenus.Clear();
            for (int i = MnuWorkspaces.DropDownItems.Count - 1; i >= 0; i--)
            {
                var item = MnuWorkspaces.DropDownItems[i];
                if (item == null)
                {
                    return;
                }

                if (item.Tag is string)
                {
                    MnuWorkspaces.DropDownItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Builds the File and Admin menus. The arrays passed to AddRange fix the display order.
        /// Each item's Name is the application-menu tag prefix plus a Constants key, and each
        /// Command targets this instance with the matching click handler.
        /// </summary>
        private void InitFileMenus()
        {
            MnuFile.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuGoOffline, MnuGoOnline, MnuLockApplication, MnuMyDataSourceInfo, MnuMyAccountInfo, MnuRDMO, MnuRDMOBackup, MnuRefresh, MnuForceRefresh, MnuDataSources, MnuWorkspaces, MnuChangeMasterKey, MnuManagePassword, MnuImport, MnuExport,
                MnuOptions, MnuDefaultSettings, MnuExit
            });

            MnuFile.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.FileMenuNameKey; //"mnuFile"
            MnuFile.Text = UIResources.mnuFile;

            MnuGoOffline.SvgName = SvgNames.GoOffline;
            MnuGoOffline.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.GoOfflineKey; //"GoOffline"
            MnuGoOffline.Text = UIResources.mnuGoOffline;
            // Command pairs this instance as Target with the handler; the same shape is used for
            // every clickable item below.
            MnuGoOffline.Command = new Command { Target = this, Handler = mnuGoOffline_Click };

            MnuGoOnline.SvgName = SvgNames.GoOnline;
            MnuGoOnline.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.GoOnlineKey; //"GoOnline"
            MnuGoOnline.Text = UIResources.mnuGoOnline;
            MnuGoOnline.Command = new Command { Target = this, Handler = mnuGoOnline_Click };

            MnuLockApplication.SvgName = SvgNames.Lock;
            MnuLockApplication.TemplateImage = (IImage)Resources.LockTemplate;
            MnuLockApplication.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.LockApplicationKey; //"LockApplication"
            MnuLockApplication.Text = UIResources.mnuLockApplication;
            MnuLockApplication.Command = new Command { Target = this, Handler = mnuLockApplication_Click };
            // Supplies the same lock-service check as a predicate, alongside the Enabled value
            // that SetFileConstrolStates assigns.
            MnuLockApplication.ShouldEnable = () => Kernel.LockService.CanLockApplication;

            MnuMyDataSourceInfo.SvgName = SvgNames.MyDataSourceInfo;
            MnuMyDataSourceInfo.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.MyDataSourceInfoKey; //"MyDataSourceInfo"
            MnuMyDataSourceInfo.Text = UIResources.mnuMyDataSourceInfo;
            MnuMyDataSourceInfo.Command = new Command { Target = this, Handler = mnuMyDataSourceInfo_Click };

            MnuMyAccountInfo.SvgName = SvgNames.MyAccountInfo;
            MnuMyAccountInfo.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.MyAccountInfoKey; //"mnuMyAccountInfo"
            MnuMyAccountInfo.Text = UIResources.mnuMyAccountInfo;
            // My Account submenu order: the two personal default items, the separator, then the
            // external account items; their states come from SetApplicationControlStates.
            MnuMyAccountInfo.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuMyDefaultCredentials, MnuMyDefaultPrivateKey,
                SepMyAccountInfo,
                MnuDPSCredentialsAccount, MnuKeeperMyAccountSettings, MnuOnePasswordAccountSettings,
                MnuPMProUserSettingsManager, MnuPleasantPasswordServerAccount, MnuSecretServerAccount,
                MnuAuthAnvilPasswordServerAccount, MnuTeamPassSettingsManager, MnuGoogleDriveAccount,
                MnuCyberArkAccount, MnuCyberArkAimAccount
            });

            MnuRefresh.SvgName = SvgNames.Refresh;
            MnuRefresh.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RefreshKey; //"Refresh"
            MnuRefresh.KeyEquivalent = Constants.RefreshKeyEquivalent;
            MnuRefresh.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask; // Must set this everywhere for consistency
            MnuRefresh.Text = UIResources.mnuRefresh;
            MnuRefresh.Command = new Command { Handler = mnuRefresh_Click, Target = this };

            // Marked Alternate, with the same key equivalent as MnuRefresh plus the Option
            // modifier, and placed immediately after it in the File list, so the two items differ
            // only by that modifier.
            MnuForceRefresh.Alternate = true;
            MnuForceRefresh.SvgName = SvgNames.Refresh;
            MnuForceRefresh.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ForceRefreshKey; //"ForceRefresh"
            MnuForceRefresh.KeyEquivalent = Constants.RefreshKeyEquivalent;
            MnuForceRefresh.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.AlternateKeyMask;
            MnuForceRefresh.Text = UIResources.mnuRefresh;
            MnuForceRefresh.Command = new Command { Handler = mnuForceRefresh_Click, Target = this };

            MnuDataSources.SvgName = SvgNames.DataSource;
            MnuDataSources.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DataSourcesKey; //"DataSources"
            MnuDataSources.Text = UIResources.mnuDataSources;
            MnuDataSources.Command = new Command { Target = this, Handler = mnuDataSources_Click };

            MnuChangeMasterKey.SvgName = SvgNames.ChangePassword;
            MnuChangeMasterKey.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ChangeMasterKey;
            MnuChangeMasterKey.Text = UIResources.mnuChangeMasterKey;
            MnuChangeMasterKey.Command = new Command { Target = this, Handler = MnuChangeMasterKey_Click };

            MnuManagePassword.SvgName = SvgNames.ChangePassword;
            MnuManagePassword.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ManagePassword;
            MnuManagePassword.Text = UIResources.mnuManagePassword;
            MnuManagePassword.Command = new Command { Target = this, Handler = MnuManagePassword_Click };

            // The Admin menu is filled here although it is a separate top-level menu, listed last
            // by Menus; the two separators split management items from settings and logs.
            MnuAdmin.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuRootSettings, MnuUsers, MnuLicense, MnuSecurityGroups,
                MnuRepository, MnuRoles, sepAdmin2, MnuSecurityProvider, MnuDatabaseSettings, MnuDataSourcePermissions,
                sepAdmin, MnuViewDeleted, MnuReports, MnuPackDataSource, MnuChangeCurrentPassword
            });

            MnuAdmin.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.AdminMenuNameKey; //"mnuAdmin"
            MnuAdmin.Text = UIResources.mnuAdmin;

            MnuRootSettings.SvgName = SvgNames.Root;
            MnuRootSettings.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RootSettingsKey; //"RootSettings"
            MnuRootSettings.Text = UIResources.mnuRootSettings;
            MnuRootSettings.Command = new Command { Target = this, Handler = mnuRootSettings_Click };

            MnuViewDeleted.SvgName = SvgNames.Trash;
            MnuViewDeleted.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewDeletedKey; //"ViewDeleted"
            MnuViewDeleted.Text = UIResources.mnuViewDeleted;
            MnuViewDeleted.Command = new Command { Target = this, Handler = mnuViewDeleted_Click };

            MnuDatabaseSettings.SvgName = SvgNames.DataSourceSettings;
            MnuDatabaseSettings.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DatabaseSettingsKey; //"DatabaseSettings"
            MnuDatabaseSettings.Text = UIResources.mnuDatabaseSettings;
            MnuDatabaseSettings.Command = new Command { Target = this, Handler = mnuDatabaseSettings_Click };

            MnuDataSourcePermissions.SvgName = SvgNames.DatasourcePermissions;
            MnuDataSourcePermissions.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DataSourcePermissionsKey; //"DataSourcePermissions"
            MnuDataSourcePermissions.Text = UIResources.mnuDataSourcePermissions;
            MnuDataSourcePermissions.Command = new Command { Target = this, Handler = mnuDataSourcePermissions_Click };

            MnuSecurityProvider.SvgName = SvgNames.SecurityProvider;
            MnuSecurityProvider.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.SecurityProviderKey; //"SecurityProvider"
            MnuSecurityProvider.Text = UIResources.mnuSecurityProvider;
            MnuSecurityProvider.Command = new Command { Target = this, Handler = mnuSecurityProvider_Click };

            MnuChangeCurrentPassword.SvgName = SvgNames.ChangePassword;
            MnuChangeCurrentPassword.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ChangeCurrentPasswordKey; //"ChangeCurrentPassword"
            MnuChangeCurrentPassword.Text = UIResources.mnuChangeCurrentPassword;
            MnuChangeCurrentPassword.Command = new Command { Target = this, Handler = mnuChangePassword_Click };

            MnuImport.SvgName = SvgNames.Import;
            MnuImport.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ImportKey; //"Import"
            MnuImport.Text = UIResources.mnuImport;
            // The children come from ImportExportMenuManager, which also sets their states during
            // SetFileConstrolStates.
            MnuImport.DropDownItems.AddRange(ImportExportMenuManager.ImportMenus);

            MnuExport.SvgName = SvgNames.Export;
            MnuExport.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ExportKey; //"Export"
            MnuExport.Text = UIResources.mnuExport;
            MnuExport.DropDownItems.AddRange(ImportExportMenuManager.ExportMenus);

            MnuOptions.SvgName = SvgNames.Options;
            MnuOptions.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.OptionsKey; //"Preferences"
            MnuOptions.Text = UIResources.mnuPreferences;
            MnuOptions.Command = new Command { Target = this, Handler = mnuOptions_Click };

            MnuPMProUserSettingsManager.SvgName = SvgNames.PMPro;
            MnuPMProUserSettingsManager.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.PMProUserSettingsManagerKey; //"PMProUserSettingsManager"
            MnuPMProUserSettingsManager.Text = UIResources.mnuPMProUserSettingsManager;
            MnuPMProUserSettingsManager.Command = new Command { Target = this, Handler = mnuPMProUserSettingsManager_Click };

            MnuTeamPassSettingsManager.SvgName = SvgNames.Teampass;
            MnuTeamPassSettingsManager.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.TeamPassSettingsManagerKey; //"TeamPassSettingsManager"
            MnuTeamPassSettingsManager.Text = UIResources.mnuTeamPass;
            MnuTeamPassSettingsManager.Command = new Command { Target = this, Handler = mnuTeamPassSettingsManager_Click };

            MnuPleasantPasswordServerAccount.SvgName = SvgNames.PleasantPasswordServer;
            MnuPleasantPasswordServerAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.PleasantPasswordServerAccountKey; //"PleasantPasswordServerAccount"
            MnuPleasantPasswordServerAccount.Text = UIResources.mnuPleasantPasswordServer;
            MnuPleasantPasswordServerAccount.Command = new Command { Target = this, Handler = mnuPleasantPasswordServerAccount_Click };

            MnuGoogleDriveAccount.SvgName = SvgNames.GoogleDrive;
            MnuGoogleDriveAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.GoogleDriveAccountKey; //"GoogleDriveAccount"
            MnuGoogleDriveAccount.Text = UIResources.mnuGoogleDrive;
            MnuGoogleDriveAccount.Command = new Command { Target = this, Handler = mnuGoogleDriveAccount_Click };

            MnuOnePasswordAccountSettings.SvgName = SvgNames.OnePassword;
            MnuOnePasswordAccountSettings.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.OnePasswordKey; //"OnePassword"
            MnuOnePasswordAccountSettings.Text = UIResources.mnuOnePassword;
            MnuOnePasswordAccountSettings.Command = new Command { Target = this, Handler = mnuOnePasswordAccount_Click };

            MnuCyberArkAccount.SvgName = SvgNames.CyberArk;
            MnuCyberArkAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.CyberArkKey; //"CyberArk"
            MnuCyberArkAccount.Text = UIResources.mnuCyberArk;
            MnuCyberArkAccount.Command = new Command { Target = this, Handler = mnuCyberArkAccount_Click };

            MnuDPSCredentialsAccount.SvgName = SvgNames.DPS;
            MnuDPSCredentialsAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DPSCredentialsKey; //"DPSCredentials"
            MnuDPSCredentialsAccount.Text = UIResources.mnuDaldevelPasswordServer;
            MnuDPSCredentialsAccount.Command = new Command { Target = this, Handler = mnuDPSCredentialsAccount_Click };

            MnuCyberArkAimAccount.SvgName = SvgNames.CyberArkAim;
            MnuCyberArkAimAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.CyberArkAimKey; //"CyberArkAim"
            MnuCyberArkAimAccount.Text = UIResources.mnuCyberArkAim;
            MnuCyberArkAimAccount.Command = new Command { Target = this, Handler = mnuCyberArkAimAccount_Click };

            MnuKeeperMyAccountSettings.SvgName = SvgNames.Keeper;
            MnuKeeperMyAccountSettings.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.KeeperMyAccountSettingsKey; //"KeeperMyAccountSettings"
            MnuKeeperMyAccountSettings.Text = UIResources.mnuKeeper;
            MnuKeeperMyAccountSettings.Command = new Command { Target = this, Handler = mnuKeeperMyAccountSettings_Click };

            MnuSecretServerAccount.SvgName = SvgNames.SecretServer;
            MnuSecretServerAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.SecretServerAccountKey; //"SecretServerAccount"
            MnuSecretServerAccount.Text = UIResources.mnuSecretServer;
            MnuSecretServerAccount.Command = new Command { Target = this, Handler = mnuSecretServerAccount_Click };

            MnuAuthAnvilPasswordServerAccount.SvgName = SvgNames.AuthAnvil;
            MnuAuthAnvilPasswordServerAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.AuthAnvilPasswordServerAccountKey; //"AuthAnvilPasswordServerAccount"
            MnuAuthAnvilPasswordServerAccount.Text = UIResources.mnuAuthAnvilPasswordServer;
            MnuAuthAnvilPasswordServerAccount.Command = new Command { Target = this, Handler = mnuAuthAnvilPasswordServerAccount_Click };

            // Default settings submenu: Templates, a separator, then the session, credential and
            // group type templates.
            MnuDefaultSettings.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DefaultSettingsKey; //"DefaultSettings"
            MnuDefaultSettings.Text = UIResources.gbDefaultSettings;
            MnuDefaultSettings.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuTemplates, sepDefaultTemplates,
                MnuDefaultSessionTypeTemplates, MnuDefaultCredentialTypeTemplates, MnuDefaultGroupTypeTemplates
            });

            MnuTemplates.SvgName = SvgNames.Template;
            MnuTemplates.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.TemplatesKey; //"Templates"
            MnuTemplates.Text = UIResources.mnuTemplates;
            MnuTemplates.Command = new Command { Target = this, Handler = mnuTemplates_Click };
            MnuDefaultSessionTypeTemplates.SvgName = SvgNames.Session;
            MnuDefaultSessionTypeTemplates.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DefaultSessionTypeTemplatesKey; //"DefaultSessionTypeTemplates"
            MnuDefaultSessionTypeTemplates.Text = UIResources.mnuDefaultSessionTypeTemplates;
            MnuDefaultSessionTypeTemplates.TextRibbon = BusinessResources.ConnectionType_Session;
            MnuDefaultSessionTypeTemplates.Command = new Command { Target = this, Handler = mnuDefaultSessionTypeTemplates_Click };

            MnuDefaultCredentialTypeTemplates.SvgName = SvgNames.Credentials;
            MnuDefaultCredentialTypeTemplates.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DefaultCredentialTypeTemplatesKey; //"DefaultCredentialTypeTemplates"
            MnuDefaultCredentialTypeTemplates.Text = UIResources.mnuDefaultCredentialTypeTemplates;
            MnuDefaultCredentialTypeTemplates.TextRibbon = BusinessResources.ConnectionType_Credential;
            MnuDefaultCredentialTypeTemplates.Command = new Command { Target = this, Handler = mnuDefaultCredentialTypeTemplates_Click };

            MnuDefaultGroupTypeTemplates.SvgName = SvgNames.Group;
            MnuDefaultGroupTypeTemplates.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.DefaultGroupTypeTemplatesKey; //"DefaultGroupTypeTemplates"
            MnuDefaultGroupTypeTemplates.Text = UIResources.mnuDefaultGroupTypeTemplates;
            MnuDefaultGroupTypeTemplates.TextRibbon = BusinessResources.ConnectionType_Group;
            MnuDefaultGroupTypeTemplates.Command = new Command { Target = this, Handler = mnuDefaultGroupTypeTemplates_Click };

            MnuMyDefaultCredentials.SvgName = SvgNames.MyPersonalCredentials;
            MnuMyDefaultCredentials.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.MyDefaultCredentials; //"MyDefaultCredentials"
            MnuMyDefaultCredentials.Text = UIResources.mnuDefaultCredentials;
            MnuMyDefaultCredentials.Command = new Command { Target = this, Handler = mnuMyDefaultCredentials_Click };

            MnuMyDefaultPrivateKey.SvgName = SvgNames.MyPersonalPrivateKey;
            MnuMyDefaultPrivateKey.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.MyDefaultPrivateKey; //"MyDefaultPrivateKey"
            MnuMyDefaultPrivateKey.Text = UIResources.mnuDefaultPrivateKey;
            MnuMyDefaultPrivateKey.Command = new Command { Target = this, Handler = mnuMyDefaultPrivateKey_Click };

            MnuExit.SvgName = SvgNames.Exit;
            MnuExit.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ExitKey; //"Exit"
            MnuExit.Text = UIResources.mnuQuit;
            // CanLock is set to false here and on About, the support item, its email and forum
            // children, and the home page; every other item keeps its default.
            MnuExit.CanLock = false;
            MnuExit.Command = new Command { Target = this, Handler = mnuExit_Click };

            MnuUsers.SvgName = SvgNames.User;
            MnuUsers.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.UsersKey; //"Users"
            MnuUsers.Text = UIResources.mnuUsers;
            MnuUsers.Command = new Command { Target = this, Handler = mnuUsers_Click };

            MnuLicense.SvgName = SvgNames.RegisterVersion;
            MnuLicense.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.LicenseManagerKey; //"LicenseManager"
            MnuLicense.Text = UIResources.gbLicense;
            MnuLicense.Command = new Command { Target = this, Handler = MnuLicense_Click };

            MnuReports.SvgName = SvgNames.Report;
            MnuReports.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ReportsKey; //"Reports"
            MnuReports.Text = UIResources.mnuReports;
            MnuReports.Command = new Command { Target = this, Handler = mnuReports_Click };

            MnuPackDataSource.SvgName = SvgNames.PackDataSource;
            MnuPackDataSource.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.PackDataSourceKey; //"PackDataSource"
            MnuPackDataSource.Text = UIResources.mnuPackDataSource;
            MnuPackDataSource.Command = new Command { Target = this, Handler = mnuPackDataSource_Click };

            MnuSecurityGroups.SvgName = SvgNames.SecurityGroup;
            MnuSecurityGroups.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.SecurityGroupsKey; //"SecurityGroups"
            MnuSecurityGroups.Text = UIResources.mnuSecurityGroups;
            MnuSecurityGroups.Command = new Command { Target = this, Handler = mnuSecurityGroups_Click };

            MnuRepository.SvgName = SvgNames.Repository;
            MnuRepository.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RepositoryKey; //"Repository"
            MnuRepository.Text = UIResources.mnuRepositories;
            MnuRepository.Command = new Command { Target = this, Handler = mnuRepository_Click };

            MnuRoles.SvgName = SvgNames.Roles;
            MnuRoles.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RoleKey; //"Roles"
            MnuRoles.Text = UIResources.mnuRoles;
            MnuRoles.Command = new Command { Target = this, Handler = mnuRoles_Click };
        }

        /// <summary>
        /// Builds the Help menu and its Support submenu. Support holds email, forum, change
        /// history, diagnostic and profiler. MnuExtensionsManager is configured here too, although
        /// it is placed in the Tools menu by InitToolsMenus; both run in the constructor before any
        /// state refresh.
        /// </summary>
        private void InitHelpMenus()
        {
            MnuHelp.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuHelpOnline,
                MnuHomePage, MnuViewLog, MnuViewSessionLogs, MnuSupport, MnuRegisterVersion, MnuCheckVersion, MnuAbout
            });

            MnuHelp.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.HelpMenuNameKey; //"mnuHelp"
            MnuHelp.Text = UIResources.mnuHelp;

            MnuHelpOnline.SvgName = SvgNames.Help;
            MnuHelpOnline.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.HelpKey; //"Help"
            MnuHelpOnline.Text = UIResources.mnuHelpOnline;
            MnuHelpOnline.Command = new Command { Handler = mnuHelpOnlineOnClick, Target = this };
            // Only a key equivalent is set here; no modifier mask is assigned, unlike the refresh
            // items.
            MnuHelpOnline.KeyEquivalent = Constants.OpenHelpKeyEquivalent;

            MnuHomePage.SvgName = SvgNames.Home;
            MnuHomePage.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.HomePageKey; //"HomePage"
            // The website label is a format string filled with the application name at
            // construction time.
            MnuHomePage.Text = string.Format(UIResources.mnuVisitWebsite, ApplicationManager.ApplicationName);
            MnuHomePage.TextRibbon = UIResources.mnuHomePage;
            MnuHomePage.CanLock = false;
            MnuHomePage.Command = new Command { Target = this, Handler = mnuHomePage_Click };

            MnuEmailSupport.SvgName = SvgNames.Mail;
            MnuEmailSupport.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.EmailSupportKey; //"EmailSupport"
            MnuEmailSupport.Text = UIResources.mnuSubmitTicket;
            MnuEmailSupport.Command = new Command { Target = this, Handler = mnuEmailSupport_Click };
            MnuEmailSupport.CanLock = false;
            // Enabled is set at construction and again in SetHelpControlStates, so the item is
            // usable before the first refresh.
            MnuEmailSupport.Enabled = true;

            MnuForum.SvgName = SvgNames.Forum;
            MnuForum.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ForumKey; //"Forum"
            MnuForum.Text = UIResources.mnuForum;
            MnuForum.CanLock = false;
            MnuForum.Command = new Command { Target = this, Handler = mnuForum_Click };

            MnuChangeHistory.SvgName = SvgNames.ChangeHistory;
            MnuChangeHistory.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ChangeHistoryKey; //"ChangeHistory"
            MnuChangeHistory.Text = UIResources.mnuChangeHistory;
            MnuChangeHistory.Command = new Command { Target = this, Handler = mnuChangeHistory_Click };

            MnuDiagnostic.SvgName = SvgNames.Diagnostic;
            MnuDiagnostic.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ApplicationDiagnosticKey; //"ApplicationDiagnostic"
            MnuDiagnostic.Text = UIResources.mnuDiagnostic;
            MnuDiagnostic.Command = new Command { Target = this, Handler = mnuDiagnostic_Click };

            MnuProfiler.SvgName = SvgNames.Profiler;
            MnuProfiler.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ProfilerKey; //"Profiler"
            MnuProfiler.Text = UIResources.mnuProfiler;
            MnuProfiler.Command = new Command { Target = this, Handler = mnuProfiler_Click };

            MnuSupport.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.SupportKey; //"Support"
            MnuSupport.Text = UIResources.mnuSupport;
            MnuSupport.CanLock = false;
            // The Support submenu nests these items, so they appear one level below Help rather
            // than in the Help list itself.
            MnuSupport.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuEmailSupport,
                MnuForum, MnuChangeHistory, MnuDiagnostic, MnuProfiler
            });

            MnuExtensionsManager.SvgName = SvgNames.ExtensionManager;
            MnuExtensionsManager.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ExtensionsManager; //"ExtensionsManagier"
            MnuExtensionsManager.Text = UIResources.mnuExtensionsManager;
            MnuExtensionsManager.Command = new Command { Target = this, Handler = mnuExtensionsManager_Click };

            MnuViewLog.SvgName = SvgNames.ViewApplicationLog;
            MnuViewLog.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewLogKey; //"ViewLog"
            MnuViewLog.Text = UIResources.mnuViewLog;
            MnuViewLog.Command = new Command { Target = this, Handler = mnuViewLog_Click };

            MnuViewSessionLogs.SvgName = SvgNames.SessionInfo;
            MnuViewSessionLogs.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewSessionLogsKey; //"ViewSessionLogs"
            MnuViewSessionLogs.Text = UIResources.mnuViewSessionLogs;
            MnuViewSessionLogs.Command = new Command { Target = this, Handler = mnuViewSessionLogs_Click };

            MnuRegisterVersion.SvgName = SvgNames.RegisterVersion;
            MnuRegisterVersion.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RegisterVersionKey; //"RegisterVersion"
            MnuRegisterVersion.Text = UIResources.mnuRegisterVersion;
            MnuRegisterVersion.Command = new Command { Target = this, Handler = mnuRegisterVersion_Click };

            MnuCheckVersion.SvgName = SvgNames.CheckVersion;
            MnuCheckVersion.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.CheckVersionKey; //"CheckVersion"
            MnuCheckVersion.Text = UIResources.mnuCheckVersion;
            MnuCheckVersion.Command = new Command { Target = this, Handler = mnuCheckVersion_Click };

            MnuAbout.SvgName = SvgNames.Information;
            MnuAbout.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.AboutKey; //"About"
            MnuAbout.Text = UIResources.mnuAbout;
            MnuAbout.CanLock = false;
            MnuAbout.Command = new Command { Target = this, Handler = mnuAbout_Click };
        }

        /// <summary>
        /// Builds the backup submenu: login, logout, the subscription item, a separator, then
        /// execute, history and restore. Visibility is left to SetFileConstrolStates. The backup
        /// login and logout reuse the RDMO login and logout actions through their own handlers.
        /// </summary>
        private void InitRDMOBackupMenus()
        {
            MnuRDMOBackup.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackup; //"RDMOBackup"
            MnuRDMOBackup.Text = UIResources.mnuRDMOBackup;
            MnuRDMOBackup.SvgName = SvgNames.Backup;
            MnuRDMOBackup.DropDownItems.AddRange(new[]
            {
				MnuRDMOBackupLogin, MnuRDMOBackupLogout, MnuRDMOBackupViewSubscription, SepRDMOBackup, MnuRDMOBackupExecute, MnuRDMOBackupViewHistory, MnuRDMOBackupRestore
			});

			MnuRDMOBackupLogin.SvgName = SvgNames.Login;
			MnuRDMOBackupLogin.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupLogin; //"RDMOBackupLogin"
			MnuRDMOBackupLogin.Text = UIResources.mnuRDMOLogin;
			MnuRDMOBackupLogin.Command = new Command { Target = this, Handler = MnuRdmoLoginOnClick };
			MnuRDMOBackupLogout.SvgName = SvgNames.LogOff;
			MnuRDMOBackupLogout.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupLogout; //"RDMOBackupLogout"
			MnuRDMOBackupLogout.Text = UIResources.mnuRDMOLogout;
			MnuRDMOBackupLogout.Command = new Command { Target = this, Handler = MnuRdmoLogoutOnClick };

			MnuRDMOBackupViewSubscription.SvgName = SvgNames.RDMOBackupInfo;
			MnuRDMOBackupViewSubscription.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupViewSubscription; //"RDMOBackupViewSubscription"
			MnuRDMOBackupViewSubscription.Text = UIResources.mnuRDMOBackupViewSubscription;
			MnuRDMOBackupViewSubscription.Command = new Command { Target = this, Handler = MnuRDMOBackupViewSubscriptionOnClick };
			MnuRDMOBackupRestore.SvgName = SvgNames.RDMOBackupRestore;
			MnuRDMOBackupRestore.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupRestore; //"RDMOBackupRestore"
			MnuRDMOBackupRestore.Text = UIResources.mnuRDMOBackupRestore;
			MnuRDMOBackupRestore.Command = new Command { Target = this, Handler = MnuRDMOBackupRestoreOnClick };
			MnuRDMOBackupExecute.SvgName = SvgNames.RDMOBackupExecute;
			MnuRDMOBackupExecute.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupExecute; //"RDMOBackupExecute"
			MnuRDMOBackupExecute.Text = UIResources.mnuRDMOBackupExecute;
			MnuRDMOBackupExecute.Command = new Command { Target = this, Handler = MnuRDMOBackupExecuteOnClick };
			MnuRDMOBackupViewHistory.SvgName = SvgNames.RDMOBackupHistory;
			MnuRDMOBackupViewHistory.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupViewHistory; //"RDMOBackupViewHistory"
			MnuRDMOBackupViewHistory.Text = UIResources.mnuRDMOBackupViewHistory;
			MnuRDMOBackupViewHistory.Command = new Command { Target = this, Handler = MnuRdmoBackupViewHistoryOnClick };

			// Prepends the account email row, name row and a separator to the list just built.
			EnrichRDMOBackupMenu();
		}

		/// <summary>
		/// Builds the RDMO submenu: login and logout, a separator, then create and edit account,
		/// before enrichment adds account rows and automatic sign-in.
		/// </summary>
		private void InitRDMOMenus()
		{
			MnuRDMO.DropDownItems.AddRange(new[]
			{
				MnuRDMOLogin, MnuRDMOLogout, sepRDMO, MnuRDMOCreateAccount, MnuRDMOEditAccount
			});

			MnuRDMO.SvgName = SvgNames.Cloud;
			MnuRDMO.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOMenuKey; //"RDMO"
			MnuRDMO.Text = UIResources.mnuRDMO;

			MnuRDMOLogin.SvgName = SvgNames.Login;
			MnuRDMOLogin.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOLoginMenuKey; //"RDMOLogin"
			MnuRDMOLogin.Text = UIResources.mnuRDMOLogin;
			MnuRDMOLogin.Command = new Command { Target = this, Handler = MnuRdmoLoginOnClick };

			MnuRDMOLogout.SvgName = SvgNames.LogOff;
			MnuRDMOLogout.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOLogoutMenuKey; //"RDMOLogout"
			MnuRDMOLogout.Text = UIResources.mnuRDMOLogout;
			MnuRDMOLogout.Command = new Command { Target = this, Handler = MnuRDMOLogoutOnClick };

			MnuRDMOCreateAccount.SvgName = SvgNames.CloudCreateAccount;
			MnuRDMOCreateAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOCreateAccountMenuKey; //"RDMOCreateAccount"
			MnuRDMOCreateAccount.Text = UIResources.mnuRDMOCreateAccount;
			MnuRDMOCreateAccount.Command = new Command { Target = this, Handler = MnuRDMOCreateAccountOnClick };

			MnuRDMOEditAccount.SvgName = SvgNames.CloudEditAccount;
			MnuRDMOEditAccount.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOEditAccountMenuKey; //"RDMOEditAccount"
			MnuRDMOEditAccount.Text = UIResources.mnuRDMOEditAccount;
			MnuRDMOEditAccount.Command = new Command { Target = this, Handler = MnuRDMOEditAccountOnClick };

			// Must run after AddRange: enrichment puts account rows before the current items and
			// the automatic sign-in item after them, so calling it first would leave the login
			// items after automatic sign-in.
			EnrichRDMOMenu();
		}

		/// <summary>
		/// Builds the Tools menu in the order extensions manager, password generator, password
		/// analyzer, inventory and terminal playback; Tools is shown only for the application kind
		/// tested in SetToolsControlStates.
		/// </summary>
		private void InitToolsMenus()
        {
            MnuTools.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuExtensionsManager, MnuPasswordGenerator, MnuPasswordAnalyzer, MnuMyInventory, MnuTrpPlayer
            });

            MnuTools.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ToolsMenuNameKey; //"mnuTools"
            MnuTools.Text = UIResources.mnuTools;

            MnuPasswordGenerator.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.PasswordGeneratorKey; //"PasswordGenerator"
            MnuPasswordGenerator.SvgName = SvgNames.PasswordGenerator;
            MnuPasswordGenerator.Text = UIResources.mnuPasswordGenerator;
            MnuPasswordGenerator.Command = new Command { Target = this, Handler = mnuPasswordGenerator_Click };

            MnuPasswordAnalyzer.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.PasswordAnalyzerKey; //"PasswordAnalyzer"
            MnuPasswordAnalyzer.SvgName = SvgNames.PasswordAnalyser;
            MnuPasswordAnalyzer.Text = UIResources.mnuPasswordAnalyzer;
            MnuPasswordAnalyzer.Command = new Command { Target = this, Handler = mnuPasswordAnalyzer_Click };

            MnuMyInventory.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.MyInventoryKey; //"MyInventory"
            MnuMyInventory.SvgName = SvgNames.InventoryReport;
            MnuMyInventory.Text = UIResources.mnuMyInventory;
            MnuMyInventory.Command = new Command { Target = this, Handler = MnuMyInventory_Click };

            MnuTrpPlayer.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.TrpPlayer; //"TrpPlayer"
            MnuTrpPlayer.SvgName = SvgNames.TerminalPlaybackTRP;
            MnuTrpPlayer.Text = UIResources.mnuTerminalPlaybackTRP;
            MnuTrpPlayer.Command = new Command { Target = this, Handler = MnuTrpPlayer_Click };
        }

        /// <summary>
        /// Builds the View menu with two separators: one after quick connect, one before the layout
        /// toggles. An inline new ToolStripSeparator is used for the second because no state setter
        /// refers to it.
        /// </summary>
        private void InitViewMenus()
        {
            MnuView.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuAllConnection, MnuPersonalConnection, MnuOpenedConnection, MnuOpenedConnectionLocal, MnuOpenedConnectionGlobal, MnuMRUConnection, MnuFavoriteConnection, MnuViewCredentials,
                MnuViewPlayList, MnuQuickConnect, toolStripSeparator1, MnuViewConnectionLogLocal, MnuViewConnectionLogGlobal, MnuViewTodoGlobal, MnuAdvancedSearch, MnuMultiVaultAdvancedSearch,
                MnuFilterFocus, MnuFilterSearch, new ToolStripSeparator(), MnuToggleNavigation, MnuToggleDashboard, MnuToggleDetails
            });
            MnuView.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewMenuNameKey; //"mnuView"
            MnuView.Text = UIResources.mnuView;

            MnuAllConnection.SvgName = SvgNames.Vault;
            MnuAllConnection.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.AllConnectionKey; //"AllConnection"
            MnuAllConnection.Text = UIResources.mnuAllConnection;
            MnuAllConnection.Command = new Command { Target = this, Handler = mnuAllConnection_Click };

            MnuPersonalConnection.SvgName = SvgNames.PersonalConnection;
            MnuPersonalConnection.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix +
                                         Constants.PersonalConnectionKey; //"PersonalConnection"
            MnuPersonalConnection.Text = UIResources.mnuPrivateVault;
            MnuPersonalConnection.Command = new Command { Target = this, Handler = mnuPersonalConnection_Click };

            MnuAdvancedSearch.SvgName = SvgNames.AdvancedSearch;
            // This item's Name uses the view-menu tag prefix, unlike its siblings, which use the
            // application-menu prefix.
            MnuAdvancedSearch.Name = MacModifierConsts.ViewMenuCommandTagPrefix + Constants.ViewAdvancedSearchKey; //"ViewAdvancedSearch"
            MnuAdvancedSearch.Command = new Command { Target = this, Handler = mnuAdvancedSearch_Click };
            MnuAdvancedSearch.Text = UIResources.mnuAdvancedSearch;

            MnuMultiVaultAdvancedSearch.SvgName = SvgNames.MultiVaultAdvancedSearch;
            MnuMultiVaultAdvancedSearch.Name =
                MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.MultiVaultAdvancedSearchKey; //"MultiVaultAdvancedSearch"
            MnuMultiVaultAdvancedSearch.Text = UIResources.mnuMultiVaultAdvancedSearch;
            MnuMultiVaultAdvancedSearch.Command = new Command { Target = this, Handler = mnuMultiVaultAdvancedSearch_Click };

            MnuOpenedConnection.SvgName = SvgNames.Run;
            MnuOpenedConnection.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.OpenedConnectionKey;
            MnuOpenedConnection.Text = UIResources.mnuOpenedConnection;
            MnuOpenedConnection.Command = new Command { Target = this, Handler = mnuOpenedConnection_Click };

            MnuOpenedConnectionLocal.SvgName = SvgNames.Session;
            MnuOpenedConnectionLocal.Name =
                MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.OpenedConnectionLocalKey;
            MnuOpenedConnectionLocal.Text = UIResources.mnuOpenedConnectionLocal;
            MnuOpenedConnectionLocal.Command = new Command { Target = this, Handler = mnuOpenedConnectionLocal_Click };

            MnuOpenedConnectionGlobal.SvgName = SvgNames.DataSource;
            MnuOpenedConnectionGlobal.Name =
                MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.OpenedConnectionGlobalKey;
            MnuOpenedConnectionGlobal.Text = UIResources.mnuOpenedConnectionGlobal;
            MnuOpenedConnectionGlobal.Command = new Command { Target = this, Handler = mnuOpenedConnectionGlobal_Click };

            MnuMRUConnection.SvgName = SvgNames.MRU;
            MnuMRUConnection.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.MRUConnectionKey; //"MRUConnection"
            MnuMRUConnection.Text = UIResources.mnuMRUConnection;
            MnuMRUConnection.Command = new Command { Target = this, Handler = mnuMRUConnection_Click };

            MnuFavoriteConnection.SvgName = SvgNames.Favorites;
            MnuFavoriteConnection.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.FavoriteConnectionKey; //"FavoriteConnection"
            MnuFavoriteConnection.Command = new Command { Target = this, Handler = mnuFavoriteConnection_Click };
            MnuFavoriteConnection.Text = UIResources.mnuFavoriteConnection;

            MnuViewConnectionLogLocal.SvgName = SvgNames.LocalLog;
            MnuViewConnectionLogLocal.Name =
                MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewConnectionLogLocalKey; //"ViewConnectionLogLocal"
            MnuViewConnectionLogLocal.Command = new Command { Target = this, Handler = mnuViewConnectionLogLocal_Click };
            MnuViewConnectionLogLocal.Text = UIResources.mnuViewConnectionLogLocal;
            MnuViewConnectionLogGlobal.SvgName = SvgNames.SharedLog;
            MnuViewConnectionLogGlobal.Name =
                MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewConnectionLogGlobalKey; //"ViewConnectionLogGlobal"
            MnuViewConnectionLogGlobal.Command = new Command { Target = this, Handler = mnuViewConnectionLogGlobal_Click };
            MnuViewConnectionLogGlobal.Text = UIResources.mnuViewConnectionLogGlobal;

            MnuViewCredentials.SvgName = SvgNames.Credentials;
            MnuViewCredentials.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewCredentialsKey; //"ViewCredentials"
            MnuViewCredentials.Text = UIResources.mnuViewCredentials;
            MnuViewCredentials.Command = new Command { Target = this, Handler = mnuViewCredentials_Click };

            MnuViewTodoGlobal.SvgName = SvgNames.Todo;
            MnuViewTodoGlobal.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewTodoGlobalKey; //"ViewTodoGlobal"
            MnuViewTodoGlobal.Command = new Command { Target = this, Handler = mnuViewTodoGlobal_Click };
            MnuViewTodoGlobal.Text = UIResources.mnuViewTodoGlobal;

            MnuViewPlayList.SvgName = SvgNames.PlayList;
            MnuViewPlayList.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ViewPlaylistKey; //"ViewPlaylist"
            MnuViewPlayList.Text = UIResources.mnuPlayList;
            MnuViewPlayList.Command = new Command { Target = this, Handler = mnuViewPlayList_Click };

            MnuFilterFocus.SvgName = SvgNames.Search;
            MnuFilterFocus.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.FilterFocusKey; //"FilterFocus"
            MnuFilterFocus.Text = UIResources.mnuFilter;
            MnuFilterFocus.Command = new Command { Target = this, Handler = mnuFilterFocus_Click };

            MnuFilterSearch.SvgName = SvgNames.Search;
            MnuFilterSearch.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.FilterSearchKey; //"FilterSearch"
            MnuFilterSearch.Text = UIResources.mnuFilter;
            MnuFilterSearch.Command = new Command { Target = this, Handler = mnuFilterSearch_Click };

            MnuQuickConnect.SvgName = SvgNames.QuickConnect;
            MnuQuickConnect.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.QuickConnectKey; //"QuickConnect"
            MnuQuickConnect.Text = UIResources.mnuTrayiconQuickConnect;
            MnuQuickConnect.Command = new Command { Target = this, Handler = mnuQuickConnect_Click };

            MnuToggleNavigation.SvgName = SvgNames.Navigation;
            MnuToggleNavigation.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ToggleNavigation; //"ToggleNavigation"
            MnuToggleNavigation.TemplateImage = (IImage)Resources.NavigationTemplate;
            // The navigation text is set once to the hide label and nothing in this class changes
            // it later.
            MnuToggleNavigation.Text = UIResources.mnuHideNavigation;
            MnuToggleNavigation.TextRibbon = UIResources.butNavigation;
            MnuToggleNavigation.Command = new Command { Handler = MnuToggleNavigationClick, Target = this };

            MnuToggleDetails.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ToggleDetails; //"ToggleDetails"
            // The initial details text follows HideDetailsPanel; SetViewControlStates and
            // MnuToggleDetailsClick reapply the same rule later.
            if (OptionManager.Options.HideDetailsPanel)
                MnuToggleDetails.Text = UIResources.mnuShowDetails;
            else
                MnuToggleDetails.Text = UIResources.mnuHideDetails;
            MnuToggleDetails.TemplateImage = (IImage)Resources.DetailsToggleTemplate;
            MnuToggleDetails.Command = new Command { Handler = MnuToggleDetailsClick, Target = this };

            MnuToggleDashboard.SvgName = SvgNames.Dashboard;
            MnuToggleDashboard.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ToggleDashboard; //"ToggleDashboard"
            // The dashboard text is chosen once from ShowDashboardSectionPane.
            if (OptionManager.Options.ShowDashboardSectionPane)
                MnuToggleDashboard.Text = UIResources.mnuHideDashboard;
            else
                MnuToggleDashboard.Text = UIResources.mnuShowDashboard;
            MnuToggleDashboard.TextRibbon = UIResources.butDashboard;
            MnuToggleDashboard.Command = new Command { Handler = MnuToggleDashboardClick, Target = this };
        }

        /// <summary>
        /// Builds the Window menu: reset layout, close current, close all. It is not included in
        /// Menus.
        /// </summary>
        private void InitWindowMenus()
        {
            MnuWindow.DropDownItems.AddRange(new IToolStripMenuItem[]
            {
                MnuResetLayout,
                MnuCloseCurrent,
                MnuCloseAll
            });

            MnuWindow.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.WindowMenuNameKey; //"mnuWindow"
            MnuWindow.Text = UIResources.mnuWindow;


            MnuCloseCurrent.SvgName = SvgNames.Close;
            // Both close items use the edit-menu tag prefix instead of the application-menu
            // prefix.
            MnuCloseCurrent.Name = MacModifierConsts.MacEditMenuCommandTagPrefix + Constants.CloseCurrentKey; //"CloseCurrent"
            MnuCloseCurrent.Text = UIResources.mnuCloseCurrent;
            MnuCloseCurrent.Command = new Command { Target = this, Handler = mnuCloseCurrent_Click };

            MnuCloseAll.SvgName = SvgNames.CloseAll;
            MnuCloseAll.Name = MacModifierConsts.MacEditMenuCommandTagPrefix + Constants.CloseAllKey; //"CloseAll"
            MnuCloseAll.Text = UIResources.mnuCloseAll;
            MnuCloseAll.Command = new Command { Target = this, Handler = mnuCloseAll_Click };

            MnuResetLayout.SvgName = SvgNames.ResetLayout;
            MnuResetLayout.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.ResetLayoutKey; //"ResetLayout"
            MnuResetLayout.Text = UIResources.mnuResetLayout;
            MnuResetLayout.Command = new Command { Target = this, Handler = mnuResetLayout_Click };
        }

        /// <summary>
        /// Sets up the fixed Create and Manage entries and subscribes to the submenu update event,
        /// so that the list is rebuilt lazily through RefreshWorkspaces when the submenu needs
        /// updating.
        /// </summary>
        private void InitWorkspacesMenus()
        {
            MnuWorkspaces.SvgName = SvgNames.Layout;
            MnuWorkspaces.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.WorkspacesKey; //"Workspaces"
            MnuWorkspaces.Text = UIResources.mnuWorkspaces;
            MnuWorkspaces.DropDownItems.AddRange(new IToolStripMenuItem[] {MnuWorkspacesCreate, MnuWorkspacesManage});
            MnuWorkspaces.SubMenuWillNeedsUpdate += MnuWorkspacesSubMenuWillNeedsUpdate;

            MnuWorkspacesCreate.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.WorkspacesCreateKey; //"WorkspacesCreate"
            MnuWorkspacesCreate.Text = UIResources.mnuNewWorkspace;
            MnuWorkspacesCreate.Command = new Command {Target = this, Handler = MnuWorkspacesCreateClick};

            MnuWorkspacesManage.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.WorkspacesManageKey; //"WorkspacesManage"
            MnuWorkspacesManage.Text = UIResources.mnuWorkspacesWithEllipsis;
            MnuWorkspacesManage.Command = new Command {Target = this, Handler = MnuWorkspacesManageClick};
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            ActionManager.ShowAbout();
        }

        private void mnuAdvancedSearch_Click(object sender, EventArgs e)
        {
            ActionManager.ShowAdvancedSearch();
        }

        private void mnuAllConnection_Click(object sender, EventArgs e)
        {
            // Changing ViewMode is what the next SetViewControlStates reads to move the Checked
            // mark.
            ViewController.ViewMode = ViewMode.All;
        }

        private void mnuAuthAnvilPasswordServerAccount_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogResult result = DialogHelper.RunSheetForController(new AuthAnvilPasswordServerMyAccountSettingsViewController());
        }

        /// <summary>
        /// Unlike most other account items, no ValidateEnterprise call comes first here; the result
        /// of the settings call is not used.
        /// </summary>
        private void mnuOnePasswordAccount_Click(object sender, EventArgs eventArgs)
        {
            var result = UIService.ShowOnePasswordMyAccountSettings();
        }

        private void MnuChangeMasterKey_Click(object sender, EventArgs eventArgs)
        {
            // The result of ChangeMasterKey is not used.
            var result = ActionManager.ChangeMasterKey();
        }

        /// <summary>
        /// Returns when security management is unavailable or the connection data source's security
        /// does not allow password changes. The sheet is built from DataSourceManager's data source
        /// security, and its result is not used.
        /// </summary>
        private void mnuChangePassword_Click(object sender, EventArgs e)
        {
            if (!SecurityService.HasSecurityManagement() || !ConnectionManager.DataSource.Security.IsChangePasswordAllowed)
            {
                return;
            }

            DialogResult result = DialogHelper.RunSheetForController(new ChangePasswordViewController(DataSourceManager.DataSource.Security));
        }

        private void mnuCloseAll_Click(object sender, EventArgs e)
        {
            EmbeddedViewManager.CloseAllEmbeddedView();
        }

        private void mnuCloseCurrent_Click(object sender, EventArgs e)
        {
            // Passes the active MDI child through an as-cast to IFormConnectionContainer.
            EmbeddedViewManager.Close(EmbeddedViewManager.ActiveMdiChild as IFormConnectionContainer);
        }

        private void mnuDatabaseSettings_Click(object sender, EventArgs e)
        {
            ActionManager.EditDataSourceSettings();
        }

        private void mnuDataSourcePermissions_Click(object sender, EventArgs e)
        {
            ActionManager.EditDataSourcePermissions();
        }

        private void mnuDataSources_Click(object sender, EventArgs e)
        {
            ActionManager.EditDataSource();
        }

        private void mnuDefaultCredentialTypeTemplates_Click(object sender, EventArgs e)
        {
            ActionManager.EditDefaultCredentialTypeTemplates();
        }

        private void mnuDefaultGroupTypeTemplates_Click(object sender, EventArgs e)
        {
            ActionManager.EditDefaultGroupTypeTemplates();
        }

        private void mnuDefaultSessionTypeTemplates_Click(object sender, EventArgs e)
        {
            ActionManager.EditDefaultSessionTypeTemplates();
        }

        private void mnuDiagnostic_Click(object sender, EventArgs e)
        {
            SupportManager.SendDiagnostic();
        }

        /// <summary>
        /// Opens a ticket with the default product feedback tag and thanks the user only when
        /// OpenTicket returns true.
        /// </summary>
        private void mnuEmailSupport_Click(object sender, EventArgs e)
        {
            if (RDMOManager.OpenTicket(Constants.DefaultProductFeedbackTag))
            {
                UIService.Dialogs.ShowMessage(MsgResources.YourTicketHasBeenSubmittedThankYou);
            }
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            ActionManager.ExitApplication();
        }

        private void mnuExtensionsManager_Click(object sender, EventArgs e)
        {
            // The using block disposes the controller after the sheet returns.
            using (var viewController = new ExtensionsManagerViewController())
                DialogHelper.RunSheetForController(viewController);
        }

        private void mnuFavoriteConnection_Click(object sender, EventArgs e)
        {
            // Sets the Favorite view mode; the favorite item's Checked mark comes from
            // FavoriteManager.IsCurrent rather than from ViewMode.
            ViewController.ViewMode = ViewMode.Favorite;
        }

        /// <summary>
        /// Focuses the main form's filter when it can take focus; otherwise it falls back to the
        /// filter prompt, which is also what MnuFilterSearch always shows.
        /// </summary>
        private void mnuFilterFocus_Click(object sender, EventArgs e)
        {
            if (!MainForm.CanFocusFilter())
            {
                FilterPromptHelper.ShowFilterPrompt(true);
            }
            else
            {
                MainForm.FocusFilter();
            }
        }

        private void mnuFilterSearch_Click(object sender, EventArgs e)
        {
            FilterPromptHelper.ShowFilterPrompt(true);
        }

        private void mnuForceRefresh_Click(object sender, EventArgs e)
        {
            // Uses a different argument set than the plain refresh, which passes none.
            ActionManager.RefreshConnections(false, false, true);
        }

        private void mnuForum_Click(object sender, EventArgs e)
        {
            ActionManager.ShowForum();
        }

        private void mnuGoOffline_Click(object sender, EventArgs e)
        {
            // Takes the current connection data source offline; SetFileConstrolStates then swaps
            // the GoOffline and GoOnline items on its next run.
            OfflineService.GoOffline(ConnectionManager.DataSource);
        }

        private void mnuGoOnline_Click(object sender, EventArgs e)
        {
            OfflineService.GoOnline();
        }

        private void mnuHelpOnlineOnClick(object sender, EventArgs eventArgs)
        {
            ActionManager.ShowHelp();
        }

        private void mnuHomePage_Click(object sender, EventArgs e)
        {
            ActionManager.ShowHome();
        }

        private void mnuLockApplication_Click(object sender, EventArgs e)
        {
            Kernel.LockService.Lock(true);
        }

        private void MnuManagePassword_Click(object sender, EventArgs eventArgs)
        {
            SQLiteConnectionDataSource.ManagePassword(ConnectionManager.DataSource);
        }

        private void mnuMRUConnection_Click(object sender, EventArgs e)
        {
            ViewController.ViewMode = ViewMode.MRU;
        }

        private void mnuMultiVaultAdvancedSearch_Click(object sender, EventArgs e)
        {
            ActionManager.ShowMultiVaultAdvancedSearch();
        }

        /// <summary>
        /// Opens an embedded data source information view. It returns when there is no data source.
        /// When the data source supports HTML info and the view has a toolbar, it adds refresh,
        /// mail and print buttons; otherwise it hides the toolbar. The view opens with the data
        /// source's small image.
        /// </summary>
        private void mnuMyDataSourceInfo_Click(object sender, EventArgs e)
        {
            if (ConnectionManager.DataSource == null)
            {
                return;
            }

            // CreateController's result is used when it is an IEmbeddedView, otherwise a default
            // controller is built. dataSourceInfoViewController is null whenever the view is not a
            // DataSourceInfoViewController, and every step below checks for that.
            var view = DataSourceInfoView.CreateController(ConnectionManager.DataSource) as IEmbeddedView ?? new DefaultDataSourceInfoViewController(ConnectionManager.DataSource);
            var dataSourceInfoViewController = view as DataSourceInfoViewController;

            if (ConnectionManager.DataSource.SupportDataSourceInfoHtml)
            {
                // Declared before the handlers so the DataSourceChanged lambda can capture them;
                // they stay null when no toolbar exists, hence the null checks there.
                NSButton refreshButton = null;
                NSButton mailButton = null;
                NSButton printButton = null;

                // Local function used as the refresh button handler; it only refreshes when the
                // typed controller exists.
                void refreshActionClicked(object refreshSender, EventArgs args)
                {
                    if (dataSourceInfoViewController == null)
                    {
                        return;
                    }

                    dataSourceInfoViewController.RefreshInformation();
                }

                if (dataSourceInfoViewController != null)
                {
                    if (dataSourceInfoViewController.Toolbar != null)
                    {
                        refreshButton = dataSourceInfoViewController.Toolbar.AddActionButton(refreshActionClicked,
                            NSImage.ImageNamed(Constants.RefreshActionImage),
                            UIResources.butRefresh);

                        mailButton = dataSourceInfoViewController.Toolbar.AddActionButton((mailSender, args) =>
                        {
                            // The export always reads ConnectionManager.DataSource at click time,
                            // not the data source the view was opened with; an empty or null
                            // export sends nothing.
                            var info = DataSourceInformationManager.Export(ConnectionManager.DataSource);
                            if (string.IsNullOrEmpty(info))
                            {
                                return;
                            }

                            // The exported text becomes the bytes of a single attachment with the
                            // fixed name DataSourceInfo.xml.
                            var bytes = StringUtils.ToBytes(info);

                            var attachments = new List<RDMOEmailAttachment>();
                            attachments.Add(new RDMOEmailAttachment()
                            {
                                Name = "DataSourceInfo.xml",
                                Bytes = bytes
                            });
                            // The thank-you message appears only when SendSupportMessage returns
                            // true.
                            if (RDMOManager.SendSupportMessage(UIResources.mnuMyDataSourceInfo, null, true, attachments))
                            {
                                UIService.Dialogs.ShowMessage(MsgResources.YourDataSourceInformationHasBeenSentForAnalysisThankYou);
                            }
                        }, (NSImage)Resources.MailTemplate, UIResources.mnuContactMail);

                        printButton = dataSourceInfoViewController.Toolbar.AddActionButton((printSender, args) =>
                        {
                            var data = DataSourceInformationManager.Export(ConnectionManager.DataSource);
                            if (string.IsNullOrEmpty(data))
                            {
                                return;
                            }

                            // GetTempFileName creates an empty temp file. ChangeExtension only
                            // changes the string, so the data is written to a new file with the
                            // browser extension next to it. The browser result is not used.
                            var fileName = Path.GetTempFileName();
                            fileName = Path.ChangeExtension(fileName, Constants.FileExtensionForOpeningInBrowser);
                            File.WriteAllText(fileName, data, Encoding.UTF8);
                            ConnectionResult result = WebBrowserService.OpenBrowser(fileName);

                        }, (NSImage)Resources.PrinterTemplate, UIResources.lblPrint);
                    }
                }

                if (dataSourceInfoViewController != null)
                {
                    // Keeps the three buttons enabled only while the view shows the current
                    // connection data source. Example: if the current data source changes while
                    // the view is open, ok becomes false and refresh, mail and print are disabled,
                    // since their exports would use the new data source.
                    dataSourceInfoViewController.DataSourceChanged += (a, b) =>
                    {
                        var ok = dataSourceInfoViewController.DataSource == ConnectionManager.DataSource;
                        if (refreshButton != null)
                            refreshButton.Enabled = ok;
                        if (mailButton != null)
                            mailButton.Enabled = ok;
                        if (printButton != null)
                            printButton.Enabled = ok;
                    };
                }
            }
            else
            {
                if (dataSourceInfoViewController != null)
                {
                    if (dataSourceInfoViewController.Toolbar != null)
                        dataSourceInfoViewController.Toolbar.Hidden = true;
                }
            }

            // The returned container is not used.
            var container = EmbeddedViewManager.Open(null, view, false, OpenConnectionMode.Default, false,
                ConnectionManager.DataSource.ImageSmall);
        }

        private void mnuMyDefaultCredentials_Click(object sender, EventArgs e)
        {
            ActionManager.EditMyPersonalCredentials();
        }

        private void mnuMyDefaultPrivateKey_Click(object sender, EventArgs e)
        {
            ActionManager.EditMyPersonalPrivateKey();
        }

        private void MnuMyInventory_Click(object sender, EventArgs e)
        {
            // Starts the inventory report with four empty strings, true, and a new
            // RemoteCommandConnection, using the inventory script name key from Constants.
            SessionToolManager.StartInventoryReport(UIResources.mnuMyInventory, Constants.InventoryScriptnameNameKey,
                string.Empty, string.Empty, string.Empty, string.Empty, true, new RemoteCommandConnection());
        }

        private void mnuOpenedConnection_Click(object sender, EventArgs e)
        {
            ViewController.ViewMode = ViewMode.Sessions;
        }

        private void mnuOpenedConnectionGlobal_Click(object sender, EventArgs e)
        {
            // Sets the opened-session source before switching the view mode, so the switch happens
            // with the chosen source already in place; the local handler below does the same with
            // Local.
            NavigationOpenedSessionsViewController.OpenedConnectionSource = OpenedConnectionSource.Global;
            ViewController.ViewMode = ViewMode.Sessions;
        }

        private void mnuOpenedConnectionLocal_Click(object sender, EventArgs e)
        {
            NavigationOpenedSessionsViewController.OpenedConnectionSource = OpenedConnectionSource.Local;
            ViewController.ViewMode = ViewMode.Sessions;
        }

        private void mnuOptions_Click(object sender, EventArgs e)
        {
            ActionManager.ShowOptions();
        }

        private void mnuPackDataSource_Click(object sender, EventArgs e)
        {
			PackDataSourceManager.ShowPackDataSource();
        }

        private void mnuPasswordAnalyzer_Click(object sender, EventArgs e)
        {
            // The sheet's DialogResult is not used.
            DialogResult result = DialogHelper.RunSheetForController(new PasswordAnalyzerReportViewController());
        }

        private void mnuPersonalConnection_Click(object sender, EventArgs e)
        {
            ViewController.ViewMode = ViewMode.Personnal;
        }

        private void mnuPleasantPasswordServerAccount_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogResult result = DialogHelper.RunSheetForController(new PleasantPasswordServerMyAccountSettingsViewController());
        }

        private void mnuPMProUserSettingsManager_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogHelper.RunSheetForController(new PMProMyAccountSettingsViewController());
        }

        private void mnuProfiler_Click(object sender, EventArgs e)
        {
            ProfileManager.ShowViewer();
        }
        
        private void MnuRDMOBackupExecuteOnClick(object sender, EventArgs e)
        {
			ActionManager.ExecuteBackup();
        }

        private void MnuRDMOBackupRestoreOnClick(object sender, EventArgs e)
        {
	        ActionManager.ShowBackupRestoreWizard();
        }

        private void MnuRdmoBackupViewHistoryOnClick(object sender, EventArgs eventArgs)
        {
            ActionManager.ShowBackupHistory();
        }

        private void MnuRDMOBackupViewSubscriptionOnClick(object sender, EventArgs e)
        {
	        ActionManager.ViewBackupSubscription();
        }

        private void MnuRDMOCreateAccountOnClick(object sender, EventArgs e)
        {
	        ActionManager.CreateRDMOAccount();
        }

        private void MnuRDMOEditAccountOnClick(object sender, EventArgs e)
        {
	        ActionManager.RDMOEditAccount();
        }

        /// <summary>
        /// Calls RDMOLogin with true and ignores its result; both the RDMO and backup login items
        /// use this handler.
        /// </summary>
        private void MnuRdmoLoginOnClick(object sender, EventArgs eventArgs)
        {
            var result = ActionManager.RDMOLogin(true);
        }

        /// <summary>
        /// Used by the backup logout item; the RDMO logout item uses MnuRDMOLogoutOnClick below,
        /// which makes the same call.
        /// </summary>
        private void MnuRdmoLogoutOnClick(object sender, EventArgs eventArgs)
        {
            ActionManager.RDMOLogout();
        }

        private void MnuRDMOLogoutOnClick(object sender, EventArgs e)
        {
	        ActionManager.RDMOLogout();
        }

        private void mnuRefresh_Click(object sender, EventArgs e)
        {
            ActionManager.RefreshConnections();
        }

        private void mnuRegisterVersion_Click(object sender, EventArgs e)
        {
            // The result of RegisterVersion is not used.
            var result = ActionManager.RegisterVersion();
        }

        private void mnuReports_Click(object sender, EventArgs e)
        {
            ReportManager.SelectReport();
        }

        private void mnuRepository_Click(object sender, EventArgs e)
        {
            ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.Repositories);
        }

        /// <summary>
        /// Clears HideDetailsPanel before reinitializing, so the rebuilt window brings the details
        /// panel back. Then it reinitializes the window and detail split, relocates the data
        /// source, repository and navigation tab, resets toolbar visibility, refreshes the view,
        /// and finally refreshes the split tab container through a cast to MainWindowController.
        /// </summary>
        private void mnuResetLayout_Click(object sender, EventArgs e)
        {
            OptionManager.Options.HideDetailsPanel = false;
            MainForm.ReinitializeWindow();
            MainForm.ReinitializeSplitDetail();
            MainForm.UpdateDataSourceAndRepositoryLocation();
            MainForm.UpdateNavigationTabLocation();
            MainForm.SetToolbarItemsVisibility();
            MainForm.RefreshView(true);
            (MainForm as MainWindowController).SplitableTabContainerViewController.RefreshDisplay();
        }

        private void mnuRoles_Click(object sender, EventArgs e)
        {
            ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.Roles);
        }

        private void mnuRootSettings_Click(object sender, EventArgs e)
        {
            ActionManager.EditRootSettings();
        }

        /// <summary>
        /// No ValidateEnterprise check precedes this sheet, and its result is not used.
        /// </summary>
        private void mnuSecretServerAccount_Click(object sender, EventArgs e)
        {
            DialogResult result = DialogHelper.RunSheetForController(new SecretServerMyAccountSettingsViewController());
        }

        private void mnuSecurityGroups_Click(object sender, EventArgs e)
        {
            ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.SecurityGroups);
        }

        private void mnuSecurityProvider_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogResult result = DialogHelper.RunSheetForController(new SecurityProviderViewController());
        }

        private void mnuTeamPassSettingsManager_Click(object sender, EventArgs e)
        {
            if (!RegistrationService.ValidateEnterprise())
            {
                return;
            }

            DialogHelper.RunSheetForController(new TeamPassMyAccountSettingsViewController());
        }

        private void mnuTemplates_Click(object sender, EventArgs e)
        {
            ActionManager.EditTemplates();
        }

        private void MnuToggleDashboardClick(object sender, EventArgs e)
        {
            MainForm.ToggleDashboard();
        }

        /// <summary>
        /// The text is picked after ToggleDetails runs, so it reflects the updated HideDetailsPanel
        /// option.
        /// </summary>
        private void MnuToggleDetailsClick(object sender, EventArgs e)
        {
            MainForm.ToggleDetails();
            if (OptionManager.Options.HideDetailsPanel)
                MnuToggleDetails.Text = UIResources.mnuShowDetails;
            else
                MnuToggleDetails.Text = UIResources.mnuHideDetails;
        }

        private void MnuToggleNavigationClick(object sender, EventArgs e)
        {
            MainForm.ToggleNavigation();
        }

        private void MnuTrpPlayer_Click(object sender, EventArgs e)
        {
            ActionManager.ShowTrpPlayer();
        }

        private void MnuLicense_Click(object sender, EventArgs e)
        {
            ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.Licenses);
        }

        private void mnuUsers_Click(object sender, EventArgs e)
        {
            ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.Users);
        }

        private void mnuViewDeleted_Click(object sender, EventArgs e)
        {
            ActionManager.ViewDeletedSessions();
        }

        private void mnuViewLog_Click(object sender, EventArgs e)
        {
            ActionManager.ViewApplicationLog();
        }

        private void mnuViewSessionLogs_Click(object sender, EventArgs e)
        {
            SessionLogsManager.ShowSessionLogsWindow();
        }

        /// <summary>
        /// Runs the workspace named by the clicked item's Tag. It returns when the sender is not an
        /// IToolStripMenuItem, or when GetWorkspace finds nothing, for example a workspace deleted
        /// after the menu was last rebuilt.
        /// </summary>
        private void Workspace_Click(object sender, EventArgs e)
        {
            if (!(sender is IToolStripMenuItem tool))
            {
                return;
            }

            var name = tool.Tag as string;
            var workspace = WorkspaceManager.GetWorkspace(name);
            if (workspace == null)
            {
                return;
            }

            WorkspaceManager.ExecuteWorkspace(workspace);
        }

        /// <summary>
        /// Replaces the backup item list with the email row, name row and separator followed by the
        /// existing items. Their Commands have a Target but no Handler;
        /// SetAdditionalFileConstrolStates keeps them disabled, so they act as labels.
        /// </summary>
        private void EnrichRDMOBackupMenu()
        {
            MnuRDMOBackup.DropDownItems = new[] { MnuRDMOBackupAccountEmail, MnuRDMOBackupAccountName, sepRDMOBackupEnriched }.Concat(MnuRDMOBackup.DropDownItems).ToList();

            MnuRDMOBackupAccountEmail.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupAccountEmailMenuKey; //"RDMOBackupAccountEmail"
            MnuRDMOBackupAccountEmail.Command = new Command { Target = this };

            MnuRDMOBackupAccountName.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOBackupAccountNameMenuKey; //"RDMOBackupAccountName"
            MnuRDMOBackupAccountName.Command = new Command { Target = this };
        }

        /// <summary>
        /// Resulting order: email, name, separator, login, logout, sepRDMO, create account, edit
        /// account, separator, automatic sign-in. The email and name rows get no Handler and stay
        /// disabled.
        /// </summary>
        private void EnrichRDMOMenu()
        {
            MnuRDMO.DropDownItems = new[] { MnuRDMOAccountEmail, MnuRDMOAccountName, sepRDMOEnriched }.Concat(MnuRDMO.DropDownItems).Concat(new[] { sepRDMOEnriched2, MnuRDMOAutomaticSignIn }).ToList();

            MnuRDMOAccountEmail.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOAccountEmailMenuKey; //"RDMOAccountEmail"
            MnuRDMOAccountEmail.Command = new Command { Target = this };

            MnuRDMOAccountName.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOAccountNameMenuKey; //"RDMOAccountName"
            MnuRDMOAccountName.Command = new Command { Target = this };

            MnuRDMOAutomaticSignIn.Name = MacModifierConsts.ApplicationMenuCommandTagPrefix + Constants.RDMOAutomaticSignInMenuKey; //"RDMOAutomaticSignIn"
            MnuRDMOAutomaticSignIn.Text = UIResources.mnuAutomaticSignIn;
            MnuRDMOAutomaticSignIn.Command = new Command { Target = this, Handler = MnuRDMOAutomaticSignInClick };
        }

        /// <summary>
        /// Flips the Checked mark, copies it into the options and saves them immediately;
        /// SetAdditionalFileConstrolStates later resets Checked from the saved option.
        /// </summary>
        private void MnuRDMOAutomaticSignInClick(object sender, EventArgs args)
        {
            MnuRDMOAutomaticSignIn.Checked = !MnuRDMOAutomaticSignIn.Checked;
            OptionManager.Options.RDMOAutomaticSignIn = MnuRDMOAutomaticSignIn.Checked;
            OptionManager.SaveOptions();
        }

        /// <summary>
        /// Updates the RDMO and backup account rows. The account info is fetched only while logged
        /// in and while the email row is still hidden, and since this method makes the row visible
        /// below, that normally means the first refresh after a login. A null account info blanks
        /// all four rows.
        /// </summary>
        private void SetAdditionalFileConstrolStates()
        {
            if (RDMOManager.IsLogged)
            {
                if (!MnuRDMOAccountEmail.Visible)
                {
                    var accountInfo = RDMOManager.GetAccountInfo();
                    if (accountInfo == null)
                    {
                        MnuRDMOAccountEmail.Text = string.Empty;
                        MnuRDMOAccountName.Text = string.Empty;

                        MnuRDMOBackupAccountEmail.Text = string.Empty;
						MnuRDMOBackupAccountName.Text = string.Empty;
					}
                    else
                    {
                        MnuRDMOAccountEmail.Text = accountInfo.Email;
                        // The name is "FirstName LastName" with a single space; for example first
                        // name "A" and last name "B" gives "A B". The same text goes to the RDMO
                        // and backup rows.
                        MnuRDMOAccountName.Text = $"{accountInfo.FirstName} {accountInfo.LastName}";

						MnuRDMOBackupAccountEmail.Text = accountInfo.Email;
						MnuRDMOBackupAccountName.Text = $"{accountInfo.FirstName} {accountInfo.LastName}";
					}
                }
            }

            // Every account row and separator follows RDMOManager.IsLogged. The email and name
            // rows are always disabled, and automatic sign-in takes its Checked state from the
            // saved option.
            sepRDMOEnriched.Visible = RDMOManager.IsLogged;
            MnuRDMOAccountEmail.Visible = RDMOManager.IsLogged;
            MnuRDMOAccountEmail.Enabled = false;
            MnuRDMOAccountName.Visible = RDMOManager.IsLogged;
            MnuRDMOAccountName.Enabled = false;
            sepRDMOEnriched2.Visible = RDMOManager.IsLogged;
            MnuRDMOAutomaticSignIn.Visible = RDMOManager.IsLogged;
            MnuRDMOAutomaticSignIn.Enabled = RDMOManager.IsLogged;
            MnuRDMOAutomaticSignIn.Checked = OptionManager.Options.RDMOAutomaticSignIn;

            sepRDMOBackupEnriched.Visible = RDMOManager.IsLogged;
			MnuRDMOBackupAccountEmail.Visible = RDMOManager.IsLogged;
			MnuRDMOBackupAccountEmail.Enabled = false;
			MnuRDMOBackupAccountName.Visible = RDMOManager.IsLogged;
			MnuRDMOBackupAccountName.Enabled = false;
		}

        /// <summary>
        /// Ignores the event unless the sender is an NSMenu; otherwise it calls RefreshWorkspaces,
        /// which rebuilds the list only when the workspace names changed.
        /// </summary>
        private void MnuWorkspacesSubMenuWillNeedsUpdate(object sender, EventArgs args)
        {
            if (!(sender is NSMenu))
            {
                return;
            }

            RefreshWorkspaces();
        }
    }
}
