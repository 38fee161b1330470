/*
 * Works out, for the current selection, which items of a session context menu are shown and
 * enabled, and fills the text and images of the custom clipboard items. A single
 * ConnectionControlStates snapshot of the selection is built first. Shared gates are then derived
 * from it: ready plus licence, ready-or-offline plus licence, check-out fulfilment, online policy
 * and the credential-copy option. Items are set section by section, and several later rules read
 * the Enabled value of items set earlier. Import/export items are handed to
 * SetControlStatesForImportExport, and AddActionNone and EnsureNoDoubleSeparator run last, once
 * every visibility is known.
 */
using System;
using System.Linq;
using Client;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class SessionMenuManager : BaseMenuManager
	{
        /// <summary>
        /// Recomputes every menu flag from scratch on each call. Order matters inside the body:
        /// MnuViewTerminalServer, the hypervisor items, MnuReconnect, MnuProperties and the
        /// tools-group loop read Enabled values assigned earlier in this same method, so moving an
        /// assignment below its reader changes the result.
        /// </summary>
        protected override void InternalSetControlStates()
        {
            // Captured once so the null check and the snapshot use the same source instance; later
            // rules still read this.Source directly for root and current-group state.
            IConnectionSource connectionSource = this.Source;

            // With no source or no data source the method exits before touching any item, so the
            // menu keeps whatever states the previous call left.
            if (connectionSource is null || ConnectionManager.DataSource is null)
            {
                return;
            }

            // Every rule below reads selection facts from this one object, so all items agree on
            // what is selected even if the source changes while the menu is being built.
            ConnectionControlStates connectionControlStates = new ConnectionControlStates(connectionSource);

            // Cached once because both values feed the licence-combined gates used by most Enabled
            // rules below.
            bool isReady = IsReady;
            bool isReadyOrOffline = IsReadyOrOffline;

            // per type
            SetControlLabels(connectionControlStates.CurrentConnections, connectionControlStates);

            // Held at false, so MnuRenameConnection.Visible always ends up true and the negated
            // term in the rename Enabled rule always passes.
            bool allowGroupActionForDataEntry = false;
            // Both flags come from the same option value. NoCredential turns off allowCopyUserName
            // only, and NoPassword turns off allowShortcuts only. Under NoPassword the combined
            // user-name-and-password items can still show, while the separate user-name and
            // password shortcuts are hidden.
            bool allowCopyUserName = OptionManager.Options.CredentialCopyOption != CredentialCopyOptionMode.NoCredential;
            bool allowShortcuts = (OptionManager.Options.CredentialCopyOption != CredentialCopyOptionMode.NoPassword);

            // security
            CustomSecurity security = SecurityService.CustomSecurity;

            bool canDataEntryOrCredentialsCopyUserName = (connectionControlStates.IsDataEntry || connectionControlStates.IsCredentials) && connectionControlStates.IsSingle ? ActionManager.CanCopyUserName(connectionControlStates.SingleConnection) : false;
            bool canDataEntryOrCredentialsCopyPassword = ActionManager.CanCopyPassword(connectionControlStates.SingleConnection);

            // Items that need a live connection use this gate. Items that may also work offline
            // use the OrOffline variant on the next line.
            bool isReadyAndLicense = isReady && LicenseNotExpired;
            bool isReadyOrOfflineAndLicense = isReadyOrOffline && LicenseNotExpired;

            bool containsCheckedOutOneConnection = connectionControlStates.ContainsCheckedOut;
            // The ternary binds last, so the condition is the whole OR chain. Example: a single
            // entry checked out by another user, with no group or root selected, yields false even
            // when IsRequiredCheckOutFulfilled is true. That disables most open, copy and edit
            // items. Selecting a group or the root falls through to IsRequiredCheckOutFulfilled
            // instead.
            bool fulfillCheckOutRequired = !connectionControlStates.ContainsCheckedOutByOtherUser || connectionControlStates.IsGroupSelected || connectionControlStates.IsRootSelected ? connectionControlStates.IsRequiredCheckOutFulfilled : false;
            // Because && binds before ||, this reads (IsAllowOffline && IsOffline) || !IsOffline.
            // It is true whenever online; when offline it holds only if the selection allows
            // offline use.
            bool isOnlinePolicy = connectionControlStates.IsAllowOffline && OfflineManager.IsOffline || !OfflineManager.IsOffline;

            // May differ from SingleConnection when a group is selected. The override, clone, VPN
            // and copy rules below use it so that groups are covered too.
            Connection selectedConnectionByGroup = connectionControlStates.ConnectionWithGroup;
            if (selectedConnectionByGroup != null && connectionControlStates.SingleConnection != selectedConnectionByGroup)
            {
                bool canCopyPassword = ActionManager.CanCopyPassword(selectedConnectionByGroup);
            }

            //-------------------------- Data entry ------------------------------------------

            MnuDataEntryOpenUrl.Visible = connectionControlStates.CanOpenUrl;
            // The IsSingle test comes before the SingleConnection.DataEntry.Url access, so &&
            // short-circuiting keeps multi-selections from reaching it. Both the raw check-out
            // requirement and the combined fulfilment gate must hold.
            MnuDataEntryOpenUrl.Enabled = (connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && !string.IsNullOrEmpty(connectionControlStates.SingleConnection.DataEntry.Url) && connectionControlStates.IsRequiredCheckOutFulfilled) && fulfillCheckOutRequired && isReadyAndLicense;

            // Uses the allowCopyUserName flag rather than allowShortcuts, so this combined item
            // survives the NoPassword option. Entries of the GPOMachineUser connection type are
            // excluded.
            MnuDataEntryCopyUserNameAndPassword.Visible = allowCopyUserName && connectionControlStates.CanCopyUserName && connectionControlStates.CanCopyPassword && connectionControlStates.IsDataEntry && connectionControlStates.Connection.DataEntry.CommonConnectionType() != DataEntryConnectionType.GPOMachineUser;
            MnuDataEntryCopyUserNameAndPassword.Enabled = fulfillCheckOutRequired && isReadyOrOfflineAndLicense;

            // Gated by allowShortcuts, so under NoPassword even the user-name-only copy is hidden
            // for data entries.
            MnuDataEntryCopyUserName.Visible = allowShortcuts && connectionControlStates.CanCopyUserName && connectionControlStates.IsDataEntry;
            MnuDataEntryCopyUserName.Enabled = fulfillCheckOutRequired && isReadyOrOfflineAndLicense;

            MnuDataEntryCopyPassword.Visible = allowShortcuts && connectionControlStates.CanCopyPassword && connectionControlStates.IsDataEntry && connectionControlStates.Connection.DataEntry.CommonConnectionType() != DataEntryConnectionType.GPOMachineUser;
            MnuDataEntryCopyPassword.Enabled = fulfillCheckOutRequired && isReadyOrOfflineAndLicense;

            // The ternary takes the role check only for a single selection that is either a data
            // entry with a post-connection typing macro or a macro script tool; otherwise it is
            // false. This value drives only the separator below; the run item itself follows
            // CanExecuteDataEntryMacro.
            bool canViewDataEntryMacro = connectionControlStates.IsSingle && ((connectionControlStates.IsDataEntry && !string.IsNullOrEmpty(connectionControlStates.SingleConnection.Events.AfterConnectionTypingMacro)) || connectionControlStates.IsMacroScriptTool) ? SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceCanExecuteMacro) : false;

            MnuDataEntryRunTypingMacro.Visible = connectionControlStates.CanExecuteDataEntryMacro;
            MnuDataEntryRunTypingMacro.Enabled = connectionControlStates.CanExecuteDataEntryMacro && isReadyOrOfflineAndLicense;
            SepDataEntryRunTypingMacro.Visible = canViewDataEntryMacro && connectionControlStates.IsDataEntry;
            MnuDataEntryRunTypingMacroFromList.Visible = ApplicationManager.IsRemoteDesktopManager;
            // Documents get a second path: a document whose own check-out requirement is met can
            // be opened even when fulfillCheckOutRequired is false because another user holds the
            // check-out.
            MnuDataEntryRunTypingMacroFromList.Enabled = connectionControlStates.SupportOpen && (fulfillCheckOutRequired || (connectionControlStates.IsDocument && connectionControlStates.IsRequiredCheckOutFulfilled));


            MnuOpenConnection.Visible = connectionControlStates.SupportOpen && !connectionControlStates.IsContact;
            // Same open rule as the macro-from-list item, plus the ready-or-offline licence gate.
            MnuOpenConnection.Enabled = (connectionControlStates.SupportOpen && (fulfillCheckOutRequired || (connectionControlStates.IsDocument && connectionControlStates.IsRequiredCheckOutFulfilled))) && isReadyOrOfflineAndLicense;

            // Shared base for both check-in and check-out visibility. Offline mode and unsupported
            // connection-state tracking hide both items regardless of the selection.
            bool canCheckOut = isReadyAndLicense && ConnectionStateManager.IsSupported && connectionControlStates.HasConnection && connectionControlStates.CanCheckOut && !OfflineManager.IsOffline;
            // && binds before ||, so the alternative to ContainsCurrentUserCheckOut is: override
            // right AND exactly one entry AND no group selected. Example: an administrator with
            // the override right, single entry checked out by someone else, sees Check In. With
            // two entries selected the same user does not.
            MnuCheckIn.Visible = !connectionControlStates.IsRootSelected && canCheckOut && containsCheckedOutOneConnection && (connectionControlStates.ContainsCurrentUserCheckOut || SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceCanOverrideCheckOutCheckIn) && connectionControlStates.CurrentConnections.Length == 1 && connectionControlStates.IsGroupSelected == false);
            // Enabled drops the single-entry restriction used for visibility; it needs either the
            // user's own check-out or the override right.
            MnuCheckIn.Enabled = (connectionControlStates.ContainsCurrentUserCheckOut || SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceCanOverrideCheckOutCheckIn)) && isReadyAndLicense;

            // Two branches: a check-out already exists and the selection is multiple, a group or
            // the user's own; or a check-out-ready entry exists that can be checked out manually.
            // A single entry checked out only by another user shows the item only through the
            // second branch.
            MnuCheckOut.Visible = !connectionControlStates.IsRootSelected && canCheckOut && (containsCheckedOutOneConnection && (connectionControlStates.CurrentConnections.Length > 1 || connectionControlStates.IsGroupSelected || connectionControlStates.ContainsCurrentUserCheckOut) || connectionControlStates.ContainsCheckOutReadyEntry && connectionControlStates.CanCheckOutChildConnectionManually);
            MnuCheckOut.Enabled = isReadyAndLicense;

            MnuDefaultOpenConnection.Enabled = connectionControlStates.HasConnection;

            // The ternary guards the Document access: only a single document reaches AllowExport,
            // and anything else is hidden.
            MnuExportDocument.Visible = connectionControlStates.IsSingle && connectionControlStates.IsDocument ? connectionControlStates.SingleConnection.Document.AllowExport : false;
            // Parsed as (isReadyAndLicense && IsSingle) ? IsDocument : false, so the item shows
            // only for one document while ready and licensed.
            MnuUpdateDocument.Visible = isReadyAndLicense && connectionControlStates.IsSingle ? connectionControlStates.IsDocument : false;
            // Offline, a single document with embedded attachment data cannot be updated;
            // multi-selections skip that test. Connection is null-checked before reading
            // DocumentDataMode, and ReadOnly documents disable the item.
            MnuUpdateDocument.Enabled = (isReadyAndLicense && connectionControlStates.CanEdit && (!connectionControlStates.IsSingle || !connectionControlStates.HasEmbeddedDataInAttachment || !OfflineManager.IsOffline) && !(connectionControlStates.Connection is null) && connectionControlStates.Connection.Document.DocumentDataMode != DocumentDataMode.ReadOnly) && fulfillCheckOutRequired;

            // Both data entry separators share the same rule and appear only for a data entry
            // selection that is not the root.
            SepDataEntry.Visible = connectionControlStates.IsDataEntry && connectionControlStates.HasConnection && !connectionControlStates.IsRootSelected;
            SepDataEntry2.Visible = connectionControlStates.IsDataEntry && connectionControlStates.HasConnection && !connectionControlStates.IsRootSelected;
            // Groups and contacts also get the view item, not only data entries; the root never
            // does.
            MnuDataEntryView.Visible = (connectionControlStates.IsDataEntry || connectionControlStates.IsContact || connectionControlStates.IsGroupSelected) && !connectionControlStates.IsRootSelected;
            MnuDataEntryView.Enabled = (connectionControlStates.IsDataEntry || connectionControlStates.IsGroupSelected || connectionControlStates.IsContact) && isReadyOrOfflineAndLicense;

            MnuDataEntryExternalView.Visible = connectionControlStates.CanOpenUrl;
            // External and embedded views share the open-URL test on a single data entry with a
            // non-empty URL, but they skip the check-out and licence gates that Open URL applies.
            MnuDataEntryExternalView.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && !string.IsNullOrEmpty(connectionControlStates.SingleConnection.DataEntry.Url);
            MnuDataEntryEmbeddedView.Visible = connectionControlStates.CanOpenUrl;
            MnuDataEntryEmbeddedView.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && !string.IsNullOrEmpty(connectionControlStates.SingleConnection.DataEntry.Url);
            // The ternary returns CanCopyPassword only for a single data entry; other selections
            // are hidden.
            MnuDataEntryPasswordView.Visible = connectionControlStates.IsDataEntry && connectionControlStates.IsSingle ? connectionControlStates.CanCopyPassword : false;
            MnuDataEntryPasswordView.Enabled = (connectionControlStates.CurrentConnectionSupported && connectionControlStates.CanCopyPassword) && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;

            // Non-data-entry password view has three paths: a single credential entry, a single
            // session or document, or a group whose group-level password can be copied. Enabled
            // repeats these paths and adds support, check-out and licence gates.
            MnuPasswordView.Visible = !connectionControlStates.IsDataEntry && ((connectionControlStates.IsCredentials && connectionControlStates.IsSingle && connectionControlStates.CanCopyPassword) || (connectionControlStates.IsSessionTypeOrDocument && connectionControlStates.IsSingle && connectionControlStates.CanCopyPassword) || (connectionControlStates.IsGroupSelected && connectionControlStates.CanCopyPasswordWithGroup));
            MnuPasswordView.Enabled = (connectionControlStates.CurrentConnectionSupported && ((connectionControlStates.IsCredentials && connectionControlStates.IsSingle && connectionControlStates.CanCopyPassword) || (connectionControlStates.IsSessionTypeOrDocument && connectionControlStates.IsSingle && connectionControlStates.CanCopyPassword) || (connectionControlStates.IsGroupSelected && connectionControlStates.CanCopyPasswordWithGroup))) && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;

            // per type
            MnuActions.Visible = false;
            // The actions item is hidden, but its Enabled value is still computed for a single
            // openable entry.
            MnuActions.Enabled = connectionControlStates.SupportOpen && connectionControlStates.IsSingle && isReadyOrOfflineAndLicense;

            SepLoggedActions.Visible = true;

            // The open-with-parameters policy both hides and disables this item, since the policy
            // flag appears in each expression.
            MnuOpen.Visible = connectionControlStates.IsSessionType && !PolicyManager.Policy.DisableOpenWithParameters;
            MnuOpen.Enabled = (connectionControlStates.SupportOpen && fulfillCheckOutRequired && !PolicyManager.Policy.DisableOpenWithParameters) && isReadyOrOfflineAndLicense;

            // The typing macro item needs a single session with a non-empty post-connection macro.
            // Enabled repeats the same test and adds the ready-or-offline licence gate.
            MnuRunTypingMacro.Visible = connectionControlStates.IsSessionType && connectionControlStates.IsSingle && !string.IsNullOrEmpty(connectionControlStates.SingleConnection.Events.AfterConnectionTypingMacro);
            MnuRunTypingMacro.Enabled = (connectionControlStates.IsSessionType && connectionControlStates.IsSingle && !string.IsNullOrEmpty(connectionControlStates.SingleConnection.Events.AfterConnectionTypingMacro)) && isReadyOrOfflineAndLicense;

            // True only for more than one selected entry while the multi-selection log-off option
            // is on. It hides the single log-off item and disables the log-off-all item below.
            bool isLogOffDisable = ((connectionControlStates.CurrentConnections.Length > 1) && (OptionManager.Options.RDPLogOffDisableOnMultipleSelection));

            MnuLogOff.Visible = connectionControlStates.SupportLogOff && connectionControlStates.CanCloseConnection && connectionControlStates.LogOffEnabled && !isLogOffDisable && !connectionControlStates.IsDataEntry;

            // Evaluated once over the whole selection and reused for both visibility and enabled
            // state.
            bool canFocusConnection = ConnectionManager.CanFocusConnection(connectionControlStates.CurrentConnections);
            MnuFocus.Visible = !connectionControlStates.IsDataEntry && canFocusConnection;
            MnuFocus.Enabled = connectionControlStates.CurrentConnectionSupported && canFocusConnection;

            // Visibility and enabled state are the same value, so a close item that shows is
            // always clickable.
            bool closeVisibility = !connectionControlStates.IsDataEntry && connectionControlStates.CanCloseConnection;
            MnuClose.Visible = closeVisibility;
            MnuClose.Enabled = closeVisibility;

            // Needs a group selection containing more than one entry; a group holding a single
            // entry hides Close All.
            MnuCloseAll.Visible = ApplicationService.IsRemoteDesktopManager && connectionControlStates.IsGroupSelected && ConnectionManager.CanCloseConnections(connectionControlStates.CurrentConnections) && (connectionControlStates.CurrentConnections.Count() > 1);
            MnuLogOffAll.Visible = ApplicationService.IsRemoteDesktopManager && connectionControlStates.IsGroupSelected && ConnectionManager.CanLogOffConnections(connectionControlStates.CurrentConnections);
            MnuLogOffAll.Enabled = !isLogOffDisable;

            // Shown only for entries currently opened embedded. Enabled copies MnuClose.Enabled,
            // so this must run after the close rule above. The separator then follows Enabled, not
            // Visible.
            MnuReconnect.Visible = !connectionControlStates.IsDataEntry && OpenedConnectionManager.IsOpenedEmbedded(connectionControlStates.Connection);
            MnuReconnect.Enabled = MnuClose.Enabled && isReadyOrOfflineAndLicense;
            SepReconnect.Visible = MnuReconnect.Enabled;

            SepActions.Visible = false;

            //-------------------------- CONNECTION OVERRIDE ---------------------

            MnuEditConnectionOverride.Visible = ConnectionOverrideManager.ConnectionUserOverrideEnabled && ConnectionManager.DataSourceSettings.AllowUserSpecificSettings;
            // selectedConnectionByGroup is null-checked at the start of the chain so the later
            // IsPrivate read is reached only when it exists. Private entries cannot take a user
            // override.
            MnuEditConnectionOverride.Enabled = !(selectedConnectionByGroup is null) && isReadyOrOfflineAndLicense && ConnectionOverrideManager.ConnectionUserOverrideEnabled && connectionControlStates.HasOverrideAvailableSelection && ConnectionManager.DataSourceSettings.AllowUserSpecificSettings && !selectedConnectionByGroup.IsPrivate && isOnlinePolicy;

            MnuEditConnectionLocalOverride.Visible = ConnectionOverrideManager.ConnectionLocalOverrideEnabled && ConnectionManager.DataSourceSettings.AllowLocalSpecificSettings;
            // Unlike the user override, the local override is unavailable while the private vault
            // is current, and it also requires check-out fulfilment.
            MnuEditConnectionLocalOverride.Enabled = ConnectionOverrideManager.ConnectionLocalOverrideEnabled && connectionControlStates.HasOverrideAvailableSelection && ConnectionManager.DataSourceSettings.AllowLocalSpecificSettings && !PrivateConnectionManager.IsCurrent && fulfillCheckOutRequired && isOnlinePolicy && isReadyOrOfflineAndLicense;

            MnuView.Enabled = connectionControlStates.IsSingle || connectionControlStates.IsGroupSelected;

            // Templates need a non-empty selection including groups, a non-external repository,
            // writable online or offline mode and the add-template right.
            MnuSaveAsTemplate.Visible = isReadyAndLicense && !connectionControlStates.IsRootSelected && !connectionControlStates.CurrentConnectionsWithGroups.IsNullOrEmpty() && !connectionControlStates.IsExternalRepository && OfflineManager.IsOnlineOrWritableOffline && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceCanAddTemplate);

            MnuSwitchConnectionRepository.Visible = connectionControlStates.IsExternalRepository;

            // Connection is null-checked before its type and subtype are passed to SupportOpen.
            MnuSelectAndOpen.Visible = connectionControlStates.IsExternalRepository && connectionControlStates.IsSingle && connectionControlStates.Connection != null && ConnectionTypeManager.SupportOpen(connectionControlStates.Connection.ConnectionType, connectionControlStates.Connection.ConnectionSubType);
            MnuSelectAndOpen.Enabled = isReadyOrOfflineAndLicense;
            MnuViewDetails.Enabled = (connectionControlStates.CurrentConnectionSupported && OfflineService.IsOnlineOrWritableOffline);
            MnuViewTodo.Visible = TodoManager.IsSupported && !connectionControlStates.IsExternalRepository && (connectionControlStates.IsSingle || connectionControlStates.IsGroupSelected) && !connectionControlStates.IsChildSelected;
            MnuViewTodo.Enabled = OfflineManager.IsOnlineOrWritableOffline && (connectionControlStates.IsSingle || connectionControlStates.IsGroupSelected) && TodoManager.IsSupported && !PrivateConnectionManager.IsCurrent;
            MnuAddTodo.Enabled = OfflineService.IsOnlineOrWritableOffline && connectionControlStates.IsSingle && ConnectionService.DataSource.Todo.IsSupported && !PrivateConnectionService.IsCurrent;
            MnuAddTodo.Visible = TodoManager.IsSupported && (connectionControlStates.IsSingle || connectionControlStates.IsGroupSelected) && !connectionControlStates.IsChildSelected;

            bool supportRemoteCommands = RemoteCommandService.SupportsRemoteCommands(connectionControlStates.Connection);

            MnuViewInformation.Visible = !connectionControlStates.IsExternalRepository && SecurityManager.CanViewInformations;
            MnuViewInformation.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsSingle && !connectionControlStates.IsSessionScriptTools;

            SepViewConsole.Visible = !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            // Two separate rights split the remote tools: the console-tools right governs the
            // terminal-server and hypervisor items, while the tools right governs the event,
            // process, task, registry, printer, program, service and share items.
            bool bShowViewManagement = !connectionControlStates.IsExternalRepository && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceUseTools);
            bool bShowViewConsole = !connectionControlStates.IsExternalRepository && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceUseConsoleTools);

            MnuViewConsoleManagement.Visible = bShowViewConsole;
            MnuViewConsoleManagement.Enabled = isReadyOrOfflineAndLicense;

            SepViewManagement.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            // Enabled is assigned before Visible because Visible reads it, so the terminal-server
            // item is shown only when it is also usable.
            MnuViewTerminalServer.Enabled = connectionControlStates.HasConnection && CheckTerminalServiceSupport(connectionControlStates.CurrentConnections);
            MnuViewTerminalServer.Visible = bShowViewConsole && connectionControlStates.AllowRemoteTools && !connectionControlStates.IsDataEntry && MnuViewTerminalServer.Enabled;

            // IsSingle and HasConnection are checked before MetaInformation is read, so Connection
            // is touched only when one entry exists. Visible again reads Enabled, so a
            // non-matching server type hides the item.
            MnuViewHyperVServer.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.Connection.MetaInformation.IsHyperVServer && connectionControlStates.AllowRemoteTools;
            MnuViewHyperVServer.Visible = bShowViewConsole && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && MnuViewHyperVServer.Enabled;

            MnuViewRemoteEvent.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            MnuViewRemoteEvent.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            MnuViewRemoteProcess.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            MnuViewRemoteProcess.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            MnuViewRemoteTask.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            MnuViewRemoteTask.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            MnuViewRemoteRegistry.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            // Unlike its sibling remote items, registry visibility also requires AllowRemoteTools,
            // not just enabled state.
            MnuViewRemoteRegistry.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && connectionControlStates.AllowRemoteTools;

            // The remote tools parent appears only for session types while ready-or-offline and
            // licensed with the tools right.
            MnuViewRemoteTools.Visible = isReadyOrOfflineAndLicense && bShowViewManagement && connectionControlStates.IsSessionType;

            MnuViewRemotePrinter.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            MnuViewRemotePrinter.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;


            MnuViewRemoteProgram.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            MnuViewRemoteProgram.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            MnuViewRemoteService.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            MnuViewRemoteService.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            MnuViewRemoteShare.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.AllowRemoteTools;
            MnuViewRemoteShare.Visible = bShowViewManagement && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle;

            MnuViewXenServer.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.Connection.MetaInformation.IsXenServer && connectionControlStates.AllowRemoteTools;
            MnuViewXenServer.Visible = bShowViewConsole && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && MnuViewXenServer.Enabled;

            MnuViewVMwareHostSystem.Enabled = connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.Connection.MetaInformation.IsVMwareServer && connectionControlStates.AllowRemoteTools;
            MnuViewVMwareHostSystem.Visible = bShowViewConsole && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && MnuViewVMwareHostSystem.Enabled;

            // DataSourceSettings is null-checked before PasswordHistory is read; a history size of
            // 0 hides the item.
            MnuViewPasswordHistory.Visible = ConnectionManager.DataSourceSettings != null && SecurityRoleManager.CanViewPasswordHistory(connectionControlStates.Connection) && ConnectionManager.DataSourceSettings.PasswordHistory > 0;
            MnuViewPasswordHistory.Enabled = ActionManager.CanViewPasswordHistory(connectionControlStates.ConnectionWithGroup);

            MnuViewConnectionHistory.Visible = SecurityRoleService.CanViewConnectionHistory(connectionControlStates.Connection) && ConnectionManager.DataSource.Log.IsVersionHistorySupported;
            // Needs either a single selected entry or a group, and is unavailable in the private
            // vault.
            MnuViewConnectionHistory.Enabled = connectionControlStates.CurrentConnectionSupported && (connectionControlStates.IsSingle && connectionControlStates.HasConnection || connectionControlStates.IsGroupSelected) && !PrivateConnectionService.IsCurrent;

            MnuViewAttachments.Visible = AttachmentManager.IsSupported;
            // Attachments need online mode and a non-private source; the selection must be a
            // single entry or a group of an openable, data, credential or group kind.
            MnuViewAttachments.Enabled = AttachmentManager.IsSupported && !OfflineManager.IsOffline && !PrivateConnectionManager.IsCurrent && (connectionControlStates.SupportOpen || connectionControlStates.IsDataEntry || connectionControlStates.IsCredentials || connectionControlStates.IsGroupSelected) && (connectionControlStates.IsSingle || connectionControlStates.IsGroupSelected);

            MnuViewSessionLog.Visible = ConnectionManager.DataSource.Log.IsSupported;
            // ConnectionWithGroup is null-checked before GroupDetails is read. Virtual groups,
            // offline mode, the private vault and missing log rights all disable the item.
            MnuViewSessionLog.Enabled = ConnectionManager.DataSource.Log.IsSupported && !OfflineManager.IsOffline && connectionControlStates.ConnectionWithGroup != null && !connectionControlStates.ConnectionWithGroup.GroupDetails.IsVirtual && !PrivateConnectionManager.IsCurrent && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceCanViewLogs);

            bool connectionSelected = true;
            MnuOpenEmbeddedConnection.Visible = connectionSelected && connectionControlStates.SupportOpenEmbedded && fulfillCheckOutRequired && !connectionControlStates.IsExternalRepository;
            // The Connection.Console flag splits console and no-console opening: exactly one of
            // these two items can show for a single entry, each still subject to type support.
            MnuOpenConsoleConnection.Visible = connectionSelected && connectionControlStates.IsSingle && connectionControlStates.HasConnection && !connectionControlStates.Connection.Console && ConnectionTypeService.SupportConsole(connectionControlStates.Connection.ConnectionType, connectionControlStates.Connection.ConnectionSubType) && fulfillCheckOutRequired;
            MnuOpenNoConsoleConnection.Visible = connectionSelected && connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.Connection.Console && ConnectionTypeService.SupportNoConsole(connectionControlStates.Connection.ConnectionType, connectionControlStates.Connection.ConnectionSubType) && fulfillCheckOutRequired;
            MnuOpenExternalConnection.Visible = connectionSelected && connectionControlStates.SupportOpenExternal && fulfillCheckOutRequired && !connectionControlStates.IsExternalRepository;
            MnuOpenFullScreenConnection.Visible = connectionSelected && connectionControlStates.IsSingle && connectionControlStates.HasConnection && ConnectionTypeService.SupportFullScreen(connectionControlStates.Connection.ConnectionType, connectionControlStates.Connection.ConnectionSubType) && fulfillCheckOutRequired;
            // This no-credential check takes the whole selection, while the console variant below
            // checks only the single entry's type and subtype.
            MnuOpenNoCredentialLogon.Visible = connectionSelected && connectionControlStates.CurrentConnections != null && ConnectionTypeService.SupportNoCredentialLogon(connectionControlStates.CurrentConnections) && fulfillCheckOutRequired;
            MnuOpenConsoleNoCredentialLogon.Visible = connectionSelected && connectionControlStates.IsSingle && connectionControlStates.HasConnection && ConnectionTypeService.SupportNoCredentialLogon(connectionControlStates.Connection.ConnectionType, connectionControlStates.Connection.ConnectionSubType) && ConnectionTypeService.SupportConsole(connectionControlStates.Connection.ConnectionType, connectionControlStates.Connection.ConnectionSubType) && fulfillCheckOutRequired;
            // Shown only when the single entry has alternate hosts to prompt for.
            MnuOpenPromptAlternateHost.Visible = connectionSelected && connectionControlStates.IsSingle && connectionControlStates.HasConnection && !connectionControlStates.Connection.AlternateHostList.IsNullOrEmpty() && fulfillCheckOutRequired;
            MnuOpenFromTemplate.Visible = connectionSelected && connectionControlStates.IsSingle && connectionControlStates.HasConnection && connectionControlStates.IsSessionType && connectionControlStates.SupportOpen && fulfillCheckOutRequired;
            MnuOpenFromCredentialEntry.Visible = connectionSelected && connectionControlStates.CurrentConnections != null && connectionControlStates.IsSessionType && connectionControlStates.SupportOpen && fulfillCheckOutRequired;

            // Share folders need a single entry with a non-empty host; the same value sets both
            // visibility and enabled state.
            bool showShareFolders = connectionSelected && connectionControlStates.IsSingle && connectionControlStates.HasConnection && !string.IsNullOrEmpty(connectionControlStates.Connection.Host) && fulfillCheckOutRequired;
            MnuOpenShareFolders.Visible = showShareFolders;
            MnuOpenShareFolders.Enabled = showShareFolders;

            // VPN items apply to openable non-document entries, or to a group whose representative
            // connection has a VPN mode other than None.
            bool isVpnVisible = ((connectionControlStates.SupportOpen && !connectionControlStates.IsDocument) || (connectionControlStates.IsGroupSelected && selectedConnectionByGroup != null && selectedConnectionByGroup.VPN.Mode != VPNMode.None));

            MnuVPN.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsVPNVisible && isVpnVisible;
            MnuVPN.Visible = connectionControlStates.IsVPNVisible && isVpnVisible && fulfillCheckOutRequired;
            MnuOpenNoVPN.Visible = connectionControlStates.IsVPNVisible && isVpnVisible;
            // Opening without VPN makes sense only when the VPN mode is neither External nor None.
            // Connection is null-checked before VPN is read.
            MnuOpenNoVPN.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsSingle && (connectionControlStates.Connection != null && connectionControlStates.Connection.VPN.Mode != VPNMode.External && connectionControlStates.Connection.VPN.Mode != VPNMode.None);

            // VPN open and close share the same rule: one entry whose VPN mode is not None.
            MnuVPNOpen.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsSingle && (connectionControlStates.Connection != null && connectionControlStates.Connection.VPN.Mode != VPNMode.None);
            MnuVPNClose.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.IsSingle && (connectionControlStates.Connection != null && connectionControlStates.Connection.VPN.Mode != VPNMode.None);

            // Cloning is hidden for the root, for entries with embedded attachment data and for
            // cross-department groups.
            MnuCloneConnection.Visible = !connectionControlStates.IsRootSelected && !(selectedConnectionByGroup is null) && connectionControlStates.CanAdd && !connectionControlStates.HasEmbeddedDataInAttachment && !connectionControlStates.HasCrossDepartmentGroup;
            MnuCloneConnection.Enabled = isReadyOrOfflineAndLicense;

            MnuEditConnection.Visible = !connectionControlStates.IsExternalRepository;
            // The nested OR parses as ((single-not-root || group-not-root || CanEditRoot) &&
            // CanEdit) || (root && CanEditRoot). Example: root selected with CanEditRoot true
            // passes through the second branch even when CanEdit is false. The check-out,
            // online-policy and licence gates then apply to either branch.
            MnuEditConnection.Enabled = connectionControlStates.CurrentConnectionSupported && ((connectionControlStates.IsSingle && !Source.IsConnectionRootSelected || connectionControlStates.IsGroupSelected && !Source.IsConnectionRootSelected || connectionControlStates.CanEditRoot) && connectionControlStates.CanEdit || Source.IsConnectionRootSelected && connectionControlStates.CanEditRoot) && fulfillCheckOutRequired && isOnlinePolicy && isReadyOrOfflineAndLicense;

            MnuModify.Enabled = fulfillCheckOutRequired;

            // VisiblePropertiesOption is called once for the separator and again for the item.
            SepProperties.Visible = VisiblePropertiesOption();
            MnuProperties.Visible = VisiblePropertiesOption() && !connectionControlStates.IsExternalRepository;
            // && binds tighter than ||, so the online-policy and licence gates apply only to the
            // root branch. When edit is enabled, properties follow it directly; the edit rule
            // above must therefore already have run.
            MnuProperties.Enabled = MnuEditConnection.Enabled || (Source.IsConnectionRootSelected && RootConnectionService.CanEditRoot) && isOnlinePolicy && isReadyOrOfflineAndLicense;

            //-------------------------- TOOLS -----------------------------

            MnuToolsGroup.Enabled = connectionControlStates.CurrentConnectionSupported && ConnectionManager.IsReadyOrOffline;

            // Batch edit needs a connection, check-out fulfilment and the licence gate. Each
            // sub-item below uses the BatchEditEnabled flag and is disabled for session script
            // tools.
            MnuBatchEdit.Enabled = connectionControlStates.HasConnection && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;
            MnuBatchEditChangeCredential.Enabled = connectionControlStates.BatchEditEnabled && !connectionControlStates.IsSessionScriptTools;
            MnuBatchEditChangeHostName.Enabled = connectionControlStates.BatchEditEnabled && !connectionControlStates.IsSessionScriptTools;
            MnuBatchEditResetCredential.Enabled = connectionControlStates.BatchEditEnabled && !connectionControlStates.IsSessionScriptTools;
            MnuBatchEditResetPassword.Enabled = connectionControlStates.BatchEditEnabled && !connectionControlStates.IsSessionScriptTools;
            // Security-group batch editing also needs security support in the data source and a
            // non-private source.
            MnuBatchEditSecurityGroup.Enabled = connectionControlStates.BatchEditEnabled && ConnectionManager.DataSource.Security.IsSupported && !PrivateConnectionManager.IsCurrent && !connectionControlStates.IsSessionScriptTools;

            SepBatchEdit.Visible = !connectionControlStates.IsDataEntry;

            MnuBatchEditSession.Visible = !connectionControlStates.IsDataEntry;

            // The session sub-item uses the open-specific batch flag rather than BatchEditEnabled.
            MnuBatchEditSession.Enabled = connectionControlStates.BatchEditOpenEnabled && !connectionControlStates.IsSessionScriptTools;

            MnuBatchEditGeneral.Visible = !connectionControlStates.IsDataEntry;
            MnuBatchEditGeneral.Enabled = connectionControlStates.BatchEditEnabled && !connectionControlStates.IsSessionScriptTools;

            SepBatchAction.Visible = ApplicationService.IsRemoteDesktopManager;

            // Batch actions show when an editable non-root connection is selected, but stay
            // disabled if any selected entry is checked out by another user.
            bool canBatchActions = connectionControlStates.HasConnection && !connectionControlStates.IsRootSelected && connectionControlStates.CanEdit;
            MnuBatchEditBatchActions.Visible = canBatchActions;
            MnuBatchEditBatchActions.Enabled = isReadyOrOfflineAndLicense && canBatchActions && !connectionControlStates.ContainsCheckedOutByOtherUser;

            //-------------------- CONNECTION OVERRIDE ------------------------------
            MnuBatchEditConnectionOverride.Visible = !connectionControlStates.IsDataEntry;

            // True for zero or several selected entries; with exactly one, that entry must be a
            // session type whose type and subtype support user settings. Example: three entries
            // selected gives true without any type check.
            bool oneConnectionIsSupported = connectionControlStates.CurrentConnections.Length != 1 || connectionControlStates.IsSessionType && ConnectionTypeService.SupportUserSettings(connectionControlStates.Connection.ConnectionType, connectionControlStates.Connection.ConnectionSubType);
            // The explicit Length > 0 test excludes the empty case that oneConnectionIsSupported
            // lets through. DataSourceSettings is null-checked before the per-source setting is
            // read.
            MnuBatchEditConnectionOverride.Enabled = ConnectionOverrideService.ConnectionUserOverrideEnabled && connectionControlStates.CurrentConnections.Length > 0 && connectionControlStates.HasConnection && oneConnectionIsSupported && !(ConnectionService.DataSourceSettings is null) && ConnectionService.DataSourceSettings.AllowUserSpecificSettings && !PrivateConnectionService.IsCurrent && isReadyOrOfflineAndLicense;
            MnuBatchEditConnectionLocalOverride.Enabled = ConnectionOverrideService.ConnectionLocalOverrideEnabled && connectionControlStates.CurrentConnections.Length > 0 && connectionControlStates.HasConnection && oneConnectionIsSupported && !(ConnectionService.DataSourceSettings is null) && ConnectionService.DataSourceSettings.AllowLocalSpecificSettings && !PrivateConnectionService.IsCurrent && isReadyOrOfflineAndLicense;


            // Moving is possible with either selected connections or a current group, plus edit
            // and move rights.
            MnuMoveToAnotherGroup.Enabled = (((connectionControlStates.CurrentConnections.Length != 0 || Source.CurrentGroupConnection != null) && connectionControlStates.CanEdit) && SecurityManager.CanMove) && isReadyOrOfflineAndLicense;

            // Group shortcuts need an editable, addable selection that is not root, child or
            // group.
            bool canCreateGroupShortcut = !connectionControlStates.IsRootSelected && (connectionControlStates.CurrentConnections.Length != 0 || Source.CurrentGroupConnection != null) && connectionControlStates.CanEdit && connectionControlStates.CanAdd && !connectionControlStates.IsChildSelected && !connectionControlStates.IsGroupSelected;
            MnuCreateGroupShortcut.Visible = canCreateGroupShortcut;
            MnuCreateGroupShortcut.Enabled = canCreateGroupShortcut && fulfillCheckOutRequired && isOnlinePolicy && isReadyOrOfflineAndLicense;

            MnuSortEntries.Visible = connectionControlStates.IsGroupSelected;
            // Sorting is enabled only when the group has entries to sort and check-out is
            // fulfilled.
            MnuSortEntries.Enabled = connectionControlStates.CurrentConnections.Length != 0 && fulfillCheckOutRequired;

            MnuPlayListManager.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuPlayListManager.Enabled = isReadyOrOfflineAndLicense;
            SepPlayList2.Visible = ApplicationManager.IsRemoteDesktopManager;

            // The playlist submenu depends on the playlist option and the licence gate; creating a
            // playlist needs add rights, and adding to one needs a non-empty editable selection.
            MnuPlayList.Visible = ApplicationManager.IsRemoteDesktopManager && VisiblePlayListOption() && isReadyOrOfflineAndLicense;
            MnuCreatePlayList.Enabled = connectionControlStates.CanAdd;
            MnuCreatePlayList.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuAddToPlayList.Enabled = connectionControlStates.CurrentConnections.Length != 0 && connectionControlStates.CanEdit;
            MnuAddToPlayList.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuAddServerLog.Visible = ConnectionService.DataSource.Log.IsSupported && ApplicationManager.IsRemoteDesktopManager;
            MnuAddServerLog.Enabled = connectionControlStates.HasConnection && !PrivateConnectionService.IsCurrent && !OfflineService.IsOffline;
            // Delete needs a selection or current group, delete rights on ConnectionWithGroup, no
            // cross-department group, check-out fulfilment and the licence gate.
            MnuDeleteConnection.Enabled = (connectionControlStates.CurrentConnections.Length != 0 || Source.CurrentGroupConnection != null) && SecurityManager.EnableDelete(connectionControlStates.ConnectionWithGroup) && !connectionControlStates.HasCrossDepartmentGroup && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;

            // Parenting is offered to administrators or in the private vault, only for an entry
            // that is neither a child nor already has children.
            MnuParent.Visible = (SecurityManager.IsAdministrator || PrivateConnectionManager.IsCurrent) && connectionControlStates.HasConnection && connectionControlStates.Connection.IsChild == false && connectionControlStates.Connection.Children.Length == 0 && SubConnectionManager.IsSupported;
            MnuParent.Enabled = connectionControlStates.HasConnection && isOnlinePolicy && fulfillCheckOutRequired && connectionControlStates.CanEdit;

            // Template and import visibility follow live-and-licensed add rights. Enabled
            // separately applies the private-vault credential policy.
            MnuAddFromTemplate.Visible = isReadyAndLicense && connectionControlStates.CanAdd && TemplateManager.Templates.Count > 0;
            MnuAddFromTemplate.Enabled = connectionControlStates.IsAllowedByPrivateVaultCredentialPolicy;

            MnuAddFromImport.Visible = isReadyAndLicense && connectionControlStates.CanAdd && SecurityManager.CanImport;
            MnuAddFromImport.Enabled = connectionControlStates.IsAllowedByPrivateVaultCredentialPolicy;

            MnuAddConnection.Visible = true;
            MnuAddConnection.Enabled = isReadyOrOfflineAndLicense && connectionControlStates.CanAdd;
            MnuAddEntry.Visible = !connectionControlStates.IsExternalRepository;
            // Adding entries, groups or items is blocked while a child entry is selected.
            MnuAddEntry.Enabled = isReadyAndLicense && connectionControlStates.CanAdd && !connectionControlStates.IsChildSelected;

            MnuAdd.Enabled = isReadyAndLicense && connectionControlStates.CanAdd && !connectionControlStates.IsChildSelected;

            MnuAddGroup.Enabled = isReadyAndLicense && connectionControlStates.CanAdd && !connectionControlStates.IsChildSelected;

            MnuAddCredential.Visible = true;
            // Credential, contact and data entry additions need writable online or offline mode;
            // documents are also blocked in the private vault and by its credential policy.
            MnuAddCredential.Enabled = isReadyAndLicense && OfflineManager.IsOnlineOrWritableOffline && connectionControlStates.CanAdd;

            MnuAddDocument.Visible = true;
            MnuAddDocument.Enabled = isReadyAndLicense && OfflineManager.IsOnlineOrWritableOffline && !PrivateConnectionManager.IsCurrent && connectionControlStates.CanAdd && connectionControlStates.IsAllowedByPrivateVaultCredentialPolicy;

            MnuAddContact.Visible = true;
            MnuAddContact.Enabled = isReadyAndLicense && OfflineManager.IsOnlineOrWritableOffline && connectionControlStates.CanAdd;

            MnuAddDataEntry.Visible = true;
            MnuAddDataEntry.Enabled = isReadyAndLicense && OfflineManager.IsOnlineOrWritableOffline && connectionControlStates.CanAdd;

            MnuAddAttachment.Visible = !connectionControlStates.IsRootSelected;
            // Attachments can be added to a single entry the attachment manager permits, or to a
            // group. Offline mode and the private vault disable the item.
            MnuAddAttachment.Enabled = isReadyAndLicense && !PrivateConnectionManager.IsCurrent && !OfflineManager.IsOffline && ((connectionControlStates.IsSingle && connectionControlStates.HasConnection && AttachmentManager.CanAddEditDelete(connectionControlStates.SingleConnection)) || connectionControlStates.IsGroupSelected) && AttachmentManager.IsSupported && connectionControlStates.IsAllowedByPrivateVaultCredentialPolicy;

            MnuAddSessionScriptTool.Visible = true;
            MnuAddSessionScriptTool.Enabled = isReadyAndLicense && OfflineManager.IsOnlineOrWritableOffline && connectionControlStates.CanAdd && connectionControlStates.IsAllowedByPrivateVaultCredentialPolicy;

            MnuAddApplicationTool.Visible = false;

            MnuRenameConnection.Visible = !allowGroupActionForDataEntry;
            // Rename works for a single entry or a group, never for the root, with edit rights,
            // check-out fulfilment and the licence gate.
            MnuRenameConnection.Enabled = ((connectionControlStates.IsSingle && connectionControlStates.HasConnection) || connectionControlStates.IsGroupSelected) && !allowGroupActionForDataEntry && connectionControlStates.CanEdit && !Source.IsConnectionRootSelected && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;

            SepAddItemTools.Visible = true;
            SepAddItemTemplates.Visible = true;

            SetControlStatesForImportExport(connectionControlStates);

            MnuToolsGroup.Visible = !connectionControlStates.IsDataEntry;
            // This later assignment is the one the tools-group loop below reads, and it overrides
            // the earlier Enabled value set at the start of the tools section.
            MnuToolsGroup.Enabled = isReadyOrOfflineAndLicense;
            // The ternary calls HasHost only when the selection is supported, non-empty and has a
            // Connection; otherwise every host-based tool is disabled.
            bool hostVisibility = connectionControlStates.CurrentSelectionSupported && connectionControlStates.CurrentConnections.Length != 0 && connectionControlStates.Connection != null ? HasHost(connectionControlStates.CurrentConnections) : false;

            MnuContinuousPingConnection.Enabled = hostVisibility;
            // Visibility of each native tool is decided from the entry and the item's Tag string,
            // independently of the host-based enabled state.
            MnuContinuousPingConnection.Visible = SessionToolManager.IsNativeSessionToolVisible(connectionControlStates.Connection, MnuContinuousPingConnection.Tag as string);
            MnuPingConnection.Enabled = hostVisibility;
            MnuPingConnection.Visible = SessionToolManager.IsNativeSessionToolVisible(connectionControlStates.Connection, MnuPingConnection.Tag as string);
            MnuQuickConnect.Visible = true;
            MnuQuickConnect.Enabled = true;
            MnuTraceRouteConnection.Enabled = hostVisibility;
            MnuTraceRouteConnection.Visible = SessionToolManager.IsNativeSessionToolVisible(connectionControlStates.Connection, MnuTraceRouteConnection.Tag as string);

            // These two server items are always disabled here.
            MnuServerHomePage.Enabled = false;
            MnuServerRemoteManagement.Enabled = false;
            bool canExecuteInventoryReport = SecurityRoleService.CanExecuteInventoryReport(connectionControlStates.SingleConnection);
            MnuInventoryReport.Enabled = connectionControlStates.ToolSingleExecuteAreAvailable;
            // The inventory report needs both native-tool visibility and the selection's
            // AllowInventoryReport flag.
            MnuInventoryReport.Visible = SessionToolManager.IsNativeSessionToolVisible(connectionControlStates.Connection, MnuInventoryReport.Tag as string) && connectionControlStates.AllowInventoryReport;
            // Unparenting mirrors parenting: administrators or the private vault, and only for an
            // entry that is a child.
            MnuUnParent.Visible = (SecurityManager.IsAdministrator || PrivateConnectionManager.IsCurrent) && connectionControlStates.HasConnection && connectionControlStates.Connection.IsChild;
            MnuUnParent.Enabled = connectionControlStates.HasConnection && isOnlinePolicy && fulfillCheckOutRequired && connectionControlStates.CanEdit;
            // Wake-on-LAN needs at least one openable selected connection.
            MnuWakeOnLan.Enabled = connectionControlStates.CurrentConnections.Length != 0 && connectionControlStates.HasConnection && connectionControlStates.SupportOpen;
            MnuWakeOnLan.Visible = SessionToolManager.IsNativeSessionToolVisible(connectionControlStates.Connection, MnuWakeOnLan.Tag as string);

            // Dynamic tool items carry their tool Connection in Tag; items with another Tag are
            // left unchanged.
            foreach (Client.IToolStripMenuItem item in this.dynamicSessionToolMenus)
            {
                Connection connection = item.Tag as Connection;

                if (connection != null)
                {
                    // When the current group's connection is a SessionEvent, every dynamic tool is
                    // shown without asking SessionToolManager.
                    bool repoEvents = (Source.CurrentConnectionWithGroup != null && Source.CurrentConnectionWithGroup.ConnectionType == ConnectionType.SessionEvent) ? true : false;
                    item.Visible = repoEvents || SessionToolManager.IsSessionToolVisible(connectionControlStates.Connection, connection);
                }
            }

            // Must run after every tools item's own Enabled has been set. Items tagged with a
            // Connection take the group state outright. Others keep their own state ANDed with it.
            // Example: Ping was enabled but the group is disabled, giving false; Ping was disabled
            // and the group enabled, so it stays false.
            foreach (Client.IToolStripMenuItem item in MnuToolsGroup.DropDownItems)
            {
                if (item.Tag is Connection)
                {
                    item.Enabled = MnuToolsGroup.Enabled;
                }
                else
                {
                    item.Enabled &= MnuToolsGroup.Enabled;
                }
            }

            //-------------------------- CONNECTION STATUS ------------------------------------------
            bool isLocalFavorite = FavoriteManager.IsLocalFavorite(connectionControlStates.ConnectionWithGroup);
            // Local favourites need a non-root, non-child selection, local favourites allowed and
            // not disabled by the data source, online mode, no private vault and the favourites
            // option.
            bool isFavoriteEnable = connectionControlStates.CurrentConnectionsWithGroups.Length > 0 && !connectionControlStates.IsRootSelected && !connectionControlStates.IsChildSelected && FavoriteManager.AllowLocalFavorites && !(ConnectionManager.DataSourceSettings.DisableLocalFavorites) && !PrivateConnectionManager.IsCurrent && !OfflineManager.IsOffline && VisibleFavoriteOption();

            // Exactly one of Add and Remove can show, chosen by whether ConnectionWithGroup is
            // already a local favourite.
            MnuAddToLocalFavorites.Visible = !isLocalFavorite && isFavoriteEnable;
            MnuRemoveFromLocalFavorites.Visible = isLocalFavorite && isFavoriteEnable;

            // Add and Remove share the same enabled rule: a supported openable, data or credential
            // entry that is not a child.
            MnuAddToLocalFavorites.Enabled = (connectionControlStates.CurrentConnectionSupported && !(ConnectionManager.DataSourceSettings.DisableLocalFavorites) && connectionControlStates.HasConnection && (connectionControlStates.SupportOpen || connectionControlStates.IsDataEntry || connectionControlStates.IsCredentials)) && !connectionControlStates.IsChildSelected && !PrivateConnectionManager.IsCurrent && isReadyOrOfflineAndLicense;
            MnuRemoveFromLocalFavorites.Enabled = connectionControlStates.CurrentConnectionSupported && !(ConnectionManager.DataSourceSettings.DisableLocalFavorites) && connectionControlStates.HasConnection && (connectionControlStates.SupportOpen || connectionControlStates.IsDataEntry || connectionControlStates.IsCredentials) && !connectionControlStates.IsChildSelected && !PrivateConnectionManager.IsCurrent && isReadyOrOfflineAndLicense;

            // The status menu needs a connection or group that is not the root, editable,
            // check-out fulfilled and within the online policy.
            MnuStatus.Visible = (connectionControlStates.HasConnection || connectionControlStates.IsGroupSelected) && !connectionControlStates.IsRootSelected && fulfillCheckOutRequired && isOnlinePolicy && connectionControlStates.CanEdit;
            MnuStatusEdit.Enabled = (connectionControlStates.HasConnection || connectionControlStates.IsGroupSelected) && connectionControlStates.CanEdit && !connectionControlStates.IsRootSelected;

            //--------------------- TREE MENUS ------------------------------------------------------

            MnuExpandAll.Visible = IsTreeSource;
            // Tree expand and collapse apply only to a tree source and need the ready-or-offline
            // licence gate.
            MnuExpandAll.Enabled = isReadyOrOfflineAndLicense;
            MnuCollapseAll.Visible = IsTreeSource;
            MnuCollapseAll.Enabled = isReadyOrOfflineAndLicense;
            SepTreeView.Visible = IsTreeSource;

            //--------------------- COPY -----------------------------------------------------------

            bool import = ConnectionManager.IsReady && !FavoriteManager.IsCurrent && !MRUConnectionManager.IsCurrent && !OpenedConnectionManager.IsCurrent && !OfflineManager.IsOffline && SecurityManager.EnableAdd(connectionControlStates.ConnectionWithGroup, connectionControlStates.IsRootSelected) && (SecurityManager.CanImport || PrivateConnectionManager.IsCurrent) && (!PolicyManager.Policy.DisableImportInPrivateVault || !PrivateConnectionManager.IsCurrent) && connectionControlStates.IsAllowedByPrivateVaultCredentialPolicy;
            // Copy needs a non-empty selection including groups, plus either export rights or the
            // private vault.
            bool export = ConnectionManager.IsReady && (!connectionControlStates.CurrentConnectionsWithGroups.IsNullOrEmpty() && (SecurityManager.CanExport || PrivateConnectionManager.IsCurrent));
            // && binds before ||, so the private vault alone suffices; otherwise the user needs
            // both view-password and edit rights on the current connection.
            bool password = PrivateConnectionManager.IsCurrent || SecurityManager.CanViewPassword(connectionControlStates.CurrentConnection) && SecurityManager.EnableEdit(connectionControlStates.CurrentConnection);

            MnuClipboard.Enabled = isReadyOrOfflineAndLicense;
            // Connection-string copying is judged on ConnectionWithGroup, so a selected group can
            // also qualify.
            MnuClipboardConnectionString.Enabled = (connectionControlStates.CurrentConnectionSupported && ActionManager.CanCopyConnectionString(connectionControlStates.ConnectionWithGroup));
            MnuClipboardConnectionString.Visible = ConnectionTypeService.SupportConnectionString(connectionControlStates.ConnectionWithGroup);
            MnuClipboardHost.Enabled = connectionControlStates.CurrentConnectionSupported && ActionManager.CanCopyHostName(connectionControlStates.CurrentConnections) && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;
            // Host copying is hidden for data entries, the root and an empty or null selection.
            MnuClipboardHost.Visible = !connectionControlStates.IsDataEntry && !connectionControlStates.IsRootSelected && !connectionControlStates.CurrentConnections.IsNullOrEmpty();
            MnuClipboardUrl.Enabled = connectionControlStates.CurrentConnectionSupported && ActionManager.CanCopyUrl(connectionControlStates.SingleConnection) && fulfillCheckOutRequired;
            MnuClipboardUrl.Visible = connectionControlStates.IsSingle;
            // The clipboard credential items are enabled from group-aware copy flags, so groups
            // qualify, but they are shown only for a single non-data-entry selection.
            MnuClipboardUserNameAndPassword.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.ConnectionWithGroup != null && connectionControlStates.CanCopyUserNameWithGroup && connectionControlStates.CanCopyPasswordWithGroup && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;
            MnuClipboardUserNameAndPassword.Visible = allowCopyUserName && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && connectionControlStates.CanCopyUserNameWithGroup && connectionControlStates.CanCopyPasswordWithGroup;
            MnuClipboardPassword.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.ConnectionWithGroup != null && connectionControlStates.CanCopyPasswordWithGroup && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;
            MnuClipboardPassword.Visible = allowShortcuts && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && connectionControlStates.CanCopyPasswordWithGroup;
            MnuClipboardUserName.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.ConnectionWithGroup != null && connectionControlStates.CanCopyUserNameWithGroup && fulfillCheckOutRequired && isReadyOrOfflineAndLicense;
            MnuClipboardUserName.Visible = allowShortcuts && !connectionControlStates.IsDataEntry && connectionControlStates.IsSingle && connectionControlStates.CanCopyUserNameWithGroup;

            bool canCopyDomain = connectionControlStates.ConnectionWithGroup != null && ActionManager.CanCopyDomain(connectionControlStates.ConnectionWithGroup) && fulfillCheckOutRequired;
            MnuClipboardDomain.Enabled = connectionControlStates.CurrentConnectionSupported && canCopyDomain;
            // Nested ternary: for a single selection, data entries use CanCopyDomain and others
            // are true; multi-selections hide the item.
            MnuClipboardDomain.Visible = canCopyDomain && (connectionControlStates.IsSingle ? connectionControlStates.IsDataEntry ? connectionControlStates.CanCopyDomain : true : false);

            SepClipboardCredentials.Visible = !connectionControlStates.IsDataEntry && connectionControlStates.HasConnection;
            // The copy-entry separator also shows for data entries once a custom clipboard text
            // exists.
            SepClipboardCopyEntry.Visible = connectionControlStates.HasConnection && (!connectionControlStates.IsDataEntry || !String.IsNullOrEmpty(connectionControlStates.CustomClipboard1Text));

            SepClipboardCustom.Visible = !string.IsNullOrEmpty(connectionControlStates.CustomClipboard1Text);

            // Each custom clipboard item shows only when its text is non-empty; text and image are
            // copied from the snapshot every call.
            MnuClipboardCustom1.Visible = !string.IsNullOrEmpty(connectionControlStates.CustomClipboard1Text);
            MnuClipboardCustom1.Text = connectionControlStates.CustomClipboard1Text;
            MnuClipboardCustom1.LargeImage = connectionControlStates.CustomClipboard1LargeImage;

            MnuClipboardCustom2.Visible = !string.IsNullOrEmpty(connectionControlStates.CustomClipboard2Text);
            MnuClipboardCustom2.Text = connectionControlStates.CustomClipboard2Text;
            MnuClipboardCustom2.LargeImage = connectionControlStates.CustomClipboard2LargeImage;

            MnuClipboardCustom3.Visible = !string.IsNullOrEmpty(connectionControlStates.CustomClipboard3Text);
            MnuClipboardCustom3.Text = connectionControlStates.CustomClipboard3Text;
            MnuClipboardCustom3.LargeImage = connectionControlStates.CustomClipboard3LargeImage;

            MnuClipboardCopy.Visible = true;
            // Copy combines the export and password gates computed above, so lacking either right
            // disables it.
            MnuClipboardCopy.Enabled = export && password;

            MnuClipboardPaste.Visible = true;
            MnuClipboardPaste.Enabled = import;




            SepView.Visible = true;
            // The Tools.IntelAMTIsSupported flag drives the item and its separator; Connection is
            // null-checked before Tools is read.
            MnuIntelAMT.Visible = connectionControlStates.Connection != null && connectionControlStates.Connection.Tools.IntelAMTIsSupported;
            MnuIntelAMT.Enabled = connectionControlStates.CurrentConnectionSupported && connectionControlStates.Connection != null && connectionControlStates.Connection.Tools.IntelAMTIsSupported;
            MnuIntelAMTSep.Visible = connectionControlStates.Connection != null && connectionControlStates.Connection.Tools.IntelAMTIsSupported;

            // Runs after all visibility is final, so the separator cleanup sees the finished item
            // states.
            AddActionNone();
            EnsureNoDoubleSeparator(MnuOpen);
        }
    }
}
