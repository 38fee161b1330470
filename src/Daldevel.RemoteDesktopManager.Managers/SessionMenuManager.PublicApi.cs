/*
 * Builds and drives the session context menu: importing connection files, choosing which menu
 * items to show, resolving the active connection source, readiness checks, clipboard copy and
 * paste, adding from templates and rebuilding the dynamic session tool entries. Most commands act
 * on Source, which is the explicitly set source field or, when that is null, the main form.
 * Session tools live in MnuToolsGroup, tracked through dynamicSessionToolMenus and
 * sessionToolStamp. RefreshSessionTools clears the old dynamic items before recording a new stamp
 * and adding fresh ones.
 */
using System;
using System.Linq;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class SessionMenuManager : BaseMenuManager
    {
        /// <summary>
        /// Stops at once when the connection data source is expired. Otherwise it opens a file
        /// panel with the VRE/VRD/RDE/CSV filter and runs the import under a please-wait
        /// controller.
        /// </summary>
        private void mnuImportFromVisionApp_Click(object sender, EventArgs e)
        {
            // The expiry check comes before the panel, so no file can be picked for an expired
            // data source.
            if (ConnectionManager.DataSource.IsExpired)
            {
                ConnectionManager.ShowWarningExpirationDataSource();
                return;
            }

            DialogHelper.ShowOpenPanel(
                FilterConsts.VRE_VRD_RDE_CSV_FILTER,
                false,
                files =>
                {
                    var progressSheet = new PleaseWaitController(Translate._("Please Wait"), () =>
                    {
                        // Only the first path is checked. An empty first entry ends the lambda
                        // before the import, the view reload or the offline merge.
                        if (string.IsNullOrEmpty(files[0]))
                            return;

                        try
                        {
                            // Imports in ImportMode.Vision with Merge and Overwrite combined, into
                            // Source, which falls back to the main form when no source is set.
                            Kernel.ImportExportService.Import(Source, ConnectionImportOperation.Merge | ConnectionImportOperation.Overwrite, files, ImportMode.Vision);
                            // The connection view reloads only when the import returns without
                            // throwing.
                            Kernel.UIService.FrmMain.LoadAllConnectionView(true);
                        }
                        catch (Exception imex)
                        {
                            // The exception is reported here, and execution continues to the
                            // offline merge below.
                            DialogHelper.ShowError(imex);
                        }

                        // Offline changes are merged after both a successful and a failed import.
                        if (OfflineService.IsOffline)
                            OfflineService.MergeOfflineChanges();
                    });

                    DialogHelper.ShowForController(progressSheet);
                },
                true);
        }

        public bool IsTreeSource
        {
            // With no explicit source, the result depends on whether the main form has a tree
            // source. With one, it depends on whether that source implements
            // ITreeConnectionSource. Example: source null and MainForm.TreeSource non-null gives
            // true.
            get { return source == null ? MainForm.TreeSource != null : source is ITreeConnectionSource; }
        }

        public override IToolStripMenuItem[] Menus
        {
            get
            {
                // Each call builds a new array. The old layout lists separate edit items: edit,
                // update document, overrides, batch edit, group shortcut, sort, rename and status,
                // with their separators. The newer layout has MnuModify in their place and lists
                // MnuDataEntryOpenUrl before MnuDataEntryView.
                if (OptionManager.Options.UseOldEditContextMenu)
                {
                    return new[]
                    {
                        MnuSelectAndOpen,
                        MnuSwitchConnectionRepository,
                        MnuDataEntryView,
                        MnuDataEntryOpenUrl,
                        SepDataEntry,
                        MnuDataEntryPasswordView,
                        MnuDataEntryCopyUserNameAndPassword,
                        MnuDataEntryCopyUserName,
                        MnuDataEntryCopyPassword,
                        SepDataEntryRunTypingMacro,
                        MnuDataEntryRunTypingMacro,
                        MnuOpenConnection,
                        MnuCheckIn,
                        MnuCheckOut,
                        MnuOpen,
                        MnuCloseAll,
                        MnuLogOffAll,
                        MnuPasswordView,
                        MnuClipboardUserNameAndPassword,
                        MnuClipboardUserName,
                        MnuClipboardPassword,
                        MnuExportDocument,
                        SepLoggedActions,
                        MnuFocus,
                        MnuClose,
                        MnuReconnect,
                        MnuLogOff,
                        SepReconnect,
                        MnuActions,
                        SepActions,
                        MnuAddEntry,
                        MnuCloneConnection,
                        MnuAdd,
                        SepAdd,
                        MnuEditConnection,
                        MnuUpdateDocument,
                        MnuEditConnectionOverride,
                        MnuEditConnectionLocalOverride,
                        MnuBatchEdit,
                        SepEditionGroup1,
                        MnuMoveToAnotherGroup,
                        MnuCreateGroupShortcut,
                        MnuSortEntries,
                        SepEditionGroup2,
                        MnuDeleteConnection,
                        MnuRenameConnection,
                        MnuStatus,
                        MnuAddToLocalFavorites,
                        MnuRemoveFromLocalFavorites,
                        MnuPlayList,
                        MnuIntelAMTSep,
                        MnuIntelAMT,
                        SepTools,
                        MnuClipboard,
                        MnuRunTypingMacro,
                        MnuToolsGroup,
                        MnuView,
                        SepImportExport,
                        MnuImportGroup,
                        MnuExportGroup,
                        SepTreeView,
                        MnuExpandAll,
                        MnuCollapseAll,
                        SepProperties,
                        MnuProperties,
                    };
                }

                return new[]
                {
                    MnuSelectAndOpen,
                    MnuSwitchConnectionRepository,
                    MnuDataEntryOpenUrl,
                    MnuDataEntryView,
                    SepDataEntry,
                    MnuDataEntryPasswordView,
                    MnuDataEntryCopyUserNameAndPassword,
                    MnuDataEntryCopyUserName,
                    MnuDataEntryCopyPassword,
                    SepDataEntryRunTypingMacro,
                    MnuDataEntryRunTypingMacro,
                    MnuOpenConnection,
                    MnuCheckIn,
                    MnuCheckOut,
                    MnuOpen,
                    MnuCloseAll,
                    MnuLogOffAll,
                    MnuPasswordView,
                    MnuClipboardUserNameAndPassword,
                    MnuClipboardUserName,
                    MnuClipboardPassword,
                    MnuExportDocument,
                    SepLoggedActions,
                    MnuFocus,
                    MnuClose,
                    MnuReconnect,
                    MnuLogOff,
                    SepReconnect,
                    MnuActions,
                    SepActions,
                    MnuAddEntry,
                    MnuCloneConnection,
                    MnuAdd,
                    SepAdd,
                    MnuModify,
                    MnuMoveToAnotherGroup,
                    MnuDeleteConnection,
                    MnuAddToLocalFavorites,
                    MnuRemoveFromLocalFavorites,
                    MnuPlayList,
                    MnuIntelAMTSep,
                    MnuIntelAMT,
                    SepTools,
                    MnuClipboard,
                    MnuRunTypingMacro,
                    MnuToolsGroup,
                    MnuView,
                    SepImportExport,
                    MnuImportGroup,
                    MnuExportGroup,
                    SepTreeView,
                    MnuExpandAll,
                    MnuCollapseAll,
                    SepProperties,
                    MnuProperties,
                };
            }
        }

        public SessionMenuMode Mode { get; private set; }

        public IConnectionSourceMac Source
        {
            // Setting null restores the fallback to the main form.
            get { return (source ?? MainForm); }
            set { source = value; }
        }

        public ITreeConnectionSource TreeSource
        {
            get
            {
                // An explicit source that does not implement ITreeConnectionSource yields null,
                // not the main form's tree source.
                return source != null ? source as ITreeConnectionSource : MainForm.TreeSource;
            }
        }

        /// <summary>
        /// Registration must be ready first. After that, when the private connection manager is
        /// current, its readiness replaces the connection manager's. Example: ConnectionManager
        /// ready but the current PrivateConnectionManager not ready gives false.
        /// </summary>
        private static bool IsReady
        {
            get
            {
                if (!RegistrationService.IsReady)
                    return false;

                var isReady = ConnectionManager.IsReady;
                if (PrivateConnectionManager.IsCurrent)
                {
                    isReady = PrivateConnectionManager.IsReady;
                }

                return isReady; 
            }
        }
        private static bool LicenseNotExpired
        {
            get
            {
                return !RegistrationManager.SubscriptionExpired;
            }
        }

        /// <summary>
        /// Unlike IsReady, this ignores PrivateConnectionManager and also accepts the offline state
        /// that ConnectionManager reports.
        /// </summary>
        private static bool IsReadyOrOffline
        {
            get
            {
                if (!RegistrationService.IsReady)
                    return false;
                
                return ConnectionManager.IsReadyOrOffline;
            }
        }
        public static void ExecuteTypingMacro()
        {
            // Uses the main form's current connection even when Source points elsewhere.
            ActionManager.ExecuteTypingMacro(MainForm.CurrentConnection, ExecuteMacroScriptMode.Normal, null);
        }
        public void AddFromTemplate(string templateID)
        {
            // The new connection goes into Source's current group, built from the given template
            // ID.
            var connection = ConnectionManager.CreateNewConnection(Source.CurrentGroup, templateID, ConnectionType.Group);
            DoAddConnection(connection, false);

            // When offline, the change is merged and the view reloaded. Online, no reload happens
            // here.
            if (OfflineService.IsOffline)
            {
                OfflineService.MergeOfflineChanges();
                Kernel.UIService.FrmMain.LoadAllConnectionView(true);
            }
        }

        /// <summary>
        /// The Export attribute exposes this to Objective-C under the given selector. It forwards
        /// to the EventArgs overload with EventArgs.Empty.
        /// </summary>
        [Export("AddFromTemplateToolStripMenuItemOnClick:")]
        public void AddFromTemplateToolStripMenuItemOnClick(NSObject sender)
        {
            AddFromTemplateToolStripMenuItemOnClick(sender, EventArgs.Empty);
        }

        public void AddFromTemplateToolStripMenuItemOnClick(object sender, EventArgs args)
        {
            // A sender that is not a menu item does nothing. A Tag that is not a string reaches
            // AddFromTemplate as null.
            var item = sender as IToolStripMenuItem;
            if (item == null)
                return;

            AddFromTemplate(item.Tag as string);
        }

        public void ClearDynamicSessionTools()
        {
            dynamicSessionToolMenus.Clear();
            // The loop walks backwards so that RemoveAt does not shift indexes that have not been
            // visited yet. Only items whose Tag is a Connection are removed.
            for (var i = MnuToolsGroup.DropDownItems.Count - 1; i > -1; i--)
            {
                var item = MnuToolsGroup.DropDownItems[i];
                // A null item ends the whole scan, so items at lower indexes are left in place.
                if (item == null)
                    return;

                if (item.Tag is Connection)
                {
                    MnuToolsGroup.DropDownItems.RemoveAt(i);
                }
            }
        }

        public void ClipboardCopy()
        {
            // Keeps only connections whose type is allowed, and uses Clone results rather than the
            // items in Source for credential clearing and copying.
            var connections = Source.CurrentConnectionsWithGroups
                .Where(c => KernelService.IsInstanceTypeAllowedValidate(c.ConnectionType))
                .Select(c => c.Clone(true, true))
                .ToArray();
            
            // When no allowed connection remains, no options dialog is shown.
            if (connections.Length == 0)
                return;

            foreach (var c in connections)
            {
                // Connections whose password may not be revealed are copied without credentials.
                if (!SecurityService.AllowRevealPassword(c, false))
                    c.ClearCredential();
            }

            var options = new CopyOptionsViewController(connections);

            // Cancelling the options sheet leaves the clipboard unchanged.
            if (DialogHelper.RunSheetForController(options) != System.Windows.Forms.DialogResult.OK)
                return;

            // Source.CurrentConnectionsWithGroups is read again here and passed alongside the
            // prepared connections and the chosen copy parameters.
            ClipboardService.Copy(connections, Source.CurrentConnectionsWithGroups, options.CopyParameters.ConnectionCopyParameters);

            Kernel.UIService.RefreshView(false);
        }

        public void ClipboardPaste()
        {
            // Pastes into Source's current group. A null or empty result skips both the refresh
            // and the selection.
            var tabPaste = ClipboardService.Paste(Source.CurrentGroup);
            if (ArrayUtils.IsNullOrEmpty(tabPaste))
                return;

            Kernel.UIService.RefreshView(false);
            // Only the first pasted item is selected.
            if (MainForm != null)
                MainForm.SelectConnection(tabPaste[0], false);
        }

        public bool RefreshSessionTools()
        {
            // Returns whether the tools menu was rebuilt. While the main window is hidden, nothing
            // is touched and the result is false.
            if (!MacMainWindow.IsVisible)
                return false;

            var tabTools = Kernel.ConnectionService.SessionTools;
            var hasChange = HasSessionToolChanges(tabTools);
            // With no change in tools, only the control states are refreshed.
            if (!hasChange)
            {
                SetControlStates();
                return false;
            }

            // The old dynamic items are cleared first so a rebuild does not duplicate them.
            ClearDynamicSessionTools();

            // The stamp is stored in sessionToolStamp before any item is added.
            sessionToolStamp = Kernel.ConnectionService.CreateStamp(tabTools);
            // The separator is added whenever the tool list is non-empty, even if no tool turns
            // out to be supported. It is not put in dynamicSessionToolMenus.
            if (tabTools.Length > 0)
            {
                var toolSeparator = new ToolStripSeparator();
                toolSeparator.Tag = ConnectionManager.CreateConnectionInstance(ConnectionType.Group, false);
                MnuToolsGroup.DropDownItems.Add(toolSeparator);

            }
            
            foreach (var tool in tabTools)
            {
                // Unsupported tools get no menu item.
                if (Kernel.ConnectionTypeService.IsSupported(tool))
                {
                    var menuItem = new ToolStripMenuItem();
                    menuItem.Name = tool.Name;
                    menuItem.Image = ImageManager.GetSmallImage(tool);
                    menuItem.LargeImage = ImageManager.GetLargeImage(tool);
                    menuItem.Text = tool.Name;
                    menuItem.Tag = tool;
                    // Tag carries the tool, and the command routes clicks to SessionTool_Click.
                    menuItem.Command = new Command()
                    {
                        Target = this,
                        Handler = SessionTool_Click
                    };

                    MnuToolsGroup.DropDownItems.Add(menuItem);
                    dynamicSessionToolMenus.Add(menuItem);
                }
            }

            // After a rebuild the result is true, even when no supported tool was added.
            SetControlStates();
            return true;
		}
    }
}
