/*
 * Implements the view and clipboard actions that work on a single connection entry, plus small
 * helpers for adding and cloning entries. Most credential actions pass through the same gates in
 * order. They reject null or unsupported entries, let ConnectionStatusUIManager.ProcessStatus
 * approve the entry's status, and check view or copy permission. Some also ask
 * ConnectionManager.GetMessageOpenSession whether the entry is offline before extracting anything.
 * Values come from ConnectionManager extraction or, for remote desktop entries, from the
 * credential type service, and go to the clipboard through ClipboardManager.CopySecure. Usage is
 * recorded and a tooltip shown only when that copy succeeds.
 */
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Core;
using Foundation;
using RemoteDesktopManager.AddOn;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ActionManager
    {
        /// <summary>
        /// Terminal entries are opened as a connection with an empty argument instead of showing
        /// contact details; every other type shows the contact view controller as a modal sheet.
        /// </summary>
        public static void ViewContact(Business.Connection currentConnection)
        {
            if (currentConnection.ConnectionType == ConnectionType.Terminal)
            {
                OpenConnection(currentConnection, string.Empty);
            }
            else
            {
                DialogResult dr = DialogHelper.RunSheetForController(new ConnectionContactViewController(currentConnection));
            }
        }

        /// <summary>
        /// Shows an entry's password or user name in a consultation dialog and copies the password
        /// unless the dialog is cancelled. Each failed gate returns silently, except a missing view
        /// permission on an entry that disallows the clipboard, which shows an error.
        /// </summary>
        public static void ViewCredentialPassword(Business.Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            // Unsupported connection types end the action with no message.
            if (!Kernel.ConnectionTypeService.IsSupported(connection))
            { return; }

            if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
            {
                return;
            }

            // The view-permission check runs only when clipboard use is disabled on the entry; an
            // entry that allows the clipboard skips it.
            if (!connection.AllowClipboard)
            {
                if (!SecurityManager.CanViewPassword(connection))
                {
                    View.ErrorMsg(string.Format(Properties.MsgResources.EnableViewThePassword, Properties.UIResources.lblAllowClipboardPassword));
                    return;
                }
            }

            bool isOffline;
            // Only the offline flag is used here; an offline entry stops the action before any
            // credential is extracted.
            string messageOpenSession = ConnectionManager.GetMessageOpenSession(connection, out isOffline);
            if (isOffline)
            {
                return;
            }
            
            const CredentialResolverConnectionType h = CredentialResolverConnectionType.Template;
            // force is true when the role may view passwords, when the entry allows the view
            // password action, or when its credentials are of the Template type; any one of the
            // three is enough, and the value is passed as ExtractCredentials' third argument.
            bool force = SecurityRoleManager.CanViewPassword(connection) || connection.AllowViewPasswordAction || connection.Credentials.CredentialType == h;

            Credential credential = ConnectionManager.ExtractCredentials(connection, true, force);
            // A null credential ends the action without showing anything.
            if (credential != null)
            {
                // The dialog work is run on the main application thread because it creates and
                // shows sheets.
                NSApplication.SharedApplication.InvokeOnMainThread(() =>
                {
                    DialogResult dialogResult = DialogResult.OK;
                    // For externally sourced credentials the external account is looked up and
                    // stored on the credential only when it is still null.
                    if (credential.IsFromExternalSource)
                    {
                        if (credential.ExternalAccount == null)
                            credential.ExternalAccount = SessionVaultManager.GetExternalAccountFromCredentialAndConnection(credential, connection);

                        // At the DataSource debug level an extra question tells the user whether
                        // the displayed value really came from the external source, naming that
                        // source when an account was found.
                        if (OptionManager.Options.IsDebugLevel(DebugLevel.DataSource))
                        {
                            if (credential.ExternalAccount == null)
                                dialogResult = View.OptionalConsultationQuestion(Properties.MsgResources.ViewExternalCredentialValue, string.Format(Properties.MsgResources.DisplayedCredentialIsNotFromExternalSource, connection.Name), ImageResources.RibbonView);
                            else
                                dialogResult = View.OptionalConsultationQuestion(Properties.MsgResources.ViewExternalCredentialValue, string.Format(Properties.MsgResources.DisplayedCredentialIsFromExternalSource, connection.Name, credential.ExternalAccount.Source.GetTranslatedSourceName()), ImageResources.RibbonView);
                        }
                    }

                    // The form is disposed when the using block ends, after RunSheet has returned
                    // its result.
                    using (var frmConsultation = new ConsultationForm())
                    {
                        frmConsultation.Text = string.Format(Properties.MsgResources.ConsultingCredential, connection.Name);
                        // Item 0 is the password and item 1 the user name; the handler below maps
                        // index 0 to the password and any other index to the user name, so the
                        // order of these Add calls must match that mapping.
                        frmConsultation.cbView.Items.Add(Properties.UIResources.lblPassword);
                        frmConsultation.cbView.Items.Add(Properties.UIResources.LblUsername0);
                        frmConsultation.tbText.Text = credential.Password;
                        // The index is set before the handler is attached, so this assignment does
                        // not run it; the text box was filled with the password explicitly just
                        // above.
                        frmConsultation.cbView.SelectedIndex = 0;    
                        frmConsultation.cbView.SelectedIndexChanged += (sender, e) => frmConsultation.tbText.Text = frmConsultation.cbView.SelectedIndex == 0 ? credential.Password : credential.UserName;
                        dialogResult = DialogHelper.RunSheet(frmConsultation);
                    }
                    // Focus goes back to the main form's active window once the sheet has closed.
                    View.MainForm.ActiveWindow.Focus();

                    // Any result other than Cancel copies the password, whichever field was on
                    // display when the dialog closed.
                    if(dialogResult != DialogResult.Cancel)
                        ClipboardManager.CopySecure(credential.Password, true);
                });
            }
        }

        /// <summary>
        /// Shows the connection history in deleted-entries mode and reloads the connection list
        /// only if the controller sets NeedRefresh.
        /// </summary>
        public static void ViewDeletedSessions()
        {
            ConnectionHistoryViewController historyForm = new ConnectionHistoryViewController { ViewDeletedMode = true };
            DialogHelper.RunSheetForController(historyForm);

            if (historyForm.NeedRefresh)
            {
                RefreshConnections(true, false, false, true, true);
            }
        }
		
		/// <summary>
		/// An already open global log view is focused and reused; a new embedded view with the
		/// shared log icon opens only when none is found.
		/// </summary>
		public static void ViewLogGlobal()
        {
            if (EmbeddedViewManager.FocusEmbeddedView(view => view is EmbeddedGlobalLogListView))
            {
                return;
            }

            IFormConnectionContainer container = EmbeddedViewManager.Open(null, new EmbeddedGlobalLogListController(), false, OpenConnectionMode.Auto, false, ImageResources.RibbonSharedLogSmall, true, null);
        }

        /// <summary>
        /// A missing log file yields empty text rather than an error, and the viewer still receives
        /// the file name.
        /// </summary>
        public static void ViewLogLocal()
        {
            string log = string.Empty;
            if (File.Exists(FileManager.ConnectionLogFileName))
            {
                log = Daldevel.Utils.FileUtils.ReadAllText(FileManager.ConnectionLogFileName);
            }

            DialogHelper.RunSheetForController(new ViewLogFileViewController(log, FileManager.ConnectionLogFileName, true, true));
        }

        /// <summary>
        /// Shows the one-time password view after the same status and permission gates as
        /// ViewCredentialPassword, but without its supported-type and offline checks.
        /// </summary>
        public static void ViewOTPPassword(Business.Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
            {
                return;
            }

            if (!connection.AllowClipboard)
            {
                if (!SecurityManager.CanViewPassword(connection))
                {
                    View.ErrorMsg(string.Format(Properties.MsgResources.EnableViewThePassword, Properties.UIResources.lblAllowClipboardPassword));
                    return;
                }
            }

            DialogResult dialogResult = DialogHelper.RunSheetForController(new ViewOTPViewController(connection));
        }

        /// <summary>
        /// Routes the view password action by entry type. Computer entries open in change-password
        /// mode, and remote desktop entries with a RandomOTPToken credential go to the OTP view.
        /// Everything else falls through to ViewCredentialPassword; a null entry does nothing.
        /// </summary>
        public static void ViewPassword(Business.Connection currentConnection)
        {
            if (currentConnection == null)
            {
                return;
            }

            if (currentConnection.ConnectionType == ConnectionType.Computer)
            {
                ExecuteEntry(currentConnection, OpenConnectionMode.ChangePassword);
                return;
            }

            if (currentConnection.ConnectionType == ConnectionType.RemoteDesktop)
            {
                var connectionType = currentConnection.Credentials.CredentialType;
                if (connectionType == CredentialResolverConnectionType.RandomOTPToken)
                {
                    ViewOTPPassword(currentConnection);
                    return;
                }
            }
            ViewCredentialPassword(currentConnection);
        }

        public static void ViewTodoGlobal()
        {
            if (EmbeddedViewManager.FocusEmbeddedView(view => view is EmbeddedGlobalTodoListView))
            {
                return;
            }

            IFormConnectionContainer container = EmbeddedViewManager.Open(null, new EmbeddedGlobalTodoListViewController(), false, OpenConnectionMode.Auto, false, ImageResources.RibbonTodoSmall, true, null);
        }

        #region Private Methods

        /// <summary>
        /// Builds a default group entry from the template, prepares it against the calling source,
        /// then adds it; the three boolean flags are passed to AddConnection by position.
        /// </summary>
        private static void AddDocGroupCallback(IConnectionSource source)
        {
            Business.Connection shot = TemplateManager.CreateDefaultTypeTemplate(DataEntryConnectionType.Group, null, false, string.Empty);
            PrepareAddConnection(source, shot);
            AddConnection(shot, true, true, false);
        }

        /// <summary>
        /// After an entry is added, the main view is refreshed and, when working offline, all
        /// connections are reloaded. The new item is then selected: a group entry selects its group
        /// under the navigation root, and any other entry is selected directly.
        /// </summary>
        private static void AddOptionCallback(Business.Connection newConnection)
        {
            ((IConnectionSource)View.MainForm).RefreshView(false);
            if (OfflineManager.IsOffline)
            {
                ((Forms.IMainForm)View.MainForm).LoadAllConnectionView(true);
            }


            if (newConnection.ConnectionType == ConnectionType.Group)
            {
                ((IConnectionSource)View.MainForm).SelectGroup(newConnection.Group, ConnectionRootType.Navigation);
            }
            else
            {
                ((IConnectionSource)View.MainForm).SelectConnection(newConnection, false);
            }
        }

        private static void CloneOptionCallback(Business.Connection sender)
        {
        }

        private static void OpenOptionCallback(Business.Connection sender, OpenConnectionMode mode)
        {
        }

        /// <summary>
        /// Data entry connections are removed only when filtering is requested and the mode is not
        /// Clone; otherwise the same array comes back unchanged. Example: with three entries, one
        /// of them a DataEntryConnection, doFiltering true and mode Auto return two entries, while
        /// mode Clone returns all three.
        /// </summary>
        private static Business.Connection[] ConnectionFilter(bool doFiltering, OpenConnectionMode mode, Business.Connection[] connections)
        {
            return doFiltering && mode != OpenConnectionMode.Clone ? connections.Where(entry => !(entry is DataEntryConnection)).ToArray() : connections;
        }

        /// <summary>
        /// Returns a new array of the same length holding one clone per element. Null input yields
        /// null and an empty array yields an empty array; clone is passed as the first Clone
        /// argument and true as the second.
        /// </summary>
        private static Business.Connection[] CreateClonedSessions(Business.Connection[] remoteSessions, bool clone)
        {
            if (remoteSessions == null)
            {
                return null;
            }
            Business.Connection[] cclone = new Business.Connection[remoteSessions.Length];
            for (int i = 0; i < remoteSessions.Length; i++)
            {
                cclone[i] = remoteSessions[i].Clone(clone, true);
            }
            return cclone;
        }


        /// <summary>
        /// Copies the entry's domain to the clipboard for every type except Computer, which the
        /// Computer-only domain callback further down handles.
        /// </summary>
        private static void CopyDomainCallback(Business.Connection currentConnection)
        {
            if (!CanCopyDomain(currentConnection))
            {
                return;
            }

            if (currentConnection == null)
            {
                return;
            }

            if (currentConnection.ConnectionType == ConnectionType.Computer)
            {
                return;
            }
            
            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            {
                return;
            }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }

            // The domain is extracted before the debug message so that the message can show the
            // resolved value.
            string domain = ConnectionManager.ExtractDomain(currentConnection, true);

           
            // At the DataSource debug level an info message shows the entry type, the domain and
            // the credential origin. The origin is the bracketed none label when there is no
            // credential connection id, and the bracketed not found label when that id does not
            // resolve. Otherwise it is the linked entry's credential type name.
            if (OptionManager.Options.IsDebugLevel(DebugLevel.DataSource))
            {
                string d = " [" + Properties.UIResources.lblNone + "]";

                if (!string.IsNullOrEmpty(currentConnection.CredentialConnectionID))
                {
                    var credential = ConnectionManager.FindConnection(currentConnection.CredentialConnectionID);

                    if (credential == null)
                    {
                        d = " [" + Properties.UIResources.lblNotFound + "]";
                    }
                    else
                    {
                        d = credential.Credentials.CredentialType.ToString();
                    }

                }

                View.InfoMsg(string.Format(Properties.MsgResources.DomainZForTheSessionTypeXWithCredentialIdY, currentConnection.ConnectionType, d, domain));
            }
            
            // Usage is recorded and the tooltip shown only when the clipboard copy succeeds; a
            // failed copy leaves no record.
            if (ClipboardManager.CopySecure(domain, true))
            {
                // The usage comment is built from empty strings because this path does not fetch
                // an open-session message.
                Kernel.DataEntryConnectionTypeService.TouchCopyDomain(currentConnection, new Business.OpenSessionComment(string.Empty, string.Empty), string.Empty);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.DomainWasCopiedInTheClipboard, ImageResources.RibbonCopyDomainLarge);
            }
        }

        /// <summary>
        /// Copies the extracted password; unlike the domain and user name callbacks, it does not
        /// exclude Computer entries.
        /// </summary>
        private static void CopyPasswordCallback(Business.Connection currentConnection)
        {
            if (!CanCopyPassword(currentConnection))
            {
                return;
            }

            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            { return; }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }


            string p = ConnectionManager.ExtractPassword(currentConnection, true);

            if (ClipboardManager.CopySecure(p, true))
            {
                Kernel.DataEntryConnectionTypeService.TouchCopyPassword(currentConnection, new Business.OpenSessionComment(string.Empty, string.Empty), string.Empty);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.PasswordWasCopiedInTheClipboard, ImageResources.RibbonCopyPasswordLarge);
            }
        }

        /// <summary>
        /// Remote desktop entries take the user name from the credential type service, which
        /// resolves a clone of the entry, and the resolver's description is recorded with the copy.
        /// A null resolution aborts silently. Other types use ConnectionManager.ExtractUserName
        /// with an empty description.
        /// </summary>
        private static void CopyUserNameCallback(Business.Connection currentConnection)
        {
            if (!CanCopyUserName(currentConnection))
            {
                return;
            }

            if (currentConnection == null)
            {
                return;
            }

            if (currentConnection.ConnectionType == ConnectionType.Computer)
            {
                return;
            }

            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            { return; }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }

            string u;
            string description = string.Empty;
            if (currentConnection.ConnectionType == ConnectionType.RemoteDesktop)
            {
                // A clone of the entry is resolved, while the original entry's ID is passed
                // separately as a string.
                var ir = Kernel.CredentialTypeService.GetCredentialResolved(currentConnection.Clone(true, false), currentConnection.ID.ToString(), CredentialRepositoryDestination.CopyElement, CredentialResolveMode.ViewPassword);

                if (ir == null)
                {
                    return;
                }
                description = ir.Description;
                u = ir.UserName;
            }
            else
            {
                u = ConnectionManager.ExtractUserName(currentConnection, true);
            }

            if (ClipboardManager.CopySecure(u, true))
            {
                // The description is the resolver's text for remote desktop entries and empty for
                // all other types.
                Kernel.DataEntryConnectionTypeService.TouchCopyUserName(currentConnection, new Business.OpenSessionComment(string.Empty, string.Empty), description);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.UserNameWasCopiedInTheClipboard, ImageResources.RibbonCopyUserNameLarge);
            }
        }

        /// <summary>
        /// Copies user name and password together as a two-element array in that order. Permission
        /// for either value is enough to continue, and the usage is recorded as a password copy
        /// carrying the resolver description.
        /// </summary>
        private static void CopyUserNamePasswordCallback(Business.Connection currentConnection)
        {
            if (currentConnection == null)
            {
                return;
            }

            if (currentConnection.ConnectionType == ConnectionType.Computer)
            {
                return;
            }

            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            { return; }

            // Only when both permissions are missing does the action stop here.
            if (!CanCopyUserName(currentConnection) && !CanCopyPassword(currentConnection))
            {
                return;
            }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }

            string description = string.Empty;
            string u;
            if (currentConnection.ConnectionType == ConnectionType.RemoteDesktop)
            {
                var ir = Kernel.CredentialTypeService.GetCredentialResolved(currentConnection.Clone(true, false), currentConnection.ID.ToString(), CredentialRepositoryDestination.CopyElement, CredentialResolveMode.ViewPassword);
                if (ir == null)
                {
                    return;
                }

                description = ir.Description;
                u = ir.UserName;
            }
            else
            {
                u = ConnectionManager.ExtractUserName(currentConnection, true);
            }

            // The password always comes from ConnectionManager, even when the user name came from
            // the resolver.
            string p = ConnectionManager.ExtractPassword(currentConnection, true);

            if (ClipboardManager.CopySecure(new[] { u, p }, true))
            {
                Kernel.DataEntryConnectionTypeService.TouchCopyPassword(currentConnection, new Business.OpenSessionComment(string.Empty, string.Empty), description);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.UserNameAndPasswordWereCopiedToTheClipboard, ImageResources.RibbonCopyUserNamePasswordLarge);
            }
        }

        /// <summary>
        /// Computer-only domain copy: it also requires the entry to be online and places the
        /// open-session message in the usage comment.
        /// </summary>
        private static void CopyWaykDomainCallback(Business.Connection currentConnection)
        {
            if (!CanCopyDomain(currentConnection))
            {
                return;
            }

            if (currentConnection == null)
            {
                return;
            }

            if (currentConnection.ConnectionType != ConnectionType.Computer)
            {
                return;
            }

            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            { return; }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }

            // GetMessageOpenSession both reports the offline state and supplies the message stored
            // with the usage; offline entries stop without copying.
            bool offline;
            string messageOpenSession = ConnectionManager.GetMessageOpenSession(currentConnection, out offline);
            if (offline)
            {
                return;
            }

            // The domain is extracted inside the copy call, after every gate has passed.
            if (ClipboardManager.CopySecure(ConnectionManager.ExtractDomain(currentConnection, true), true))
            {
                Kernel.DataEntryConnectionTypeService.TouchCopyDomain(currentConnection, new Business.OpenSessionComment(messageOpenSession, string.Empty), string.Empty);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.DomainWasCopiedInTheClipboard, ImageResources.RibbonCopyDomainLarge);
            }
        }

        /// <summary>
        /// Computer-only user name copy with the same online requirement and open-session message
        /// as the domain variant above.
        /// </summary>
        private static void CopyWaykUserNameCallback(Business.Connection currentConnection)
        {
            if (!CanCopyUserName(currentConnection))
            {
                return;
            }

            if (currentConnection == null)
            {
                return;
            }

            if (currentConnection.ConnectionType != ConnectionType.Computer)
            {
                return;
            }

            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            { return; }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }

            bool offline;
            string messageOpenSession = ConnectionManager.GetMessageOpenSession(currentConnection, out offline);
            if (offline)
            {
                return;
            }

            if (ClipboardManager.CopySecure(ConnectionManager.ExtractUserName(currentConnection, true), true))
            {
                Kernel.DataEntryConnectionTypeService.TouchCopyUserName(currentConnection, new Business.OpenSessionComment(messageOpenSession, string.Empty), string.Empty);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.UserNameWasCopiedInTheClipboard, ImageResources.RibbonCopyUserNameLarge);
            }
        }

        /// <summary>
        /// Computer-only copy of user name and password. An entry flagged PasswordForAdministrator
        /// requires the current user to be an administrator, otherwise an error is shown. On
        /// success, separate user name and password usages are recorded.
        /// </summary>
        private static void CopyWaykUserNamePasswordCallback(Business.Connection currentConnection)
        {
            if (currentConnection == null)
            {
                return;
            }

            if (!CanCopyUserName(currentConnection))
            {
                if (!CanCopyPassword(currentConnection))
                {
                    return;
                }
            }

            if (currentConnection.ConnectionType != ConnectionType.Computer)
            {
                return;
            }

            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            { return; }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }

            bool offline;
            string messageOpenSession = ConnectionManager.GetMessageOpenSession(currentConnection, out offline);
            if (offline)
            {
                return;
            }

            if (currentConnection.ConnectionType == ConnectionType.Computer)
            {
                // The administrator restriction is checked after the offline check, so an offline
                // entry returns before this error can appear.
                if (currentConnection.DataEntry.PasswordForAdministrator)
                {
                    if (!SecurityManager.IsAdministrator)
                    {
                        View.ErrorMsg(Properties.MsgResources.ThePasswordIsOnlyAvailableForAnAdministrator);
                        return;
                    }
                }
            }

            string u = ConnectionManager.ExtractUserName(currentConnection, true);
            string p = ConnectionManager.ExtractPassword(currentConnection, true);

            if (ClipboardManager.CopySecure(new[] { u, p }, true))
            {
                // Two separate usages are recorded, one for each copied value, both carrying the
                // same open-session message.
                Kernel.DataEntryConnectionTypeService.TouchCopyUserName(currentConnection, new Business.OpenSessionComment(messageOpenSession, string.Empty), string.Empty);
                Kernel.DataEntryConnectionTypeService.TouchCopyPassword(currentConnection, new Business.OpenSessionComment(messageOpenSession, string.Empty), string.Empty);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.UserNameAndPasswordWereCopiedToTheClipboard, ImageResources.RibbonCopyUserNamePasswordLarge);
            }
        }

        /// <summary>
        /// Copies user name and password for remote desktop and group entries. Remote desktop
        /// passwords come from the credential resolver, whose description is recorded on both
        /// usages, while group entries use ConnectionManager for the password. The user name always
        /// comes from ConnectionManager.ExtractUserName.
        /// </summary>
        private static void CopyWaykUserPasswordCallback(Business.Connection currentConnection)
        {
            if (currentConnection == null)
            {
                return;
            }

            if (!CanCopyUserName(currentConnection))
            {
                if (!CanCopyPassword(currentConnection))
                {
                    return;
                }
            }

            // Only remote desktop and group entries get past this check.
            if (currentConnection.ConnectionType != ConnectionType.RemoteDesktop && currentConnection.ConnectionType != ConnectionType.Group)
            {
                return;
            }

            if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
            { return; }

            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, false))
            {
                return;
            }

            if (currentConnection.ConnectionType == ConnectionType.Computer && currentConnection.DataEntry.PasswordForAdministrator)
            {
                if (!SecurityManager.IsAdministrator)
                {
                    View.ErrorMsg(Properties.MsgResources.ThePasswordIsOnlyAvailableForAnAdministrator);
                    return;
                }
            }

            bool offline;
            string messageOpenSession = ConnectionManager.GetMessageOpenSession(currentConnection, out offline);
            if (offline)
            {
                return;
            }

            string p;
            string description = string.Empty;
            if (currentConnection.ConnectionType == ConnectionType.RemoteDesktop)
            {
                // The resolver works on a clone of the entry, and a null result aborts silently
                // before anything is copied.
                var credentialInfo = Kernel.CredentialTypeService.GetCredentialResolved(currentConnection.Clone(true, false), currentConnection.ID.ToString(), CredentialRepositoryDestination.CopyElement, CredentialResolveMode.ViewPassword);

                if (credentialInfo == null)
                {
                    return;
                }

                p = credentialInfo.Password;
                description = credentialInfo.Description;

            }
            else
            {
                p = ConnectionManager.ExtractPassword(currentConnection, true);
            }

            string u = ConnectionManager.ExtractUserName(currentConnection, true);

            // The array order is user name then password, the same order as the other combined
            // copies.
            if (ClipboardManager.CopySecure(new[] { u, p }, true))
            {
                Kernel.DataEntryConnectionTypeService.TouchCopyUserName(currentConnection, new Business.OpenSessionComment(messageOpenSession, string.Empty), description);
                Kernel.DataEntryConnectionTypeService.TouchCopyPassword(currentConnection, new Business.OpenSessionComment(messageOpenSession, string.Empty), description);
                Kernel.UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.UserNameAndPasswordWereCopiedToTheClipboard, ImageResources.RibbonCopyUserNamePasswordLarge);
            }
        }

        #endregion
    }
}
