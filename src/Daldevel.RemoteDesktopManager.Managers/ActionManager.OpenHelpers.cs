/*
 * Provides the private helpers behind the connection actions: copying or viewing a stored
 * password, opening a data entry as a web browser session, opening temporary connections, running
 * batch actions, opening several connections at once, exporting, searching tree nodes by group
 * path and choosing reconnect and default-open behaviour. The password helpers pass through the
 * same gates in the same order: type support, allowed connection types, status processing, the
 * administrator-only restriction and the open-session message prompt. Only after all of these is
 * any credential read. The open helpers hand their work to ConnectionManager and record the source
 * entry with MRUConnectionManager.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using AppKit;
    using Client;
    using Core;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
    using Daldevel.RemoteDesktopManager.Forms;
    using static Daldevel.RemoteDesktopManager.Kernel;
    using Foundation;
    using global::RemoteDesktopManager.AddOn;
    using Utils;
    using IO = System.IO;

	public static partial class ActionManager
    {
        #region Del
        /// <summary>
        /// Tries to delete the file up to 20 times, sleeping 100 ms before every attempt, including
        /// the first. A first-try success therefore still waits 100 ms, and twenty failures take
        /// about two seconds. Returns true only when a Delete call completed. Only IOException is
        /// retried; any other exception leaves the method.
        /// </summary>
        private static bool DeleteFileWithTry(string fileToDelete)
        {
            var fileName = fileToDelete;
            int maxAttempt = 20;
            bool isDeleted = false;
            while (maxAttempt > 0)
            {
                try
                {
                    Thread.Sleep(100);
                    IO.File.Delete(fileName);
                    LogService.LogInfo("Attempt to delete file " + fileName + " OK");
                    // Zeroing the counter is what ends the loop after a successful delete.
                    maxAttempt = 0;
                    isDeleted = true;
                }
                catch (IO.IOException)
                {
                    LogService.LogInfo("Attempt to delete file " + fileName + " Failed");
                    maxAttempt--;
                }
            }

            return isDeleted;
        }
        #endregion
        #region Action: Copy
        /// <summary>
        /// Copies the password of a credential, data entry or dynamic entry to the clipboard. Each
        /// guard that fails returns silently, except the administrator check, which warns first.
        /// The usage record and the tooltip follow only a successful copy.
        /// </summary>
        private static void CopyPasswordExtended(Connection value)
        {
            if (!CanCopyPassword(value))
                return;

            if (!ConnectionTypeService.IsSupported(value))
                return;

            if (value.ConnectionType != ConnectionType.Credential
                && value.ConnectionType != ConnectionType.DataEntry
                && value.ConnectionType != ConnectionType.Dynamic)
                return;

            if (!ConnectionStatusUIManager.ProcessStatus(value, false))
                return;

            if (value.ConnectionType == ConnectionType.DataEntry)
            {
                // The administrator-only restriction is checked only for data entries; credential
                // and dynamic entries skip it.
                if (value.DataEntry.PasswordForAdministrator)
                {
                    if (!SecurityManager.IsAdministrator)
                    {
                        MessageService.Instance.Warning(Properties.MsgResources.ThePasswordIsOnlyAvailableForAnAdministrator);
                        return;
                    }
                }
            }

            // The session message is requested before any password is read, so cancelling the
            // prompt leaves no credential touched. The message is later stored with the copy
            // record as an OpenSessionComment.
            var message = ConnectionManager.GetMessageOpenSession(value, out var isCancelled);
            if (isCancelled)
                return;

            var password = string.Empty;
            var credentialDescription = string.Empty;

            if (value.ConnectionType == ConnectionType.Dynamic)
            {
                // Dynamic entries resolve their credential from a clone of the entry. A null
                // result aborts the copy. The credential's description is kept for the usage
                // record, whereas other types leave it empty.
                var credential = CredentialTypeService.GetCredentialResolved(value.Clone(), value.ID.ToString(), CredentialRepositoryDestination.OriginalDataSource, CredentialResolveMode.Dynamic);

                if (credential == null)
                    return;

                credentialDescription = credential.Description;
                password = credential.Password;
            }
            else
            {
                password = ConnectionManager.ExtractPassword(value);
            }

            // TouchCopyPassword and the status tooltip depend on CopySecure returning true, so a
            // failed copy is neither recorded nor announced.
            if (ClipboardManager.CopySecure(password))
            {
                DataEntryConnectionTypeService.TouchCopyPassword(value, new OpenSessionComment(message), credentialDescription);
                UserNotificationService.ShowStatusToolTip(Properties.MsgResources.ClipboardNotification, Properties.MsgResources.PasswordWasCopiedInTheClipboard, ImageResources.RibbonCopyPasswordLarge);
            }
        }

        // Repeat of the public CopySerial in Managers/ActionManager.cs, kept there: callers outside reach it and it copies the serial.
        //private static void CopySerial(Connection value)
        //{
        //    if (!CanCopySerial(value))
        //        return;
        //
        //    if (!ConnectionTypeService.IsSupported(value))
        //        return;
        //
        //    if (value.ConnectionType != ConnectionType.DataEntry)
        //        return;
        //
        //    if (!ConnectionStatusUIManager.ProcessStatus(value, false))
        //        return;
        //
        //    var message = ConnectionManager.GetMessageOpenSession(value, out var isCancelled);
        //    if (isCancelled)
        //        return;
        //
        //    var serial = ConnectionManager.ExtractSerial(value);
        //
        //    var isEmpty = string.IsNullOrEmpty(serial);
        //}

        #endregion

        #region Action: Open

        private static void OpenConnection(Connection value, bool clone = false, OpenConnectionMode mode = OpenConnectionMode.Default)
        {
            // Builds a fresh WebBrowser connection from the fields of the entry's DataEntry and
            // opens it. The entry must therefore carry DataEntry data. The new instance reuses the
            // entry's ID, name and privacy flag.
            if (!ConnectionStatusUIManager.ProcessStatus(value, true))
                return;

            var connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.WebBrowser, false);
            connection.ID = value.ID;
            connection.ConnectionType = ConnectionType.WebBrowser;
            connection.Name = value.Name;
            connection.IsPrivate = value.IsPrivate;

            connection.WebBrowserUrl = value.DataEntry.Url;
            // The subtype is taken from BrowserApplication as stored, before the fallback on the
            // next line is applied.
            connection.ConnectionSubType = value.DataEntry.BrowserApplication.ToString();
            // An explicit browser choice wins; the default value falls back to the web setting.
            // For example, BrowserApplication = ApplicationDefault with WebBrowserApplication = X
            // yields X. The sub-application follows the same rule against
            // WebBrowserSubApplication.Default.
            var bApp = value.DataEntry.BrowserApplication != WebBrowserApplication.ApplicationDefault ? value.DataEntry.BrowserApplication : value.DataEntry.WebBrowserApplication;
            var bSubApp = value.DataEntry.BrowserSubApplication != WebBrowserSubApplication.Default ? value.DataEntry.BrowserSubApplication : value.DataEntry.WebBrowserSubApplication;
            connection.WebBrowserApplication = bApp;
            connection.Web.WebBrowserSubApplication = bSubApp;
            connection.CredentialConnectionID = value.DataEntry.CredentialConnectionID;
            connection.PersonalConnectionID = value.DataEntry.PersonalConnectionID;
            connection.CredentialConnectionGroup = value.DataEntry.CredentialConnectionGroup;
            connection.CredentialDynamicDescription = value.DataEntry.CredentialDynamicDescription;
            connection.CredentialDynamicValue = value.DataEntry.CredentialDynamicValue;
            connection.CredentialPrivateVaultSearchString = value.DataEntry.PrivateVaultSearchString;

            connection.Web.UserName = value.DataEntry.WebUserName;
            connection.Web.Domain = value.DataEntry.WebDomain;
            connection.Web.Password = value.DataEntry.WebPassword;
            connection.Web.UserNameControlId = value.DataEntry.WebUsernameHtmlElementName;
            connection.Web.DomainControlId = value.DataEntry.WebDomainHtmlElementName;
            connection.Web.PasswordControlId = value.DataEntry.WebPasswordHtmlElementName;
            connection.Web.OTPControlId = value.DataEntry.WebOTPHtmlElementName;
            connection.Web.SubmitControlId = value.DataEntry.WebSubmitHtmlElementName;
            // Login autofill is switched on for every connection built here, whatever the entry
            // holds.
            connection.Web.AutoFillLogin = true;
            connection.Web.CustomAutoFillHtmlItems = value.DataEntry.CustomAutoFillHtmlItems;
            connection.Web.OTPKey = value.DataEntry.WebOTPKey;
            connection.Web.OTPTimeStep = value.DataEntry.WebOTPTimeStep;
            connection.Web.OTPHashAlgorithm = value.DataEntry.WebOTPHashAlgorithm;
            connection.Web.OTPCodeSize = value.DataEntry.WebOTPCodeSize;

            // These default control IDs apply only when no username control ID is set. Inside that
            // case, the password and submit defaults fill only empty values. If a username ID is
            // present, empty password or submit IDs stay empty.
            if (string.IsNullOrEmpty(connection.Web.UserNameControlId))
            {
                connection.Web.UserNameControlId = "loginfmt";
                if (string.IsNullOrEmpty(connection.Web.PasswordControlId))
                    connection.Web.PasswordControlId = "passwd";
                if (string.IsNullOrEmpty(connection.Web.SubmitControlId))
                    connection.Web.SubmitControlId = "idSIButton9";
            }

            connection.Web.EnableWebBrowserExtension = value.DataEntry.WebEnableWebBrowserExtension;
            connection.Web.UseRegularExpression = value.DataEntry.WebUrlUseRegularExpression;

            connection.Web.BrowserExtensionLinkerCompareType = value.DataEntry.BrowserExtensionLinkerCompareTypeWeb;

            // When clone is true the caller's mode is used as is. Otherwise the entry's display
            // mode is mapped, for example Window to Popup and Embedded to EmbeddedIntoMain. Any
            // other display mode gives Default.
            OpenConnectionMode openMode;
            if (clone)
            {
                openMode = mode;
            }
            else
            {
                switch (value.DisplayMode)
                {
                    case ConnectionDisplayMode.Tab:
                        openMode = OpenConnectionMode.Tab;
                        break;
                    case ConnectionDisplayMode.Window:
                        openMode = OpenConnectionMode.Popup;
                        break;
                    case ConnectionDisplayMode.Embedded:
                        openMode = OpenConnectionMode.EmbeddedIntoMain;
                        break;
                    default:
                        openMode = OpenConnectionMode.Default;
                        break;
                }
            }

            connection.Events = value.Events.Clone();
            var result = ConnectionManager.OpenConnection(connection, openMode);
            // The MRU list records the source entry, not the browser connection built here. It is
            // added whatever the open returned.
            MRUConnectionManager.Add(value);
        }

        /// <summary>
        /// Adds the entry to the MRU list first, then wraps its view controller in a host
        /// controller in manual-connection mode. Embedded entries hand the controller to
        /// EmbeddedViewManager and return without disposing it. Otherwise the sheet runs modally
        /// and both controllers are disposed once it closes.
        /// </summary>
        private static void OpenTemporaryConnection(Connection value, string atStartup)
        {
            MRUConnectionManager.Add(value);
            var viewController = ViewControllerFactories.ConnectionView.CreateController(value);
            var controller = new ConnectionHostViewController(viewController, value, editMode: ConnectionEditMode.ManualConnection) { ShowSidebar = true };
            if (value.OpenEmbedded)
            {
                EmbeddedViewManager.OpenEmbeddedForm(value, controller);
                return;
            }
            var result = DialogHelper.RunSheetForController(controller);
            controller.Dispose();
            viewController.Dispose();
        }
        #endregion Action: Open

        #region Action: BatchAction

        /// <summary>
        /// Runs a batch action over the given connections. A null parameter from Setup means
        /// nothing runs and the method returns false.
        /// </summary>
        private static bool ExecuteBatchConnection(BaseBatchAction action, Connection[] values)
        {
            var batchActionResults = new BatchActionResults();
            var parameter = action.Setup(values);
            if (parameter == null)
                return false;

            batchActionResults.Parameter = parameter;
            // The full list is added before the loop, so every execution can see the whole
            // selection while CurrentConnection names the one being processed.
            parameter.Connections.AddRange(values);

            foreach (var connection in values)
            {
                parameter.CurrentConnection = connection;
                var result = BatchActionManager.ExecuteBatchAction(action, connection, parameter);
                batchActionResults.Add(result);
            }

            // With zero results the action is not committed and the view is not refreshed.
            // Otherwise Commit receives every result, and the view is refreshed after it.
            if (batchActionResults.ResultCount == 0)
                return false;

            action.Commit(batchActionResults);
            Windows.RefreshView(false);
            return true;
        }

        #endregion

        #region Open Connection
        /// <summary>
        /// Opens several connections together. It returns null on a null or empty array, on an
        /// unsupported type, when the data source is not ready after a refresh, and when an already
        /// open connection is focused or reconnected instead. Otherwise it returns the result of
        /// ConnectionManager.OpenConnections.
        /// </summary>
        private static ConnectionResult OpenConnection(Connection[] values, OpenConnectionMode mode, IConnectionSource windowContext)
        {
            if (ArrayUtils.IsNullOrEmpty(values))
                return null;

            if (!OfflineManager.IsOffline)
            {
                if (DataSourceService.DataSource.Security.IsTwoFactorSupported)
                {
                    // Online with two-factor support, each array element is replaced in place by a
                    // clone that includes child data. The caller's array therefore holds the
                    // clones afterwards. A refresh follows, and the open stops if the data source
                    // is neither ready nor offline.
                    for (var i = 0; i < values.Length; i++)
                        values[i] = values[i].Clone(includeChildData: true);

                    RefreshConnections(false, false, false, true, true);
                    if (!DataSourceService.IsReadyOrOffline)
                        return null;
                }
            }

            // A single unsupported entry cancels the open for the whole array.
            var hasConnectionUnsupported = false;
            foreach (var v in values)
            {
                if (!ConnectionTypeService.IsSupported(v))
                {
                    hasConnectionUnsupported = true;
                    break;
                }
            }

            if (hasConnectionUnsupported)
                return null;

            // Only the first connection's metadata decides. A new session is allowed when its
            // AllowMultipleConnections is True, or is None while the global option is on. For
            // example, option on and metadata False is not allowed. In that case an open
            // connection is reconnected or focused rather than opened again.
            if (!(OptionManager.Options.AllowMultipleConnectionPerSession && values[0].MetaInformation.AllowMultipleConnections == DefaultBoolean.None) &&
                !(values[0].MetaInformation.AllowMultipleConnections == DefaultBoolean.True))
            {
                if (ConnectionManager.CanFocusConnection(values))
                {
                    if (OptionManager.Options.ReconnectOnDoubleClick && ConnectionManager.CanCloseConnection(values[0]))
                    {
                        Reconnect(values[0]);
                        return null;
                    }
                    else
                    {
                        if (OptionManager.Options.ClearFilterOnOpenConnection)
                        {
                            Windows.Filter = string.Empty;
                            Windows.ApplyFilter();
                        }
                        if (OptionManager.Options.AutoFocusTabOnItemSelect)
                        {
                            ConnectionManager.FocusConnection(values[0]);
                        }
                        return null;
                    }
                }
            }
            // The application is brought to the front only when a single connection is opened.
            var openParameter = new OpenConnectionParameter(mode)
            {
                FocusApplication = values.Length == 1
            };

            return ConnectionManager.OpenConnections(values, openParameter);
        }
        #endregion Open Connection

        #region Export
        /// <summary>
        /// Shows a save panel for the chosen export type and runs the matching export from its
        /// callback with the chosen value. An empty array or an unlisted export type shows nothing.
        /// CSV and PDF both use the ZIP filter with the same initial name.
        /// </summary>
        static void ExportConnections(Connection[] connections, ConnectionExportType exportType, string exportName, NSWindow window)
        {
            if (connections.Any())
            {
                var folder = "droplet_backingfields";
                switch (exportType)
                {
                    case ConnectionExportType.Csv:
                        DialogHelper.ShowSavePanel(FilterConsts.ZIP_FILTER, folder, true, true, v => ExportCsv(v, connections, exportName), window);
                        break;
                    case ConnectionExportType.Html:
                        folder = "0xfedebabe5";
                        // For a single HTML export the suggested name is that connection's
                        // expanded name with an .html extension.
                        if (connections.Count() == 1)
                            folder = IO.Path.ChangeExtension(connections.First().NameExpanded, "html");

                        DialogHelper.ShowSavePanel(FilterConsts.HTML_FILTER, folder, true, true, v => ExportHtml(connections, v), window);
                        break;
                    case ConnectionExportType.Pdf:
                        DialogHelper.ShowSavePanel(FilterConsts.ZIP_FILTER, folder, true, true, v => ExportPdf(connections, v, exportName), window);
                        break;
                }
            }
        }
        #endregion

		#region Util

		/// <summary>
		/// Searches depth-first for nodes whose string Tag equals rootPath or lies below it. With
		/// rootPath "A\B", tags "A\B" and "A\B\C" match but "A\BC" does not. A node whose Tag is
		/// not a string is not added, but its children are still searched. Matches are ordered
		/// parent before descendants. A null root or empty path gives an empty array.
		/// </summary>
		private static ITreeListNode[] FindTreeListNode(ITreeListNode root, string rootPath)
		{
			if (root == null)
				return new TreeListNode[0];

			if (string.IsNullOrEmpty(rootPath))
				return new TreeListNode[0];

			var result = new List<ITreeListNode>(1);

			string group;
			if ((group = root.Tag as string) != null)
			{
				if (group == rootPath || group.StartsWith(rootPath + "\\"))
					result.Add(root);
			}

			foreach (ITreeListNode node in root.Nodes)
			{
				var n = FindTreeListNode(node, rootPath);
				if (n != null && n.Length > 0)
					result.AddRange(n);
			}

			return result.ToArray();
		}

        #endregion

        #region Reconnect
        /// <summary>
        /// Returns true only when the force-full-reconnect option is on, the connection is a remote
        /// desktop and its RDP gateway hostname is not empty.
        /// </summary>
        private static bool ShouldForceFullReconnect(Connection selectedConnection)
        {
            if (!OptionManager.Options.ForceFullReconnectWithRDPGateway)
                return false;

            if (selectedConnection == null || selectedConnection.ConnectionType != ConnectionType.RemoteDesktop)
                return false;

            return !string.IsNullOrEmpty(selectedConnection.RDP.GatewayHostname);
        }
		#endregion

		/// <summary>
		/// Checks the group, data-entry and credential types in that order, and the first match
		/// supplies the default action. Any other type gives Default.
		/// </summary>
		private static OpenConnectionMode GetConnectionDefaultAction(Connection value)
		{
			if (ConnectionDefinitionManager.IsGroupType(value))
				return GroupConnectionTypeManager.GetDefaultAction(value);
			if (ConnectionDefinitionManager.IsDataEntryType(value))
				return DataEntryConnectionTypeManager.GetDefaultAction(value);
			if (ConnectionDefinitionManager.IsCredentialType(value))
				return CredentialTypeManager.GetDefaultAction(value);
			return OpenConnectionMode.Default;
		}

		/// <summary>
		/// A null query returns null at once. Otherwise the UnableToExecuteAction error is shown,
		/// and null is returned as well.
		/// </summary>
		private static ConnectionResult OpenCredentialQueryInformation(Connection query)
		{
			if (query == null)
				return null;

			var result = DialogHelper.ShowErrorMessage(Properties.MsgResources.UnableToExecuteAction);
			return null;
		}

		#region View Password
		/// <summary>
		/// Shows a connection's user name, domain and password in a sheet. It applies the same
		/// type, status, administrator and session-message gates as the copy helper, but starts
		/// from a null check and passes true to ProcessStatus.
		/// </summary>
		private static void ViewPasswordExtended(Connection value)
        {
            if (value == null)
                return;

            if (!ConnectionTypeService.IsSupported(value))
                return;

            if (value.ConnectionType != ConnectionType.Credential
                && value.ConnectionType != ConnectionType.DataEntry
                && value.ConnectionType != ConnectionType.Dynamic)
                return;

            if (!ConnectionStatusUIManager.ProcessStatus(value, true))
                return;

            if (value.ConnectionType == ConnectionType.DataEntry)
            {
                if (value.DataEntry.PasswordForAdministrator)
                {
                    if (!SecurityManager.IsAdministrator)
                    {
                        MessageService.Instance.Warning(Properties.MsgResources.ThePasswordIsOnlyAvailableForAnAdministrator);
                        return;
                    }
                }
            }

            var message = ConnectionManager.GetMessageOpenSession(value, out var isCancelled);
            if (isCancelled)
                return;

            // OTP is included only when the entry allows the view-password action. A null result
            // ends the method without showing anything.
            var credentialInfo = ConnectionManager.ExtractCredentials(value, allowOTP: value.AllowViewPasswordAction);

            if (credentialInfo == null)
                return;

            if (credentialInfo != null)
            {
                using (var viewPassword = new ViewPasswordViewController(value, credentialInfo.UserName, credentialInfo.Domain, credentialInfo.Password, new OpenSessionComment(message)))
                {
                    DialogHelper.RunSheetForController(viewPassword);
                    // The view is recorded only after the sheet closes and only if a password was
                    // present. The using block disposes the controller afterwards.
                    if (!string.IsNullOrEmpty(credentialInfo.Password))
                        DataEntryConnectionTypeService.TouchViewPassword(value);
                }
            }
        }
        #endregion
    }
}
