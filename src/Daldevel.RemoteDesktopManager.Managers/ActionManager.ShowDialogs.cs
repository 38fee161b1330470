/*
 * Gathers the main window's user actions for the Mac client: refreshing and resetting the
 * connection list, registration, favorites, group renames, templates, backups, play lists, log
 * viewing and unparenting sub-connections. Most methods open a controller as a sheet through
 * DialogHelper.RunSheetForController and act only on its result, or show a window through MainForm
 * with a new NSObject as sender. State is shared through static managers such as
 * ConnectionManager, OfflineManager, OptionManager and BackupManager, and the main form is reached
 * by casting MainForm.Current to IMainForm or IConnectionSource. Several methods call each other,
 * for example the backup dialogs fall back on ViewBackupSubscription and ViewConnectionHistory
 * ends in RefreshConnections.
 */
using AppKit;
using Client;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Sparkle;
using Daldevel.Utils;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ActionManager
    {
        /// <summary>
        /// Reloads the connection list, optionally clearing caches. force also clears the offline
        /// cache and user info, resetCache clears caches, resetUserInfo clears the user and
        /// repository caches, complete refreshes the view and goonline allows leaving offline mode.
        /// For example, ViewConnectionHistory passes resetCache true: when not offline, GoOnline
        /// runs, then ResetCache, ClearOfflineFile and GoOnline again, then the view is refreshed.
        /// </summary>
        public static void RefreshConnections(bool resetCache = false, bool resetUserInfo = false, bool force = false, bool complete = true, bool goonline = true)
        {
            // Nothing to refresh before the main form exists, so the call is silently ignored.
            if (!MainForm.MainFormCreated || MainForm.Current == null)
            {
                return;
            }

            if (DataSourceService.DataSource == null)
            {
                return;
            }

            // A cancelled data source is left alone; the user must clear that state some other way
            // before a refresh runs.
            if (DataSourceService.DataSource.UserCancelled)
            {
                return;
            }

            DataSourceService.DataSource.UserCancelled = false;

            // When the connection manager is neither ready nor offline, a plain refresh is
            // upgraded to a forced one.
            force = force || !ConnectionManager.IsReadyOrOffline;

            // Forcing or resetting the cache while offline wipes the offline cache, so the user
            // must confirm; declining stops before anything is changed.
            if (OfflineManager.IsOffline && (force || resetCache))
            {
                if (!MainForm.Confirm(MsgResources.YoureAboutToClearYourOfflineCacheAreYouSureYouWantToContinue))
                {
                    return;
                }
            }

            // The data source's offline flag is captured here, before any GoOnline call below, and
            // decides later whether the data sources list is refreshed.
            var isoffline = DataSourceService.DataSource.IsOffline;
            // A second confirmation is needed only when pending offline changes would be discarded
            // by the forced reset.
            if (force && OfflineManager.IsOffline && OfflineManager.HasOfflineChanges)
            {
                if (!MainForm.Confirm(MsgResources.YouWillLoseAllYourOfflineModificationsDoYouWantToContinue))
                {
                    return;
                }
            }

            // A non-forced complete refresh tries to go back online first.
            if (!force && complete && goonline)
            {
                OfflineManager.GoOnline();
            }

            // Clearing the cache also deletes the offline file; GoOnline runs again only for a
            // complete refresh so the reloaded data comes from the live source.
            if (force || resetCache)
            {
                ConnectionManager.ResetCache();

                OfflineManager.ClearOfflineFile(null);
                if (complete)
                {
                    OfflineManager.GoOnline();
                }
            }

            // User-related caches are dropped on force or on an explicit request, both in the data
            // source and in the repository manager.
            if (force || resetUserInfo)
            {
                DataSourceService.DataSource.RestUserCache();

                RepositoryManager.ResetCache();
            }

            if (isoffline)
            {
                ((IMainForm)MainForm.Current).RefreshDataSources();
            }

            // With complete false the caches may have been reset but the view is not redrawn; the
            // caller is left to refresh it.
            if (complete)
            {
                ((IConnectionSource)MainForm.Current).RefreshView(true);
            }
        }

        /// <summary>
        /// Opens the free or enterprise registration dialog depending on the edition, then updates
        /// the main form's control states whatever the dialog returned, and returns the dialog's
        /// result.
        /// </summary>
        public static bool RegisterVersion()
        {
            bool result;
            if (Kernel.RegistrationService.IsFreeEdition)
            {
                result = Kernel.RegistrationService.ShowRegisterFree();
            }
            else
            {
                result = Kernel.RegistrationService.ShowRegisterEnterprise(false, false);
            }
            ((IMainForm)MainForm.Current).SetControlStates();
            return result;
        }

        /// <summary>
        /// Removes every selected connection from the local favorites, then refreshes the source
        /// and reloads the whole connection view so the favorites list shows the change. Does
        /// nothing while offline or when nothing is selected.
        /// </summary>
        public static void RemoveFromLocalFavorite(IConnectionSource source)
        {
            if (OfflineManager.IsOffline)
                return;

            if (source == null || source.CurrentConnection == null)
                return;

            // The null check above is on CurrentConnection, but all entries of CurrentConnections
            // are processed here.
            foreach (Connection item in source.CurrentConnections)
            {
                FavoriteManager.RemoveFromFavorite(item);
                item.ClearFavoriteStatus();
            }
            
            source.RefreshView(false);

            // Reload the favorite view
            ((IMainForm)MainForm.Current).LoadAllConnectionView(true);
        }

        /// <summary>
        /// Renames a group by rewriting the group path of each connection, then re-registers any
        /// associated groups found under the old name in the tree.
        /// </summary>
        public static void RenameGroup(ITreeList treeList, string oldValue, string newValue)
        {
            var destination = ConnectionDataSourceDestination.Default;
            Connection[] connectionsNoMultiGroup;
            // In the private vault the connections and the save destination come from
            // PrivateConnectionManager; otherwise the default destination and ConnectionManager
            // are used.
            if (PrivateConnectionManager.IsCurrent)
            {
                destination = ConnectionDataSourceDestination.PrivateRepo;
                connectionsNoMultiGroup = PrivateConnectionManager.ConnectionsNoMultiGroup();
            }
            else
            {
                connectionsNoMultiGroup = ConnectionManager.ConnectionsNoMultiGroup();
            }

            foreach (Connection connection in connectionsNoMultiGroup)
            {
                // ReplaceGroup returns true only when the connection's group changed, so
                // unaffected connections are not saved again.
                if (connection.ReplaceGroup(oldValue, newValue))
                {
                    ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection, null, destination, true);
                }
            }

            // Searching starts at the tree's first root node; each matching node's Data must be an
            // AssociatedGroup, otherwise the cast throws.
            var nodes = GetNodesInGroup(treeList.Nodes[0], oldValue);
            if (nodes != null && nodes.Length > 0)
            {
                nodes.ForEach(node =>
                {
                    var associatedgroup = (AssociatedGroup)node.Data;
                    AssociatedGroup.AddOrUpdate(ConnectionManager.DataSource, associatedgroup.AssociatedDataSourceID,
                        associatedgroup.AssociatedDataSourceName, newValue);
                });
            }
        }

        /// <summary>
        /// Creates a template from the selected connections and stores it as a local or shared
        /// template once the user confirms the edit dialog. Null or empty input does nothing.
        /// </summary>
        public static void SaveAsTemplate(Connection[] currentConnections, bool localTemplate, string currentGroup)
        {
            if (ArrayUtils.IsNullOrEmpty(currentConnections))
            {
                return;
            }

            // A single connection that is not a macro becomes an ordinary template; several
            // connections, or a single macro, become one group template.
            if (currentConnections.Length == 1 && currentConnections[0].ConnectionType != ConnectionType.MacroMac)
            {
                // The clone gets a new ID so the template is never confused with its source, and
                // the source's security group is kept on the template.
                Connection currentTemplate = currentConnections[0].Clone(false, true);
                currentTemplate.TemplateName = currentTemplate.NameExpanded + Resources.__Template;
                currentTemplate.ID = Guid.NewGuid();
                currentTemplate.TemplateSecurityGroup = currentTemplate.SecurityGroupName;
                if (ActionManager.EditConnection(currentTemplate, true, true, ConnectionEditMode.NewTemplate, true) == DialogResult.OK)
                {
                    if (localTemplate)
                    {
                        TemplateManager.AddLocalTemplate(currentTemplate);
                    }
                    else
                    {
                        TemplateManager.AddSharedTemplate(currentTemplate, true);
                    }
                }
            }
            else
            {
                Connection macroTemplate = new Connection();
                macroTemplate.ConnectionType = ConnectionType.GroupTemplate;
                var templates = new List<Connection>();

                // Each selected connection gets a fresh ID. The map throws on a duplicate key, so
                // the selection must not hold two connections with the same ID.
                var idMap = new Dictionary<Guid, Guid>();
                var stringifyConnections = new List<string>();

                foreach (var currentConnection in currentConnections)
                {
                    idMap.Add(currentConnection.ID, Guid.NewGuid());
                    stringifyConnections.Add(SerializationManager.SaveObjectToString(currentConnection));
                }

                // Every old ID is replaced as text in each serialized copy, case-insensitively, so
                // references between the selected connections follow the new IDs. For example, if
                // B points to A by ID, B's copy points to A's copy after the replace.
                foreach (var connection in stringifyConnections)
                {
                    var connectionString = connection;

                    foreach (var pair in idMap)
                    {
                        connectionString = Regex.Replace(connectionString, pair.Key.ToString(), pair.Value.ToString(), RegexOptions.IgnoreCase);
                    }

                    templates.Add(SerializationManager.LoadObjectFromString<Connection>(connectionString));
                }

                foreach (var template in templates)
                {
                    // The new ID is used to find each template's source so its security group can
                    // be copied, since the serialized copy carries the new ID only.
                    var currentConnection = currentConnections.FirstOrDefault(c => idMap[c.ID] == template.ID);
                    if (currentConnection != null)
                    {
                        template.TemplateSecurityGroup = currentConnection.SecurityGroupName;
                    }
                }

                // Groups are made relative to the parent of the current group: a group that, once
                // it ends in a separator, starts with the parent keeps only the remainder, still
                // ending in the separator; a group equal to the parent becomes empty. Groups
                // outside the parent are left unchanged.
                var parentgroup = GroupConnectionTypeManager.GetParentGroup(currentGroup);
                if (!string.IsNullOrEmpty(parentgroup))
                {
                    parentgroup = StringUtils.EnsureTraillingSlash(parentgroup);
                    foreach (var connection in templates)
                    {
                        if (StringUtils.EnsureTraillingSlash(connection.Group).StartsWith(parentgroup))
                        {
                            var group = StringUtils.EnsureTraillingSlash(connection.Group);
                            connection.Group = group.Substring(parentgroup.Length);
                        }
                    }
                }

                macroTemplate.TemplateGroup = templates.ToArray();

                // The group template is stored only if its settings sheet ends with OK.
                var controller = new TemplateGroupSettingsViewController(macroTemplate);
                var result = DialogHelper.RunSheetForController(controller);
                if (result == DialogResult.OK)
                {

                    if (localTemplate)
                    {
                        TemplateManager.AddLocalTemplate(macroTemplate);
                    }
                    else
                    {
                        TemplateManager.AddSharedTemplate(macroTemplate, true);
                    }
                }
            }
        }

        /// <summary>
        /// Selects a connection in the main form by its ID string; returns false without touching
        /// the view when no connection matches.
        /// </summary>
        public static bool SelectConnection(string connectionId)
        {
            Connection result = ConnectionManager.FindConnection(connectionId);
            if (result == null)
            {
                return false;
            }
            ((IConnectionSource)MainForm.Current).SelectConnection(result, false);
            return true;
        }

        /// <summary>
        /// An empty ID or a missing main form makes this a no-op.
        /// </summary>
        public static void SelectDataSource(Guid dataSourceId)
        {
            if (dataSourceId == Guid.Empty || MainForm.Current == null)
            {
                return;
            }

            ((IMainForm)MainForm.Current).SelectDataSource(dataSourceId);
        }

        /// <summary>
        /// Lets the user pick a repository in a sheet; returns null when the sheet is not closed
        /// with OK, otherwise the controller's current choice.
        /// </summary>
        public static RepositoryEntity SelectRepository(RepositoryEntity current)
        {
            var controller = new SelectRepositoryViewController(RepositoryManager.Repositories, current);
            if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
            {
                return null;
            }

            return controller.Current;
        }

        /// <summary>
        /// Marks the current data source as the default and clears the flag on every other entry in
        /// the options list, then saves the options. Does nothing without a current data source.
        /// </summary>
        public static void SetDefaultDatasource()
        {
            if (ConnectionManager.DataSource == null)
            {
                return;
            }
            foreach (var dataSource in OptionManager.Options.DataSourceList)
            {
                dataSource.IsDefault = dataSource.ID == ConnectionManager.DataSource.ID;
            }
            OptionManager.SaveOptions();
        }

        public static void ShowAbout()
        {
            ((IFormMac)MainForm.ToAboutDialog()).ToForm().ShowWindow(new NSObject());
        }
        
        public static void ShowAdvancedSearch()
        {
            ((IFormMac)MainForm.ToAdvancedSearchForm()).ToForm().ShowWindow(new NSObject());
        }

        /// <summary>
        /// Shows the backup history for management and, after OK, opens the restore sheet for the
        /// last selected backup.
        /// </summary>
        public static void ShowBackupHistory()
        {
            if (!BackupManager.EnsureReady())
                return;

            // An unconfigured backup triggers an error and the subscription dialog; the method
            // continues only if that dialog left the backup configured.
            if (!BackupManager.IsConfigured)
            {
                MainForm.ApplicationError(MsgResources.NoBackupNameConfigured);
                ViewBackupSubscription();
                if (!BackupManager.IsConfigured)
                {
                    return;
                }
            }

            //Let the user select a backup           
            var controller = new RDMOBackupHistoryViewController();
            controller.LoadBackupHistory(BackupManager.DestinationName, RDMOBackupHistoryViewController.BackupHistoryMode.Manage);
            if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                // restore the selected backup
                var result = DialogHelper.RunSheetForController(new RDMOBackupRestoreViewController(controller.LastSelectedBackupHistory));
            }
           
        }

        /// <summary>
        /// Same flow as ShowBackupHistory, but the history is loaded in Restore mode and the
        /// restore sheet receives SelectedBackupHistory.
        /// </summary>
        public static void ShowBackupRestoreWizard()
        {
            if (!BackupManager.EnsureReady())
                return;

            if (!BackupManager.IsConfigured)
            {
                MainForm.ApplicationError(MsgResources.NoBackupNameConfigured);
                var subsresult = ViewBackupSubscription();
                if (!BackupManager.IsConfigured)
                {
                    return;
                }
            }

            //Let the user select a backup            
            var controller = new RDMOBackupHistoryViewController();
            controller.LoadBackupHistory(BackupManager.DestinationName, RDMOBackupHistoryViewController.BackupHistoryMode.Restore);
            if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                // restore the selected backup
                DialogHelper.RunSheetForController(new RDMOBackupRestoreViewController(controller.SelectedBackupHistory));
            }
        }

        /// <summary>
        /// Opens the change history web page with the help tracking campaign, as do the next three
        /// methods for the forum, help and home pages.
        /// </summary>
        public static void ShowChangeHistory()
        {
            TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteChangeHistory, TrackingManager.CampaignHelp);
        }

        public static void ShowForum()
        {
            TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteForum, TrackingManager.CampaignHelp);
        }

        public static void ShowHelp()
        {
            TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteHelp, TrackingManager.CampaignHelp);
        }

        public static void ShowHome()
        {
            TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteHome, TrackingManager.CampaignHelp);
        }

        /// <summary>
        /// Shows log text in the way chosen by the LocalLogRecord option. When text is null or
        /// empty, the application log file is read if it exists.
        /// </summary>
        public static void ShowLogFile(string text, string fileName, bool scrollToEnd, bool canClear)
        {
            if (string.IsNullOrEmpty(text))
            {
                if (System.IO.File.Exists(FileManager.LogFileName))
                {
                    text = FileUtils.ReadAllText(FileManager.LogFileName);
                }
            }

            // In Dialog mode the log is shown in a modal sheet; the steps below still run after
            // the sheet closes.
            if (OptionManager.Options.LocalLogRecord == LocalLogRecordType.Dialog)
            {
                DialogHelper.RunSheetForController(new ViewLogFileViewController(text, fileName, scrollToEnd, canClear));
            }

            // An already open embedded log view is focused instead of opening a second one, in
            // every mode.
            if (EmbeddedViewManager.FocusEmbeddedView(view => view is EmbeddedViewLogFileViewController))
                return;

            // Only Top and Default open a new embedded log view; it starts without text of its own
            // and may fall back on the default container.
            if (OptionManager.Options.LocalLogRecord == LocalLogRecordType.Top || OptionManager.Options.LocalLogRecord == LocalLogRecordType.Default)
            {
                var result = EmbeddedViewManager.Open(null, new EmbeddedViewLogFileViewController(), false, OpenConnectionMode.Hosted, false, ImageResources.RibbonViewApplicationLogSmall, fallBackOnDefaultContainer: true);
            }
        }

        public static void ShowMultiVaultAdvancedSearch()
        {
            ((IFormMac)MainForm.ToMultiVaultsSearchForm()).ToForm().ShowWindow(new NSObject());
        }

        /// <summary>
        /// Opens the options window on page index 0.
        /// </summary>
        public static void ShowOptions()
        {
            ShowOptions(0);
        }

        public static void ShowOptions(int index)
        {
            ((IFormMac)MainForm.ToOptionsForm(index)).ToForm().ShowWindow(new NSObject());
        }

        /// <summary>
        /// Shows the password generator and returns the chosen password, or an empty string when
        /// the sheet is not closed with OK. secur is cast directly, so any non-null object of
        /// another type throws.
        /// </summary>
        public static string ShowPasswordGenerator(bool withSelectButton, object secur = null)
        {
            var security = (Client.Scaffolds.SecurityConnectionModel)secur;
            using (var pwd = new PasswordGeneratorViewController(withSelectButton, security))
            {
                if (DialogHelper.RunSheetForController(pwd) == DialogResult.OK)
                {
                    return pwd.SelectedPassword;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Shows the play list manager. A sheet result of OK returns at once; for any other result,
        /// a selected play list is selected or executed according to the chosen action.
        /// </summary>
        public static void ShowPlayListManager()
        {
            var controller = new PlayListManagerViewController();
            if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
                return;

            if (controller.SelectedPlayList != null)
            {
                switch (controller.SelectedActionType)
                {
                    case PlayListActionType.Select:
                        if (controller.SelectedPlayList == null)
                            return;

                        // The play list name is saved as the last opened one before it is used.
                        OptionManager.Options.LastOpenedPlayList = controller.SelectedPlayList.Name;
                        OptionManager.SaveOptions();

                        PlayListManager.SelectPlayList(controller.SelectedPlayList);
                        break;
                    case PlayListActionType.OpenAndStart:
                    case PlayListActionType.Start:
                        if (controller.SelectedPlayList == null)
                            return;

                        OptionManager.Options.LastOpenedPlayList = controller.SelectedPlayList.Name;
                        OptionManager.SaveOptions();

                        // OpenAndStart and Start share this path; only OpenAndStart passes true.
                        PlayListManager.ExecutePlayList(controller.SelectedPlayList, controller.SelectedActionType == PlayListActionType.OpenAndStart);
                        break;
                }
            }
        }

        /// <summary>
        /// The quick connect controller is disposed before the control states are updated.
        /// </summary>
        public static void ShowQuickConnect()
        {
            using (var controller = new QuickConnectViewController())
            {
                DialogHelper.RunSheetForController(controller);
            }
            ((IMainForm)MainForm.Current).SetControlStates();
        }

        /// <summary>
        /// A null player window is ignored.
        /// </summary>
        public static void ShowTrpPlayer()
        {
            ITRPPlayerWindow window = MainForm.ToTrpPlayerWindow();
            if (window != null)
            {
                ((IFormMac)window).ToForm().ShowWindow(new NSObject());
            }
        }

        /// <summary>
        /// Shows a connection in the tree, switching to its repository first when it lives in
        /// another one.
        /// </summary>
        public static void SwitchConnectionRepository(Connection currentConnection)
        {
            if (currentConnection.RepositoryID != RepositoryManager.RepositoryID)
            {
                RepositoryManager.ChangeRepository(currentConnection.RepositoryID.ToGuid());
                ((IMainForm)MainForm.Current).RefreshRepositories();
            }

            // Favorites and recent connections views are switched to tree mode so the connection
            // can be selected there; the selection result is not used.
            if (FavoriteManager.IsCurrent || MRUConnectionManager.IsCurrent)
            {
                MainForm.SessionManagerViewMode = ViewMode.Tree;
            }

            var stt = SelectConnection(currentConnection.ID.ToString());
        }

        /// <summary>
        /// Turns a sub-connection into a standalone connection. Returns two entries: the new
        /// standalone copy, then the parent with the child removed; returns null if the rebuilt
        /// connection cannot be deserialized.
        /// </summary>
        public static Connection[] UnParentConnection(Connection subConnection)
        {
            List<Connection> connections = new List<Connection>();
            
            Connection parent = subConnection.Parent;
            // The sub-connection is placed in its parent's group. Every read of Parent happens
            // before RemoveChild below.
            subConnection.Group = subConnection.Parent.Group;

            if (!string.IsNullOrEmpty(subConnection.CredentialConnectionID))
            {
                // A sub-connection using the password generator credential takes the parent's user
                // name, domain and password, and the parent's credential link or none.
                if (subConnection.CredentialConnectionID == Sessions.Credentials.PasswordGeneratorID)
                {
                    subConnection.HostUserName = subConnection.Parent.HostUserName;
                    subConnection.HostDomain = subConnection.Parent.HostDomain;
                    subConnection.HostPassword = subConnection.Parent.HostPassword;

                    if (!string.IsNullOrEmpty(subConnection.Parent.CredentialConnectionID))
                    {
                        subConnection.CredentialConnectionID = subConnection.Parent.CredentialConnectionID;
                    }
                    else
                    {
                        subConnection.CredentialConnectionID = string.Empty;
                    }
                }
            }

            // Data that must survive the serialize and reload round trip is kept aside, then
            // restored on the rebuilt object.
            ConnectionSubData subConnectionData = new ConnectionSubData(subConnection);
            String fusion = SerializationManager.SaveObjectToString(subConnection);
            // Parent variables are substituted in the serialized text, so the standalone copy no
            // longer depends on its parent.
            fusion = VariableService.ReplaceParentVariables(fusion, subConnection, false);
            Connection unparentedConnection = SerializationManager.LoadObjectFromString<Connection>(fusion, false);

            if (unparentedConnection == null)
            {
                LogService.LogSilentError(Resources.Connection_failed_to_be_deserialized__Error_while_trying_to_unparent_connection__ + subConnection.Parent.NameExpanded + Resources._From_ + subConnection.NameExpanded);
                return null;
            }

            subConnectionData.Restore(unparentedConnection);

            // A VPN set to Inherit gets its own clone of the parent's VPN, since it will have no
            // parent to inherit from.
            if (subConnection.VPN != null)
            {
                if (subConnection.VPN.Mode == VPNMode.Inherit)
                {
                    unparentedConnection.VPN = subConnection.Parent.VPN.Clone();
                }
            }

            // The rebuilt connection is added as a clone, and the parent is added after the child
            // is removed from it.
            connections.Add(unparentedConnection.Clone(false, false));

            parent.RemoveChild(subConnection);
            connections.Add(parent);

            return connections.ToArray();
        }

        /// <summary>
        /// Unparents each connection that has a parent and returns the concatenated pairs;
        /// connections without a parent are skipped. If one fails, null is returned and earlier
        /// items stay unparented.
        /// </summary>
        public static Connection[] UnParentSubConnections(Connection[] connections)
        {
            List<Connection> parents = new List<Connection>();

            foreach (var connection in connections)
            {
                if (connection.Parent != null)
                {
                    var subParent = UnParentConnection(connection);
                    if (subParent == null)
                    {
                        return null;
                    }
                    parents.AddRange(subParent);
                }
            }
            return parents.ToArray();
        }

        /// <summary>
        /// Runs the Google Drive sign-in sheet and exchanges the returned code for a refresh token;
        /// returns null when the user gives no code or the connection ends in a disconnect.
        /// </summary>
        public static string ValidateGoogleDriveAccount(string username = "", string password = "")
        {
            var taskSource = new TaskCompletionSource<bool>();
            var drive = new GoogleDriveClient();

            byte[] codeVerifier = new byte[64];
            // A generated code verifier is set on the client and also passed to the login sheet,
            // so both sides of the exchange use the same value.
            drive.GenerateCodeVerifier(codeVerifier);

            string strCodeVerifier = System.Text.Encoding.Default.GetString(codeVerifier);
            drive.Auth_CodeVerifier = strCodeVerifier;

            var folderLoginViewController = new GoogleDriveLoginViewController(username, password, !string.IsNullOrEmpty(username), strCodeVerifier);
            var result = DialogHelper.RunSheetForController(folderLoginViewController);
            var code = folderLoginViewController.Token;
            if (code == null)
            {
                return null;
            }

            // Connected completes the task with true. Disconnected completes it with false only
            // while it is still pending, so a disconnect after success does not set the result
            // twice, which would throw.
            drive.Connected += (sender, e) => { taskSource.SetResult(true); };
            drive.Disconnected += (sender, e) =>
            {
                if (taskSource.Task.Status == TaskStatus.WaitingForActivation)
                {
                    taskSource.SetResult(false);
                }
            };
            drive.SslCertificateVerify += DialogUtils.HandleSslCertificateVerify;

            drive.Auth_RedirectUri = "https://accounts.example/oauth/token";
            // A code without a trailing slash gets one appended before being used as the auth
            // code.
            if (!code.EndsWith("/"))
            {
                // rdm user changed current url instead of copy the text before passing it
                code += "/";
            }
            drive.Auth_AuthCode = code;
            drive.Auth_ClientId = @"YOUR_GOOGLE_CLIENT_ID";
            drive.Auth_ClientSecret = @"YOUR_GOOGLE_CLIENT_SECRET";

            var cc = drive.Connect();

            // Blocks on the task's Result, so the method returns only after one of the two
            // handlers has completed it.
            var state = taskSource.Task.Result;
            if (state)
            {
                return drive.GetRefreshToken();
            }

            return null;
        }

        /// <summary>
        /// Reads the application log if it exists and shows it scrolled to the end with clearing
        /// allowed; a missing file gives an empty string, which makes ShowLogFile check the file
        /// again.
        /// </summary>
        public static void ViewApplicationLog()
        {
            string fileContent = string.Empty;
            if (System.IO.File.Exists(FileManager.LogFileName))
            {
                fileContent = FileUtils.ReadAllText(FileManager.LogFileName);
            }

            ShowLogFile(fileContent, FileManager.LogFileName, true, true);
        }

        /// <summary>
        /// Shows the backup subscription sheet and refreshes the control states after OK. The
        /// return value is BackupManager.IsConnected, not the sheet's result.
        /// </summary>
        public static bool ViewBackupSubscription()
        {
            var result = DialogHelper.RunSheetForController(new RDMOBackupSubscriptionViewController());
            if (result == DialogResult.OK)
            {
                ((IMainForm)MainForm.Current).SetControlStates();
            }

            return BackupManager.IsConnected;
        }

        /// <summary>
        /// Shows a connection's history; if the sheet reports a change, connections are refreshed
        /// with the cache reset.
        /// </summary>
        public static void ViewConnectionHistory(Connection currentConnection)
        {
            var controller = new ConnectionHistoryViewController(currentConnection);
            DialogResult test = DialogHelper.RunSheetForController(controller);

            if (controller.NeedRefresh)
            {
                RefreshConnections(true, false, false, true, true);
            }
        }
    }
}
