/*
 * Handles the session menu's commands for selected connections: batch edits, clipboard copies,
 * opening, closing, deleting and editing entries, group shortcuts and power changes. Each Cocoa
 * action is registered through Export with a selector name and forwards to a private handler with
 * the event-handler signature (object, EventArgs). Most wrappers pass a null sender; a few pass
 * the Cocoa sender through. All handlers read the selection from the shared Source (current,
 * focused, grouped or all selected connections) and hand the work to ActionManager,
 * ConnectionManager or a sheet controller. Batch handlers follow a fixed order: collect and
 * validate the selection, run a sheet, then apply an edit action or save inside a batch.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using Foundation;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class SessionMenuManager : BaseMenuManager
    {
        /// <summary>
        /// The selector string ends with a colon because the Objective-C action takes one argument,
        /// the sender; Export binds the Cocoa menu action to this overload.
        /// </summary>
        [Export("MnuBatchEditChangeCredential_Click:")]
        void MnuBatchEditChangeCredential_Click(NSObject sender)
        {
            // The null sender is enough here because this handler never reads its sender.
            this.MnuBatchEditChangeCredential_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Seeds a credential sheet from the focused connection, then either clears the credential
        /// on every selected connection or applies the sheet's edit action to each of them.
        /// </summary>
        private void MnuBatchEditChangeCredential_Click(object sender, EventArgs e)
        {
            // The two flags passed to PrepareBatchEdit differ between handlers: session editing
            // sets the first and security-group editing sets the second, while all other batch
            // handlers pass false for both.
            Connection[] connections = this.PrepareBatchEdit(false, false);
            // When validation fails, the handler returns before any sheet opens, so nothing is
            // changed.
            if (!ValidateBatchEdit(connections)) return;

            var controller = new BatchEditChangeCredentialViewController();
            // The sheet is prefilled only from CurrentConnection, but whatever the user confirms
            // is applied to every connection in the array.
            controller.UserName = this.Source.CurrentConnection.HostUserName;
            controller.Domain = this.Source.CurrentConnection.HostDomain;

            controller.CredentialConnectionID = this.Source.CurrentConnection.CredentialConnectionID;
            controller.CredentialConnectionGroup = this.Source.CurrentConnection.CredentialConnectionGroup;
            controller.CredentialDynamicValue = this.Source.CurrentConnection.CredentialDynamicValue;
            controller.CredentialDynamicDescription = this.Source.CurrentConnection.CredentialDynamicDescription;
            controller.CredentialDynamicConnectionID = this.Source.CurrentConnection.CredentialConnectionID;
            controller.CredentialPrivateVaultSearchString = this.Source.CurrentConnection.CredentialPrivateVaultSearchString;

            // Only an OK result applies changes; any other result leaves the connections
            // untouched.
            if(DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                // Reset takes precedence: when it is chosen, the entered credential fields are
                // ignored and each connection is cleared instead.
                if (controller.ResetCredentials == true)
                {
                    BatchEdit(connections, (aConnection) =>
                    {
                        aConnection.ClearCredential();
                    });
                    
                }
                else
                {
                    // BatchEdit runs the sheet's EditAction once per selected connection.
                    BatchEdit(connections, controller.EditAction);
                }
            }
        }

        [Export("MnuBatchEditChangeHostName_Click:")]
        void MnuBatchEditChangeHostName_Click(NSObject sender)
        {
            this.MnuBatchEditChangeHostName_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Follows the same steps as the credential handler: validate the selection, prefill from
        /// the focused connection, and apply EditAction to all connections on OK.
        /// </summary>
        private void MnuBatchEditChangeHostName_Click(object sender, EventArgs e)
        {
            Connection[] connections = this.PrepareBatchEdit(false, false);
            if (!ValidateBatchEdit(connections)) return;

            var controller = new BatchEditChangeHostNameViewController();
            // Only the focused connection's host is shown as the starting value, even when several
            // connections are selected.
            controller.HostName = this.Source.CurrentConnection.Host;

            if(DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                BatchEdit(connections, controller.EditAction);
            }
        }

        /// <summary>
        /// Shares BatchEditConnectionOverride with the Global handler below; the OverrideMode
        /// argument is the only difference between the two.
        /// </summary>
        private void MnuBatchEditConnectionLocalOverride_Click(object sender, EventArgs e)
        {
            this.BatchEditConnectionOverride(OverrideMode.Local);
        }

        [Export("MnuBatchEditConnectionOverride_Click:")]
        void MnuBatchEditConnectionOverride_Click(NSObject sender)
        {
            this.MnuBatchEditConnectionOverride_Click(null, EventArgs.Empty);
        }
        private void MnuBatchEditConnectionOverride_Click(object sender, EventArgs e)
        {
            this.BatchEditConnectionOverride(OverrideMode.Global);
        }

        [Export("MnuBatchEditGeneral_Click:")]
        void MnuBatchEditGeneral_Click(NSObject sender)
        {
            this.MnuBatchEditGeneral_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Unlike the other batch handlers, no edit action is applied after OK. The connections are
        /// saved as they are, so any change has to be made on the connection objects that the
        /// controller received.
        /// </summary>
        private void MnuBatchEditGeneral_Click(object sender, EventArgs e)
        {
            Connection[] connections = this.PrepareBatchEdit(false, false);
            if (!ValidateBatchEdit(connections)) return;

            // The sheet receives the whole selection, not only the focused connection.
            var controller = new BatchEditGeneralViewController(connections);
            if(DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                // Each save runs between BeginBatch and EndBatch. The finally block closes the
                // batch even if a save throws partway through the loop.
                ConnectionManager.DataSource.BeginBatch();
                try
                {
                    foreach (var connection in connections)
                    {
                        ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection, null);
                    }
                }
                finally
                {
                    ConnectionManager.DataSource.EndBatch();
                }
            }
            // The view refreshes whether the sheet was confirmed or cancelled.
            this.Source.RefreshView(true);
        }

        [Export("MnuBatchEditResetCredential_Click:")]
        void MnuBatchEditResetCredential_Click(NSObject sender)
        {
            this.MnuBatchEditResetCredential_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Clears the credential on every selected connection after the user confirms. It skips the
        /// sheet and uses a yes/no message instead.
        /// </summary>
        private void MnuBatchEditResetCredential_Click(object sender, EventArgs e)
        {
            Connection[] connections = this.PrepareBatchEdit(false, false);
            if (!ValidateBatchEdit(connections)) return;

            // Only a Yes answer continues; any other answer leaves the selection unchanged.
            if (DialogHelper.ShowMessage(MsgResources.ConfirmResetAllCredential, false) == System.Windows.Forms.DialogResult.Yes)
            {
                BatchEdit(connections, (aConnection) =>
                {
                    aConnection.ClearCredential();
                });
            }
        }

        [Export("MnuBatchEditResetPassword_Click:")]
        void MnuBatchEditResetPassword_Click(NSObject sender)
        {
            this.MnuBatchEditResetPassword_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Same confirm-then-apply flow as the credential reset, but only the password is cleared
        /// on each connection.
        /// </summary>
        private void MnuBatchEditResetPassword_Click(object sender, EventArgs e)
        {
            Connection[] connections = this.PrepareBatchEdit(false, false);
            if (!ValidateBatchEdit(connections)) return;

            if (DialogHelper.ShowMessage(MsgResources.ConfirmResetPassword, false) == System.Windows.Forms.DialogResult.Yes)
            {
                BatchEdit(connections, (aConnection) =>
                {
                    aConnection.ClearPassword();
                });
            }
        }

        [Export("MnuBatchEditSecurityGroup_Click:")]
        void MnuBatchEditSecurityGroup_Click(NSObject sender)
        {
            this.MnuBatchEditSecurityGroup_Click(null, EventArgs.Empty);
        }
        private void MnuBatchEditSecurityGroup_Click(object sender, EventArgs e)
        {
            // This is the only batch handler that sets the second PrepareBatchEdit flag.
            Connection[] connections = this.PrepareBatchEdit(false, true);
            if (!ValidateBatchEdit(connections)) return;

            // The sheet starts from the focused connection's security group, and the chosen group
            // is applied to all selected connections through EditAction.
            var controller = new BatchEditSecurityGroupViewController(this.Source.CurrentConnection.SecurityGroup);
            if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                BatchEdit(connections, controller.EditAction);
            }
        }

        [Export("MnuBatchEditSession_Click:")]
        void MnuBatchEditSession_Click(NSObject sender)
        {
            this.MnuBatchEditSession_Click(null, EventArgs.Empty);
        }
        private void MnuBatchEditSession_Click(object sender, EventArgs e)
        {
            // This is the only batch handler that sets the first PrepareBatchEdit flag.
            Connection[] connections = this.PrepareBatchEdit(true, false);
            if (!ValidateBatchEdit(connections)) return;

            // As in the general batch edit, OK saves the connections that the sheet edited, within
            // a begin/end batch that the finally block always closes.
            if(DialogHelper.RunSheetForController(new BatchEditViewController(connections)) == DialogResult.OK)
            {
                ConnectionService.DataSource.BeginBatch();
                try
                {
                    foreach (var connection in connections)
                    {
                        ConnectionService.SaveConnection(ConnectionManager.DataSource, connection, null);
                    }
                }
                finally
                {
                    ConnectionService.DataSource.EndBatch();
                }
            }
            // The refresh runs after either sheet result.
            this.Source.RefreshView(true);
        }

        [Export("MnuClipboardConnectionString_Click:")]
        void MnuClipboardConnectionString_Click(NSObject sender)
        {
            this.MnuClipboardConnectionString_Click(null, EventArgs.Empty);
        }
        private void MnuClipboardConnectionString_Click(object sender, EventArgs e)
        {
            // Acts on the focused connection only.
            ActionManager.CopyConnectionString(this.Source.CurrentConnection);
        }

        [Export("MnuClipboardCopy_Click:")]
        void MnuClipboardCopy_Click(NSObject sender)
        {
            this.MnuClipboardCopy_Click(null, EventArgs.Empty);
        }
        private void MnuClipboardCopy_Click(object sender, EventArgs e)
        {
            ClipboardCopy();
        }

        [Export("MnuClipboardCustom_Click:")]
        void MnuClipboardCustom_Click(NSObject sender)
        {
            // The sender is passed through because the handler reads the menu item's Tag.
            this.MnuClipboardCustom_Click(sender, EventArgs.Empty);
        }
        private void MnuClipboardCustom_Click(object sender, EventArgs e)
        {
            // The connection type of the focused connection supplies the custom clipboard
            // behaviour; when no type is found, the click is ignored.
            var controller = ConnectionTypeService.Find(Source.CurrentConnection);
            if (controller == null) return;

            // A sender that is not a Client.ToolStripMenuItem, including null, makes the handler
            // return without copying.
            var menuItem = sender as Client.ToolStripMenuItem;
            if (menuItem == null) return;

            // The Tag must hold a boxed int naming the custom entry; any other value makes the
            // unboxing cast below throw.
            var tag = menuItem.Tag;
            controller.ExecuteCustomClipboard(Source.CurrentConnection, (int)tag);
        }

        [Export("MnuClipboardDomain_Click:")]
        void MnuClipboardDomain_Click(NSObject sender)
        {
            this.MnuClipboardDomain_Click(null, EventArgs.Empty);
        }
        private void MnuClipboardDomain_Click(object sender, EventArgs e)
        {
            ActionManager.CopyDomain(this.Source.CurrentConnection);
        }

        [Export("MnuClipboardHost_Click:")]
        void MnuClipboardHost_Click(NSObject sender)
        {
            this.MnuClipboardHost_Click(null, EventArgs.Empty);
        }
        private void MnuClipboardHost_Click(object sender, EventArgs e)
        {
            // Unlike the other copy handlers, this one passes every selected connection rather
            // than only the focused one.
            var copiedest = ActionManager.CopyHostName(this.Source.CurrentConnections);
        }
        [Export("MnuClipboardPassword_Click:")]
        void MnuClipboardPassword_Click(NSObject sender)
        {
            this.MnuClipboardPassword_Click(null, EventArgs.Empty);
        }
        private void MnuClipboardPassword_Click(object sender, EventArgs e)
        {
            // A null connection skips the credential-type check and still reaches CopyPassword
            // below, which then receives null.
            Connection connection = Source.CurrentConnection;
            if (connection != null)
            {
                // For credentials resolved through AskCredentialManager, the copy runs on a
                // thread-pool task. The menu handler returns at once and does not wait for the
                // result.
                if (connection.Credentials.CredentialType == CredentialResolverConnectionType.AskCredentialManager)
                {
                    Task.Run(() =>
                         {
                             ActionManager.CopyPasswordAsync(connection);
                         });
                    // The return keeps the synchronous copy from also running after the background
                    // copy has started.
                    return;
                }
            }

            ActionManager.CopyPassword(connection);
        }

        [Export("MnuClipboardPaste_Click:")]
        void MnuClipboardPaste_Click(NSObject sender)
        {
            this.MnuClipboardPaste_Click(null, EventArgs.Empty);
        }
        private void MnuClipboardPaste_Click(object sender, EventArgs e)
        {
            ClipboardPaste();
        }

        [Export("MnuClipboardUrl_Click:")]
        void MnuClipboardUrl_Click(NSObject sender)
        {
            this.MnuClipboardUrl_Click(null, EventArgs.Empty);
        }
        private void MnuClipboardUrl_Click(object sender, EventArgs e)
        {
            ActionManager.CopyUrl(this.Source.CurrentConnection);
        }

        [Export("MnuClipboardUserName_Click:")]
        void MnuClipboardUserName_Click(NSObject sender)
        {
            this.MnuClipboardUserName_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Same split as the password copy: AskCredentialManager credentials are copied on a
        /// background task, and every other case is copied synchronously.
        /// </summary>
        private void MnuClipboardUserName_Click(object sender, EventArgs e)
        {
            Connection connection = Source.CurrentConnection;
            if (connection != null)
            {
                if (connection.Credentials.CredentialType == CredentialResolverConnectionType.AskCredentialManager)
                {
                    Task.Run(() =>
                         {
                             ActionManager.CopyUserNameAsync(connection);
                         });
                    return;
                }
            }

            ActionManager.CopyUserName(connection);
        }

        private void MnuClipboardUserNameAndPassword_Click(object sender, EventArgs e)
        {
            // This variant reads CurrentConnectionWithGroup, while the single-value copy handlers
            // read CurrentConnection.
            Connection connection = Source.CurrentConnectionWithGroup;
            if (connection != null)
            {
                if (connection.Credentials.CredentialType == CredentialResolverConnectionType.AskCredentialManager)
                {
                    Task.Run(() =>
                         {
                             ActionManager.CopyUserNameAndPasswordAsync(connection);
                         });
                    return;
                }
            }

            ActionManager.CopyUserNameAndPassword(connection);
        }

        [Export("MnuCloneConnection_Click:")]
        void MnuCloneConnection_Click(NSObject sender)
        {
            this.MnuCloneConnection_Click(null, EventArgs.Empty);
        }
        private void MnuCloneConnection_Click(object sender, EventArgs e)
        {
            ActionManager.Clone(this.Source);
        }

        [Export("MnuCloseAll_Click:")]
        void MnuCloseAll_Click(NSObject sender)
        {
            this.MnuCloseAll_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// The false argument is passed unchanged to CloseAll.
        /// </summary>
        private void MnuCloseAll_Click(object sender, EventArgs e)
        {
            this.CloseAll(false);
        }

        [Export("MnuClose_Click:")]
        void MnuClose_Click(NSObject sender)
        {
            this.MnuClose_Click(null, EventArgs.Empty);
        }
        private void MnuClose_Click(object sender, EventArgs e)
        {
            // When more than one connection is selected, each is closed in turn; otherwise only
            // CurrentConnection is closed. For example, three selected connections lead to three
            // CloseConnection calls, and one selected connection leads to a single call.
            var connections = this.Source.CurrentConnections;

            if (connections.Length > 1)
            {
                foreach (Connection connection in connections)
                {
                    ConnectionManager.CloseConnection(connection);
                }
            }
            else
            {
                ConnectionManager.CloseConnection(this.Source.CurrentConnection);
            }
        }

        [Export("MnuCollapseAll_Click:")]
        void MnuCollapseAll_Click(NSObject sender)
        {
            this.MnuCollapseAll_Click(null, EventArgs.Empty);
        }
        private void MnuCollapseAll_Click(object sender, EventArgs e)
        {
            ActionManager.CollapseAll(this.GetTreeViewOwner());
        }

        [Export("MnuContinuousPingConnection_Click:")]
        void MnuContinuousPingConnection_Click(NSObject sender)
        {
            // The sender is forwarded, although the ping handler does not read it.
            this.MnuContinuousPingConnection_Click(sender, EventArgs.Empty);
        }

        private void MnuContinuousPingConnection_Click(object sender, EventArgs e)
        {
            // Both flags are passed as true to SessionToolManager.Ping along with the whole
            // Source.
            SessionToolManager.Ping(this.Source, true, true);
        }

        [Export("MnuCreateGroupShortcutClick:")]
        void MnuCreateGroupShortcutClick(NSObject sender)
        {
            this.MnuCreateGroupShortcutClick(null, EventArgs.Empty);
        }
        /// <summary>
        /// Adds the selected connection, or the selected group when no connection is selected, to
        /// another group chosen in a sheet. It saves and logs the change, then refreshes the view.
        /// </summary>
        private void MnuCreateGroupShortcutClick(object sender, EventArgs e)
        {
            Connection currentConnection = this.Source.CurrentConnection;
            Connection currentGroupConnection = this.Source.CurrentGroupConnection;
            Connection connectionWithGroup = this.Source.CurrentConnectionWithGroup;

            // At least one of the two must be selected, or there is nothing to make a shortcut of.
            if (currentConnection == null && currentGroupConnection == null)
            {
                return;
            }


            // Edit rights are checked on the connection-with-group before the sheet opens, so a
            // refused user never sees the group picker.
            CanSaveResult res = SecurityService.CanEdit(connectionWithGroup);
            if (!res.Result)
            {
                this.ShowCantEditConnectionMessage(res);
                return;
            }

            // Session groups are offered, and only one target group can be picked.
            SelectGroupController controller = new SelectGroupController()
            {
                ShowSessionGroup = true,
                AllowsMultipleSelection = false
            };

            // The picker starts from the connection's own group; when only a group is selected, it
            // starts from an empty group path.
            if (currentConnection != null)
            {
                controller.LoadConnectionList(currentConnection.Group, ConnectionManager.Connections);
            }
            else
            {
                controller.LoadConnectionList(String.Empty, ConnectionManager.Connections);
            }

            // Cancelling, or confirming with nothing selected, ends the command without changes.
            if (DialogHelper.RunSheetForController(controller) == DialogResult.Cancel || controller.SelectedNodes.IsNullOrEmpty())
            {
                return;
            }

            // A second permission check applies to the target group, because adding to a group
            // needs its own rights separate from editing the source.
            res = SecurityService.CanAddInGroup(controller.CurrentGroup);
            if (!res.Result)
            {
                this.ShowCantEditConnectionMessage(res);
                return;
            }

            // A selected connection takes priority over the selected group.
            Connection shortcutConnection = currentConnection ?? currentGroupConnection;

            // The merge changes the connection object in memory; the SaveConnection call right
            // after it is what persists the new group membership.
            GroupConnectionTypeManager.MergeMultiGroups(shortcutConnection, controller.CurrentGroup);
            ConnectionManager.SaveConnection(ConnectionManager.DataSource, shortcutConnection, null);

            LogService.LogConnectionShortcutAdded(shortcutConnection);

            this.Source.RefreshView();
        }

        [Export("MnuDataEntryCopyPassword_Click:")]
        void MnuDataEntryCopyPassword_Click(NSObject sender)
        {
            this.MnuDataEntryCopyPassword_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Same background-or-synchronous split as the clipboard password copy, reading the focused
        /// connection.
        /// </summary>
        private void MnuDataEntryCopyPassword_Click(object sender, EventArgs eventArgs)
        {
            Connection connection = Source.CurrentConnection;
            if (connection != null)
            {
                if (connection.Credentials.CredentialType == CredentialResolverConnectionType.AskCredentialManager)
                {
                    Task.Run(() =>
                         {
                             ActionManager.CopyPasswordAsync(connection);
                         });
                    return;
                }
            }

            ActionManager.CopyPassword(connection);
        }

        [Export("MnuDataEntryCopyUserName_Click:")]
        void MnuDataEntryCopyUserName_Click(NSObject sender)
        {
            this.MnuDataEntryCopyUserName_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Same background-or-synchronous split as the clipboard user-name copy.
        /// </summary>
        private void MnuDataEntryCopyUserName_Click(object sender, EventArgs eventArgs)
        {
            Connection connection = Source.CurrentConnection;
            if (connection != null)
            {
                if (connection.Credentials.CredentialType == CredentialResolverConnectionType.AskCredentialManager)
                {
                    Task.Run(() =>
                         {
                             ActionManager.CopyUserNameAsync(connection);
                         });
                    return;
                }
            }

            ActionManager.CopyUserName(connection);
        }

        /// <summary>
        /// This handler reads CurrentConnection, unlike the clipboard variant, which reads
        /// CurrentConnectionWithGroup; otherwise the flow is the same.
        /// </summary>
        private void MnuDataEntryCopyUserNameAndPasswordClick(object sender, EventArgs eventArgs)
        {
            Connection connection = Source.CurrentConnection;
            if (connection != null)
            {
                if (connection.Credentials.CredentialType == CredentialResolverConnectionType.AskCredentialManager)
                {
                    Task.Run(() =>
                         {
                             ActionManager.CopyUserNameAndPasswordAsync(connection);
                         });
                    return;
                }
            }

            ActionManager.CopyUserNameAndPassword(connection);
        }

        [Export("MnuDataEntryEmbeddedViewClick:")]
        void MnuDataEntryEmbeddedViewClick(NSObject sender)
        {
            this.MnuDataEntryEmbeddedViewClick(null, EventArgs.Empty);
        }
        /// <summary>
        /// Always opens the entry in embedded mode, whatever display mode it has.
        /// </summary>
        private void MnuDataEntryEmbeddedViewClick(object sender, EventArgs e)
        {
            ActionManager.ExecuteEntry(this.Source.CurrentConnection, OpenConnectionMode.Embedded);
        }

        [Export("MnuDataEntryExternalViewClick:")]
        void MnuDataEntryExternalViewClick(NSObject sender)
        {
            this.MnuDataEntryExternalViewClick(null, EventArgs.Empty);
        }
        private void MnuDataEntryExternalViewClick(object sender, EventArgs e)
        {
        }

        [Export("MnuDataEntryOpenUrl_Click:")]
        void MnuDataEntryOpenUrl_Click(NSObject sender)
        {
            this.MnuDataEntryOpenUrl_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Opens the focused entry in the mode its display setting maps to: Embedded opens it
        /// embedded, and every other mapped value uses the Default mode.
        /// </summary>
        private void MnuDataEntryOpenUrl_Click(object sender, EventArgs eventArgs)
        {
            Connection connection = Source.CurrentConnection;
            // Nothing opens when no connection is focused.
            if (connection == null)
            {
                return;
            }

            if (DataEntryConnectionTypeService.GetDataEntryDisplayMode(connection.DisplayMode) == ConnectionDisplayMode.Embedded)
            {
                ActionManager.ExecuteEntry(connection, OpenConnectionMode.Embedded);
            }
            else
            {
                ActionManager.ExecuteEntry(connection, OpenConnectionMode.Default);
            }
        }

        [Export("MnuDataEntryViewClick:")]
        void MnuDataEntryViewClick(NSObject sender)
        {
            this.MnuDataEntryViewClick(null, EventArgs.Empty);
        }
        private void MnuDataEntryViewClick(object sender, EventArgs e)
        {
            // Uses CurrentFocusedConnection and opens the entry as a pop-up view.
            ActionManager.ExecuteEntry(this.Source.CurrentFocusedConnection, OpenConnectionMode.PopUpView);
        }


        [Export("MnuDeleteConnection_Click:")]
        void MnuDeleteConnection_Click(NSObject sender)
        {
            this.MnuDeleteConnection_Click(null, EventArgs.Empty);
        }
        private void MnuDeleteConnection_Click(object sender, EventArgs e)
        {
            // The delete runs only when a connection or a group is selected.
            if (this.Source.CurrentConnection == null && this.Source.CurrentGroupConnection == null)
            {
                return;
            }
            this.DeleteConnections();
        }

        [Export("MnuEditConnectionLocalOverride_Click:")]
        void MnuEditConnectionLocalOverride_Click(NSObject sender)
        {
            this.MnuEditConnectionLocalOverride_Click(null, EventArgs.Empty);
        }
        private void MnuEditConnectionLocalOverride_Click(object sender, EventArgs e)
        {
            this.EditConnectionOverride(OverrideMode.Local);
        }

        [Export("MnuEditConnectionOverride_Click:")]
        void MnuEditConnectionOverride_Click(NSObject sender)
        {
            this.MnuEditConnectionOverride_Click(null, EventArgs.Empty);
        }
        private void MnuEditConnectionOverride_Click(object sender, EventArgs e)
        {
            this.EditConnectionOverride(OverrideMode.Global);
        }

        private void MnuExecuteChannelTest_Click(object sender, EventArgs e)
        {
        }

        [Export("MnuEditConnection_Click:")]
        void MnuEditConnection_Click(NSObject sender)
        {
            this.MnuEditConnection_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Selecting the root opens root settings, unless PrivateConnectionManager is current; in
        /// that case the root falls through to the normal connection editor, like any other
        /// selection.
        /// </summary>
        private void MnuEditConnection_Click(object sender, EventArgs e)
        {
            if (this.Source.IsConnectionRootSelected)
            {
                if (!PrivateConnectionManager.IsCurrent)
                {
                    ActionManager.EditRootSettings();
                    return;
                }
            }

            ActionManager.EditConnection(this.Source);
        }

        [Export("MnuExpandAll_Click:")]
        void MnuExpandAll_Click(NSObject sender)
        {
            this.MnuExpandAll_Click(null, EventArgs.Empty);
        }
        private void MnuExpandAll_Click(object sender, EventArgs e)
        {
            ActionManager.ExpandAll(this.GetTreeViewOwner());
        }

        [Export("MnuExportDocument_Click:")]
        void MnuExportDocument_Click(NSObject sender)
        {
            this.MnuExportDocument_Click(null, EventArgs.Empty);
        }
        private void MnuExportDocument_Click(object sender, EventArgs e)
        {
            // Exports the focused connection; true is passed as the second argument.
            ExportDocumentResult exportResult = ActionManager.ExportDocumentAs(this.Source.CurrentConnection, true);
        }

        [Export("MnuFocus_Click:")]
        void MnuFocus_Click(NSObject sender)
        {
            this.MnuFocus_Click(null, EventArgs.Empty);
        }        
        private void MnuFocus_Click(object sender, EventArgs e)
        {
            // With no focused connection there is nothing to focus, so the handler returns.
            if (this.Source.CurrentConnection == null)
            {
                return;
            }

            ConnectionManager.FocusConnection(this.Source.CurrentConnection);
        }

        [Export("MnuIntelAMTOpenKVM_Click:")]
        void MnuIntelAMTOpenKVM_Click(NSObject sender)
        {
            this.MnuIntelAMTOpenKVM_Click(null, EventArgs.Empty);
        }
        private void MnuIntelAMTOpenKVM_Click(object sender, EventArgs e)
        {
        }

        [Export("MnuIntelAMTPowerDown_Click:")]
        void MnuIntelAMTPowerDown_Click(NSObject sender)
        {
            // The sender is forwarded because the handler reads the menu item's Text.
            this.MnuIntelAMTPowerDown_Click(sender, EventArgs.Empty);
        }
        private void MnuIntelAMTPowerDown_Click(object sender, EventArgs e)
        {
            // The sender is cast directly to Client.ToolStripMenuItem, and its Text is passed
            // along with the target power state Off.
            IntelAMTManager.RequestPowerStateChange(this.Source.CurrentConnection, Business.PowerState.Off, ((Client.ToolStripMenuItem)sender).Text);
        }

        [Export("MnuIntelAMTPowerUp_Click:")]
        void MnuIntelAMTPowerUp_Click(NSObject sender)
        {
            this.MnuIntelAMTPowerUp_Click(sender, EventArgs.Empty);
        }
        private void MnuIntelAMTPowerUp_Click(object sender, EventArgs e)
        {
            // Mirrors the power-down handler, with PowerState.On as the requested state.
            IntelAMTManager.RequestPowerStateChange(this.Source.CurrentConnection, Business.PowerState.On, ((Client.ToolStripMenuItem)sender).Text);
        }

        [Export("MnuIntelAMTReboot_Click:")]
        void MnuIntelAMTReboot_Click(NSObject sender)
        {
            // The sender is forwarded so the reboot handler gets the clicked menu item, as the
            // power handlers do.
            this.MnuIntelAMTReboot_Click(sender, EventArgs.Empty);
        }
    }
}
