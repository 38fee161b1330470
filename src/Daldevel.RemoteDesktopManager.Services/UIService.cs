/*
 * Implements the UI service for an AppKit front end by forwarding most calls to shared state on
 * App, the main form, ActionManager or DialogHelper. An instance keeps only one field of its own.
 * The two-factor Configure methods each run a configuration sheet and, on OK, write the result
 * into the TwoFactorInfo they are given. The plain variants reset it first, then mark it
 * configured or pre-configured and set its authentication type; the Preconfigured variants skip
 * the reset. Other dialog methods return the entered value or a cancel marker. Static and tree
 * helpers build a credential table, resolve group paths, and check server certificates against the
 * system trust store before asking the user.
 */
using System;
using Core;
using System.Windows.Forms;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Forms;
using System.Collections.Generic;
using Daldevel.Utils;
using Security;
using AppKit;
using System.Security.Cryptography.X509Certificates;
using RemoteDesktopManager.AddOn;
using System.Security;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager;
using Connection = Daldevel.RemoteDesktopManager.Business.Connection;
using ColorWrapper = Client.ColorWrapper;
using IO=System.IO;
using Daldevel.Hub.Interoperability.Entities;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService : IUIService, IService
    {

        /// <summary>
        /// Backing store for MessageShown, the only property here whose value lives in this
        /// instance rather than in App or DialogHelper.
        /// </summary>
        private bool _messageShown;

        #region Properties
        public bool AllPhasesInitialized
        {
            get
            {
                return App.AllPhasesInitialized;
            }
        }

        public bool ControlPressed
        {
            get
            {
                // Reads the modifier keys held at the moment of the call rather than those of any
                // particular event; the mask test is true while Control is down, whatever other
                // modifiers are also held.
                return (NSEvent.CurrentModifierFlags & NSEventModifierMask.ControlKeyMask) == NSEventModifierMask.ControlKeyMask;
            }
        }

        public Connection[] CurrentConnections
        {
            get
            {
                // A direct cast, so the main form must implement IConnectionSource; otherwise this
                // throws InvalidCastException instead of returning null.
                return ((IConnectionSource)App.FrmMain).CurrentConnections;
            }
        }

        public ITreeList CurrentTreeView
        {
            get
            {
                return App.TreeViewRDM;
            }
        }

        public bool DisablePromptGoOffline
        {
            get
            {
                return App.DisablePromptGoOffline;
            }
            set
            {
                // Writes shared application state, so the change is seen by every other reader of
                // App, not just this service.
                App.DisablePromptGoOffline = value;
            }
        }

        public IMainForm FrmMain
        {
            get
            {
                return App.FrmMain;
            }
        }

        public bool HasMainForm
        {
            get
            {
                // Guard used by the Apply and Refresh methods below, which do nothing while no
                // main form exists.
                return this.FrmMain != null;
            }
        }

        public bool Initialized
        {
            get
            {
                return App.UIServiceInitialized;
            }
        }

        public bool IsMinimized
        {
            get
            {
                return App.IsMinimized;
            }
        }

        public bool IsShowGroupDetails
        {
            get
            {
                return App.ShowGroupDetails;
            }
        }

        public bool MainFormCreated
        {
            get
            {
                return App.MainFormCreated;
            }
            set
            {
                // Setter and getter both go through App, so two UIService instances always agree
                // on this flag.
                App.MainFormCreated = value;
            }
        }

        public bool MainFormReady
        {
            get
            {
                return App.MainFormReady;
            }
            set
            {
                App.MainFormReady = value;
            }
        }

        public IBaseMenuManager MainMenuEditMenuManager
        {
            get
            {
                // Throws if App.MainMenuManager has not been created yet.
                return App.MainMenuManager.EditMenuManager;
            }
        }

        public bool MessageShown
        {
            get
            {
                return _messageShown;
            }
            set
            {
                _messageShown = value;
            }
        }

        public nint ModalSession
        {
            get
            {
                // Exposes the handle of the modal session currently tracked by DialogHelper.
                return DialogHelper.ModalSession;
            }
        }

        public string ServiceName
        {
            get
            {
                // Fixed name by which the service identifies itself through IService.
                return "UIService";
            }
        }

        public ViewMode ViewMode
        {
            get
            {
                return App.ViewMode;
            }
            set
            {
                App.ViewMode = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a five-column table of credential entries whose group starts with the given
        /// prefix. Non-credential connections are skipped. The Group column holds the part of the
        /// group after the prefix, always starting with a single backslash. For example, with group
        /// "Servers" and an entry in "Servers\Prod", index is 7, Substring gives "\Prod", TrimStart
        /// gives "Prod", and the row shows "\Prod".
        /// </summary>
        public static DataTable GetDataTableCredentialsFromList(IEnumerable<Connection> connections, String group)
        {
            var result = new DataTable();
            // Columns added without a type default to string, so ID and the other values are
            // stored in their string form.
            result.Columns.Add(new DataColumn("Group"));
            result.Columns.Add(new DataColumn("ConnectionId"));
            result.Columns.Add(new DataColumn("Name"));
            result.Columns.Add(new DataColumn("Username"));
            result.Columns.Add(new DataColumn("Domain"));

            foreach (var connection in connections)
            {
                if (connection.ConnectionType == ConnectionType.CredentialEntry)
                {
                    // A null or empty group matches every credential entry; in both cases index
                    // below is 0, so the whole group path is kept.
                    if (string.IsNullOrEmpty(group) || connection.Group.NullToEmpty().StartsWith(group))
                    {
                        var index = group == null ? 0 : group.Length;

                        var credGroup = connection.Group.NullToEmpty().Substring(index);
                        // Trimming before adding the prefix collapses any leading backslashes to
                        // one, so "Servers" and "Servers\" as the prefix yield the same display
                        // value.
                        credGroup = "\\" + credGroup.TrimStart('\\');

                        result.Rows.Add(credGroup, connection.ID, connection.NameFormatted, connection.Credentials.UserName, connection.Credentials.Domain);
                    }
                }
            }

            return result;
        }

        public void ActivateApp(string application)
        {
            // Looks up running applications by the given bundle identifier; only the first match
            // is activated.
            var running = NSRunningApplication.GetRunningApplications(application);
            if (!ArrayUtils.IsNullOrEmpty(running))
            {
                // ActivateAllWindows brings all of that application's windows forward, not only
                // its key window.
                NSApplicationActivationOptions options = NSApplicationActivationOptions.ActivateAllWindows;
                var success = running[0].Activate(options);
            }
        }

        public void ApplyFilter()
        {
            // No-op while there is no main form.
            if (this.HasMainForm == true)
            {
                this.FrmMain.ApplyFilter();
            }
        }

        public void BeginUpdate()
        {
            App.BeginUpdate();
        }

        public void CheckForUpdate()
        {
            // Unlike ApplyFilter, this is not guarded, so it needs a main form to exist.
            this.FrmMain.CheckForUpdate();
        }

        /// <summary>
        /// Runs the Azure MFA sheet and returns false with info untouched on cancel. On OK the info
        /// is reset but its account name is kept. Choosing to configure later only flags it as
        /// pre-configured; otherwise the phone, extension, country code and mode from the sheet are
        /// stored and it is flagged configured. In both cases the authentication type becomes
        /// AzureMFA.
        /// </summary>
        public bool ConfigureAzureMFA(TwoFactorInfo userTwoFactorInfo, bool canConfigureLater)
        {
            var frm = new AzureMFAConfigurationViewController(canConfigureLater);
            if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
            {
                // Captured before Reset so it can be written back afterwards.
                var accountName = userTwoFactorInfo.AccountName;
                userTwoFactorInfo.Reset();
                userTwoFactorInfo.AccountName = accountName;
                if (frm.CanConfigureLater)
                {
                    userTwoFactorInfo.IsPreConfigured = true;
                    userTwoFactorInfo.IsConfigured = false;
                }
                else
                {
                    userTwoFactorInfo.Phone = frm.Phone;
                    userTwoFactorInfo.PhoneExt = frm.Extension;
                    userTwoFactorInfo.CountryCode = frm.CountryCode;
                    userTwoFactorInfo.MfaMode = frm.AzureMFAMode;

                    userTwoFactorInfo.IsConfigured = true;
                    userTwoFactorInfo.IsPreConfigured = false;
                }

                userTwoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.AzureMFA;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the phone details from the sheet into info but leaves its flags and
        /// authentication type as they were. Returns false on cancel without changes.
        /// </summary>
        public bool ConfigureAzureMFAPreconfigured(TwoFactorInfo info)
        {

            var frm = new AzureMFAConfigurationViewController(false);
            if (DialogHelper.RunSheetForController(frm) != DialogResult.OK)
            {
                return false;
            }

            info.Phone = frm.Phone;
            info.PhoneExt = frm.Extension;
            info.CountryCode = frm.CountryCode;
            info.MfaMode = frm.AzureMFAMode;

            return true;
        }

        /// <summary>
        /// Runs the Duo sheet after choosing the account name. In UserOnly mode that is the given
        /// user name; otherwise it is the data source's Duo user name. The name is written to info
        /// before the sheet opens, so it stays changed even when the user cancels. On OK the info
        /// is reset and takes the sheet's account name, which the user may have edited. It also
        /// takes either the pre-configured flag or the key with the configured flag.
        /// </summary>
        public bool ConfigureDuo(TwoFactorInfo info, bool canConfigureLater, BaseConnectionDataSource dataSource, TwoFactorUsageMode twoFactorUsageMode, ISecurityManager manager, String userName)
        {

            var frm = new DuoConfigurationViewController(canConfigureLater, dataSource, twoFactorUsageMode, manager);
            if (twoFactorUsageMode == TwoFactorUsageMode.UserOnly)
            {
                info.AccountName = userName;
            }
            else
            {
                info.AccountName = dataSource.DuoUsername;
            }

            frm.AccountName = info.AccountName;
            if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
            {
                info.Reset();
                info.AccountName = frm.AccountName;
                if (frm.CanConfigureLater)
                {
                    info.IsPreConfigured = true;
                    info.IsConfigured = false;
                }
                else
                {
                    info.Key = frm.Key;

                    info.IsConfigured = true;
                    info.IsPreConfigured = false;

                }
                info.AuthenticationType = TwoFactorAuthenticationType.Duo;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the Duo sheet with the stored account name, and on OK copies only the key. Flags
        /// and authentication type are left unchanged.
        /// </summary>
        public bool ConfigureDuoPreconfigured(TwoFactorInfo userTwoFactorInfo, BaseConnectionDataSource dataSource, TwoFactorUsageMode twoFactorUsageMode, ISecurityManager manager)
        {
            var frm = new DuoConfigurationViewController(false, dataSource, twoFactorUsageMode, manager);
            frm.AccountName = userTwoFactorInfo.AccountName;
            if (DialogHelper.RunSheetForController(frm) != DialogResult.OK)
            {
                return false;
            }

            userTwoFactorInfo.Key = frm.Key;

            return true;
        }

        /// <summary>
        /// The sheet is seeded with the current key as its secret. On OK, the key and account name
        /// saved before Reset are restored only on the configure-now path. These are the values
        /// info held before the sheet ran, not values read back from the sheet. On the
        /// configure-later path they stay as Reset left them.
        /// </summary>
        public bool ConfigureEmailAuthenticator(TwoFactorInfo info, ISecurityManager manager, bool canConfigureLater)
        {
            var frm = new EmailAuthenticatorConfigurationViewController(canConfigureLater);
            frm.Secret = info.Key;
            if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
            {
                var key = info.Key;
                var accountName = info.AccountName;
                info.Reset();

                if (frm.CanConfigureLater)
                {
                    info.IsPreConfigured = true;
                    info.IsConfigured = false;
                }
                else
                {

                    info.Key = key;
                    info.AccountName = accountName;

                    info.IsConfigured = true;
                    info.IsPreConfigured = false;
                }
                info.AuthenticationType = TwoFactorAuthenticationType.Email;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only reports whether the sheet was confirmed; the passed info and the result of the
        /// sheet are not written back here.
        /// </summary>
        public bool ConfigureEmailAuthenticatorPreconfigured(TwoFactorInfo userTwoFactorInfo, string accountName, ISecurityManager manager, Guid userId)
        {
            var result = DialogHelper.RunSheetForController(new EmailAuthenticatorConfigurationViewController(accountName, manager, userId, false) { Secret = userTwoFactorInfo.Key });
            if (result != DialogResult.OK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The account name is read back from the sheet on both paths, so an edit made in the sheet
        /// survives the Reset even when setup is deferred.
        /// </summary>
        public bool ConfigureGoogleAuthenticator(TwoFactorInfo info, bool canConfigureLater)
        {
            var frm = new GoogleAuthenticatorConfigurationViewController(canConfigureLater) { AccountName = info.AccountName };

            if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
            {
                info.Reset();

                info.AccountName = frm.AccountName;

                if (frm.CanConfigureLater)
                {
                    info.IsPreConfigured = true;
                    info.IsConfigured = false;
                }
                else
                {
                    // RawKey is the key stored for this method; it is only written when
                    // configuring now.
                    info.Key = frm.RawKey;


                    info.IsConfigured = true;
                    info.IsPreConfigured = false;
                }
                info.AuthenticationType = TwoFactorAuthenticationType.GoogleAuthenticator;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null accountName leaves the sheet's default account name in place. On OK, account
        /// name, key and type are written and IsConfigured is set, but IsPreConfigured is not
        /// cleared here.
        /// </summary>
        public bool ConfigureGoogleAuthenticatorPreconfigured(TwoFactorInfo userTwoFactorInfo, String accountName = null)
        {

            var frm = new GoogleAuthenticatorConfigurationViewController(false);

            if (accountName != null)
                frm.AccountName = accountName;

            if (DialogHelper.RunSheetForController(frm) != DialogResult.OK)
            {
                return false;
            }


            userTwoFactorInfo.AccountName = frm.AccountName;
            userTwoFactorInfo.Key = frm.RawKey;
            userTwoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.GoogleAuthenticator;

            userTwoFactorInfo.IsConfigured = true;
            return true;
        }

        /// <summary>
        /// Same save, reset and restore sequence as ConfigureEmailAuthenticator. The sheet also
        /// receives the user ID, the security manager and whether Twilio is used, taken from the
        /// info.
        /// </summary>
        public bool ConfigureSms(TwoFactorInfo userTwoFactorInfo, ISecurityManager manager, bool canConfigureLater, Guid userID)
        {
            var frm = new SmsAuthenticatorConfigurationViewController(userTwoFactorInfo.AccountName, userID, canConfigureLater, userTwoFactorInfo.IsTwilio, manager);
            frm.Secret = userTwoFactorInfo.Key;
            if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
            {
                var key = userTwoFactorInfo.Key;
                var accountName = userTwoFactorInfo.AccountName;
                userTwoFactorInfo.Reset();
                if (frm.CanConfigureLater)
                {
                    userTwoFactorInfo.IsPreConfigured = true;
                    userTwoFactorInfo.IsConfigured = false;
                }
                else
                {

                    userTwoFactorInfo.Key = key;
                    userTwoFactorInfo.AccountName = accountName;

                    userTwoFactorInfo.IsConfigured = true;
                    userTwoFactorInfo.IsPreConfigured = false;
                }

                userTwoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.Sms;
                return true;
            }

            return false;
        }

        public bool ConfigureSmsPreconfigured(TwoFactorInfo userTwoFactorInfo, bool isTwilioActivated)
        {
            // Passes an empty user ID and no security manager. As with the email variant, the
            // result only reports OK, and info is not modified.
            var result = DialogHelper.RunSheetForController(new SmsAuthenticatorConfigurationViewController(userTwoFactorInfo.AccountName, Guid.Empty, false, isTwilioActivated, null) { Secret = userTwoFactorInfo.Key });
            if (result != DialogResult.OK)
            {
                return false;
            }
            return true;
        }

        public bool ConfigureYubikey(TwoFactorInfo info, bool canConfigureLater)
        {
            // The current key is shown in the sheet; on OK it is replaced by the sheet's value
            // only on the configure-now path, and Reset clears it otherwise.
            var frm = new YubikeyConfigurationViewController(canConfigureLater);
            frm.Yubikey = info.Key;
            if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
            {
                info.Reset();
                if (frm.CanConfigureLater)
                {
                    info.IsPreConfigured = true;
                    info.IsConfigured = false;
                }
                else
                {

                    info.Key = frm.Yubikey;


                    info.IsConfigured = true;
                    info.IsPreConfigured = false;

                }
                info.AuthenticationType = TwoFactorAuthenticationType.Yubikey;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts from an empty sheet. On OK it stores the new key, sets IsConfigured and switches
        /// the type to Yubikey, without a Reset.
        /// </summary>
        public bool ConfigureYubikeyPreconfigured(TwoFactorInfo userTwoFactorInfo)
        {
            var frm = new YubikeyConfigurationViewController(false);
            if (DialogHelper.RunSheetForController(frm) != DialogResult.OK)
            {
                return false;
            }

            userTwoFactorInfo.Key = frm.Yubikey;
            userTwoFactorInfo.IsConfigured = true;

            userTwoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.Yubikey;
            return true;
        }

        public void DisableSetControlStates()
        {
            App.DisableSetControlStates();
        }

        public void EditContactCredentials(CredentialInfo credentialInfo, bool isViewMode)
        {
            // The sheet's result is not used; any edits happen inside the controller on the passed
            // credential info.
            var result = DialogHelper.RunSheetForController(new ContactCredentialsViewController(credentialInfo, isViewMode));
        }

        public void EnableSetControlStates(bool shouldSetControlStates = true)
        {
            App.EnableSetControlStates(shouldSetControlStates);
        }

        /// <summary>
        /// Passes checkOnline through to App, which decides whether connection states are checked
        /// again when the update ends.
        /// </summary>
        public void EndUpdate(bool checkOnline = false)
        {
            App.EndUpdate(checkOnline);
        }

        public void ExecuteEntry(Connection currentConnection, OpenConnectionMode openConnectionMode)
        {
            ActionManager.ExecuteEntry(currentConnection, openConnectionMode);
        }

        public void ExecuteMacroScript(Connection currentConnection, Connection sessionTool, ExecuteMacroScriptMode mode)
        {
            ActionManager.ExecuteMacroScript(currentConnection, sessionTool, mode);
        }

        public void ExitApplication()
        {
            ActionManager.ExitApplication(true);
        }

        public void ExportToUserFiles(Connection[] connections, string fileName, SecureString masterKey)
        {
        }
        /// <summary>
        /// Resolves a backslash-separated group path one level at a time, starting from treeNode.
        /// Each FindSubNode call starts from the node returned by the previous one. For "A\B\", the
        /// trailing backslash is trimmed, the parts are A and B, and FindSubNode is called with
        /// ("A", "A") then ("A\B", "B"). A null start node returns null at once.
        /// </summary>
        public ITreeListNode FindTreeNodeGroup(ITreeListNode treeNode, string groupName)
        {
            if (treeNode == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(groupName))
            {
                // An empty path is treated as the root group name.
                groupName = "Root";
            }

            groupName = groupName.TrimEnd('\\');

            var splitGroup = groupName.Split(new char[] { '\\' });

            var toSplit = string.Empty;
            foreach (var part in splitGroup)
            {
                if (!string.IsNullOrEmpty(toSplit))
                {
                    // toSplit accumulates the full path up to the current part, so each lookup
                    // receives both the cumulative path and the single segment.
                    toSplit = toSplit + @"\" + part;
                }
                else
                {
                    toSplit = part;
                }

                treeNode = FindSubNode(treeNode, toSplit, part);
            }

            return treeNode;
        }

        /// <summary>
        /// Returns -1 when the port sheet is cancelled, otherwise the port it produced. The
        /// excluded ports are handed to the sheet unchanged. With no window, null is passed as the
        /// parent.
        /// </summary>
        public int GeneratePort(int[] excludedPorts = null, IWindow window = null)
        {
            // The using block disposes the controller after its port has been read.
            using (var frm = new PortGeneratorViewController())
            {
                var nsFrmMain = window == null ? null : window.ToNSWindow();
                frm.ExcludedPorts = excludedPorts;
                if (DialogHelper.RunSheetForController(frm, nsFrmMain) != DialogResult.OK)
                {
                    return -1;
                }

                return frm.GeneratedPort;
            }
        }

        public String GetAccessDeniedMessage(CanSaveResult result, bool includeMissingGroups = true)
        {
            return App.GetAccessDeniedMessage(result, includeMissingGroups);
        }

        public string GetBatchActionCustomAppleScript()
        {
            var frm = new BatchActionCustomAppleScriptViewController();
            if (DialogHelper.RunSheetForController(frm) != DialogResult.OK)
            {
                // null signals cancellation to the caller.
                return null;
            }

            return frm.Script;
        }

        public ColorWrapper GetColorFromRGBA(float red, float blue, float green, float alpha)
        {
            return new NSColorWrapper(red, blue, green, alpha);
        }

        public string GetDropboxAccessToken(string appKey)
        {
            var frm = new DropboxValidationViewController(appKey);
            var result = DialogHelper.RunSheetForController(frm);
            // The token is read from the controller whatever the sheet returned.
            return frm.Token;
        }

        public string GetSecretServerCommentary()
        {
            // Shown with ShowDialog rather than as a sheet; a cancelled dialog yields null and OK
            // yields the entered comment.
            using (var dlg = new PromptCommentViewController(UIResources.gbPromptCommentSecretServer, ImageResources.DashboardSecretServerLarge))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                return dlg.Comment;
            }
        }

        public void HideWaitProgress()
        {
            App.HideWaitProgress();
        }

        public void Initialize()
        {
            App.Initialize();
        }

        public void Invoke(Action action)
        {
            ThreadManager.Invoke(action, false);
        }

        public void LoadAllConnectionView(bool saveStates)
        {
            // Not guarded by HasMainForm; a main form must exist.
            this.FrmMain.LoadAllConnectionView(saveStates);
        }

        public void LockUI()
        {
            this.FrmMain.Lock();
        }

        public bool PromptBeforeConnectionMessage(ConnectionEvents connectionEvent)
        {
            return DialogHelper.RunSheetForController(new BeforeConnectionPromptMessageViewController(connectionEvent)) == DialogResult.OK;
        }

        public IPromptCyberArkAIMResult PromptCyberArkAIMPassword()
        {
            // Either a password result or a result flagged Canceled is returned, never null.
            var frm = new CyberArkAimEnterPasswordViewController();
            if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
            {
                return new PromptCyberArkAIMResult() { Result = frm.Password };
            }
            else
            {
                return new PromptCyberArkAIMResult() { Canceled = true };
            }
        }

        public IPromptCyberArkAIMResult PromptCyberArkAIMReasonOrUsername(bool askReason)
        {
            // askReason picks between the reason sheet and the account-settings sheet for the
            // username. Cancelling either falls through to the shared Canceled result below.
            if (askReason)
            {
                var frm = new CyberArkAimReasonViewController();
                if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
                {
                    return new PromptCyberArkAIMResult() { Result = frm.Reason };
                }
            }
            else
            {
                var frm = new CyberArkAimMyAccountSettingsViewController();
                if (DialogHelper.RunSheetForController(frm) == DialogResult.OK)
                {
                    return new PromptCyberArkAIMResult() { Result = frm.Username };
                }
            }

            return new PromptCyberArkAIMResult() { Canceled = true };
        }

        public bool PromptCyberArkUsernameAndPassword()
        {
            return DialogHelper.RunSheetForController(new CyberArkMyAccountSettingsViewController()) == DialogResult.OK;
        }

        /// <summary>
        /// First evaluates the certificate with an SSL server policy for the given host name
        /// against the system trust settings. Unspecified and Proceed both count as trusted, and
        /// the method returns true without asking. Any other outcome asks the user through the
        /// single-argument overload, run via ThreadManager.Invoke. Its answer, captured in the
        /// local, is returned.
        /// </summary>
        public bool PromptForCertificate(X509Certificate certificate, string host)
        {
            var cert = host;
            var policy = SecPolicy.CreateSslPolicy(true, cert);
            var trust = new SecTrust(certificate, policy);
            var evalRes = trust.Evaluate();
            if (evalRes == SecTrustResult.Unspecified
                || evalRes == SecTrustResult.Proceed)
            {
                return true;
            }

            bool showSslCertificateWarning = false;
            // The lambda assigns to the captured local, which is read after Invoke returns.
            ThreadManager.Invoke(new Action(() => showSslCertificateWarning = this.PromptForCertificate(certificate)), false);

            return showSslCertificateWarning;
        }

        public void RefreshAllConnectionView(bool saveState, bool checkOnline)
        {
            // Skipped entirely while no main form exists, as are RefreshDataSources and
            // ApplyFilter.
            if (this.HasMainForm == true)
            {
                this.FrmMain.RefreshAllConnectionView(saveState, checkOnline);
            }
        }

        public void RefreshDataSources()
        {
            if (this.HasMainForm == true)
            {
                this.FrmMain.RefreshDataSources();
            }
        }

        /// <summary>
        /// Rebuilds the navigation tabs and toolbar only when they disagree with private-vault
        /// support. That happens when the vault is supported but missing from the navigation, or
        /// unsupported but still shown. When both agree, nothing changes.
        /// </summary>
        public void RefreshNavigationToolbar()
        {
            if (Kernel.PrivateConnectionService.IsSupported)
            {
                if (!DecoratorManager.NavBarControlDecorator.NavigationViewController.ContainsPrivateVault())
                {
                    // Tab location is updated before toolbar visibility, in both branches.
                    UpdateNavigationTabLocation();
                    SetToolbarItemsVisibility();
                }
            }

            else
            {
                if (DecoratorManager.NavBarControlDecorator.NavigationViewController.ContainsPrivateVault())
                {
                    UpdateNavigationTabLocation();
                    SetToolbarItemsVisibility();
                }
            }
        }

        public void RefreshSelectedDataSource()
        {
            // Same guard as HasMainForm, checked directly on App.
            if (App.FrmMain != null)
            {
                App.FrmMain.RefreshSelectedDataSource();
            }
        }

        public void RefreshView()
        {
            App.RefreshView();
        }

        /// <summary>
        /// Uses an as cast, so a main form that is missing or not an IConnectionSource leads to a
        /// NullReferenceException.
        /// </summary>
        public void RefreshView(bool checkOnline)
        {
            (this.FrmMain as IConnectionSource).RefreshView(checkOnline);
        }

        public void ResetLabels()
        {
            App.ResetLabels();
        }

        public bool RestoreApplication(IMainForm mainForm, bool forceMaximize)
        {
            // Returns App's answer unchanged.
            return App.RestoreApplication(mainForm, forceMaximize);
        }

        #endregion
    }
}
