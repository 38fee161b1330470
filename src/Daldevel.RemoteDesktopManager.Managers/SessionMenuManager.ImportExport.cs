/*
 * Builds the import and export entries of the session menu, decides when each one can be used, and
 * runs the actions behind them. InitImportExportMenus gives every item a name, resource text and a
 * Command bound to a handler on this instance. SetControlStatesForImportExport recomputes
 * visibility and enabled flags from the current view, security rights, subscription, offline state
 * and policy. Most actions come in pairs: an NSObject overload registered with Export for the
 * native selector, which forwards to an (object, EventArgs) overload that does the work. Import
 * handlers first stop on an expired data source, then run a sheet or file panel and refresh the
 * view; export handlers pass the chosen connections to ActionManager.
 */
using Client;
using Core.Graphics;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;
using static Daldevel.RemoteDesktopManager.Kernel;
using Core;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class SessionMenuManager : BaseMenuManager
    {
        /// <summary>
        /// Shows a picker over the given connections and tells the caller whether the user went
        /// ahead: false on Cancel, true otherwise, including when nothing was ticked.
        /// </summary>
        private static bool SelectImportSessionList(IToolStripMenuItem toolStripMenuImportItem, Connection[] connections, int? skipCount, int? errorCount, int? parseCount)
        {
            var controller = new ImportItemsViewController();
            // ToImportItems turns a null or empty array into an empty item list, so the picker
            // always receives a non-null array.
            controller.LoadItems(ToImportItems(connections));

            // Returning false only on Cancel lets the caller tell an aborted import apart from a
            // finished or empty one.
            if (DialogHelper.RunSheetForController(controller) == DialogResult.Cancel)
                return false;

            // Confirming with no items ticked counts as success and skips the progress window
            // entirely.
            if (controller.SelectedImportItems.Length == 0)
                return true;

            bool returnValue = true;
            // The progress total is the number of ticked items; ticking 3 of 10 connections gives
            // a range of 3.
            var max = controller.SelectedImportItems.Length;
            int count = 0;

            // The progress window runs inside a UIBeginUpdate scope, which is disposed when the
            // block ends, also when an exception leaves it.
            using (new UIBeginUpdate())
            {
                UIService.ShowWaitProgress(MsgResources.Importing, max, delegate (Core.IWaitProgressWindow waitWindow)
                 {
                 }, null);
            }

            return returnValue;
        }

        /// <summary>
        /// Maps each connection, in input order, to an ImportItem of group, name, address and the
        /// connection itself, so the picker can hand back the original objects.
        /// </summary>
        private static ImportItem[] ToImportItems(Connection[] connections)
        {
            // Null or empty input yields an empty array rather than null, so callers can read
            // Length directly.
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return new ImportItem[0];
            }

            var list = new List<ImportItem>();
            foreach (Connection connection in connections)
            {
                // Web browser entries show DataEntry.Url in the address column; every other type
                // shows Host. A browser entry named Portal in group Web becomes (Web, Portal, its
                // URL, connection).
                if (connection.ConnectionType == ConnectionType.WebBrowser)
                {
                    list.Add(new ImportItem(connection.Group, connection.Name, connection.DataEntry.Url, connection));
                }
                else
                {
                    list.Add(new ImportItem(connection.Group, connection.Name, connection.Host, connection));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Native selector entry point; it forwards the sender with empty event args to the
        /// overload that does the work.
        /// </summary>
        [Export("mnuImportFromRoyalTS_Click:")]
        private void mnuImportFromRoyalTS_Click(NSObject sender)
        {
            mnuImportFromRoyalTS_Click(sender, EventArgs.Empty);
        }

        private void mnuImportFromRoyalTS_Click(object sender, EventArgs e)
        {
            // An expired data source ends the import here, after the expiry error and its
            // follow-up action have been handled.
            if (ConnectionManager.DataSource.IsExpired)
            {
                DataSourceExpiredErrorAndActionIfNeeded();
                return;
            }

            // Opens a file panel limited to RTS_FILTER; the chosen paths are handed to the
            // callback.
            DialogHelper.ShowOpenPanel(FilterConsts.RTS_FILTER, false, delegate (string[] files)
            {
            }, false);
        }

        /// <summary>
        /// Runs the CSV import sheet with the current group as the default target and refreshes the
        /// view only when the sheet ends with OK.
        /// </summary>
        void mnuImportSessionGenericCsv_Click(object sender, EventArgs e)
        {
            if (ConnectionManager.DataSource.IsExpired)
            {
                DataSourceExpiredErrorAndActionIfNeeded();
                return;
            }

            // ret starts as Cancel so that, if the sheet throws, the finally block sees Cancel and
            // skips the refresh while the exception still propagates.
            DialogResult ret = DialogResult.Cancel;
            try
            {
                ret = DialogHelper.RunSheetForController(new ImportCsvViewController(RootServiceProvider.ConnectionManager.CurrentGroup));
            }
            finally
            {
                if (ret == DialogResult.OK)
                    RootServiceProvider.ConnectionManager.RefreshView(true);
            }
        }

        /// <summary>
        /// Common path for the generic and RDP imports: the user picks files in
        /// SelectImportFileController, optionally limited to importFilter, and ImportExportService
        /// imports or links them into the chosen folder.
        /// </summary>
        private void DoImport(IToolStripMenuItem menu, string[] importFilter = null)
        {
            if (ConnectionManager.DataSource.IsExpired)
            {
                DataSourceExpiredErrorAndActionIfNeeded();
                return;
            }

            var controller = new SelectImportFileController();

            // The current group is preselected as the target folder only when a group other than
            // the connection root is selected; otherwise the controller keeps its own default
            // folder.
            if (RootServiceProvider.ConnectionManager.IsGroupSelected)
            {
                if (!RootServiceProvider.ConnectionManager.IsConnectionRootSelected)
                    controller.CurrentFolder = RootServiceProvider.ConnectionManager.CurrentGroup;
            }


            // A null or empty filter leaves the controller's own filter in place; RDP import
            // passes RDP_FILTER here.
            if (!ArrayUtils.IsNullOrEmpty(importFilter))
                controller.ImportFilter = importFilter;

            if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                // OK with no files chosen returns without importing or refreshing.
                if (controller.FileUrls.Count == 0)
                    return;

                Kernel.ImportExportService.ImportOrLinkFiles(controller.GetFilesList(), true, controller.SelectedFolder);
                // The refresh follows the import so that newly added entries show up in the tree.
                Source.RefreshView(true);
            }
        }



        /// <summary>
        /// Wires every import and export menu item to its name, resource text and handler. Group
        /// items whose children hold the real actions get emptySelector as their handler.
        /// </summary>
        private void InitImportExportMenus()
        {
            MnuImportGroup.Name = "Menu_ImportGroup";
            MnuImportGroup.Text = UIResources.mnuImportGroup;
            MnuImportGroup.Command = new Command { Handler = emptySelector, Target = this };
            // ImportMenus and ExportMenus supply the children of the two top-level groups.
            MnuImportGroup.DropDownItems.AddRange(ImportMenus);

            MnuExportGroup.Name = "Menu_ExportGroup";
            MnuExportGroup.Text = UIResources.mnuExportGroup;
            MnuExportGroup.Command = new Command { Handler = this.emptySelector, Target = this };
            MnuExportGroup.DropDownItems.AddRange(ExportMenus);

            MnuImportConnection.Name = "Menu_ImportConnection";
            MnuImportConnection.Text = UIResources.mnuImportConnection;
            // The import and the computers assistant items both use the application's large icon
            // from ApplicationManager.Descriptor.
            MnuImportConnection.LargeImage = ApplicationManager.Descriptor.ApplicationLarge;
            MnuImportConnection.Command = new Command { Target = this, Handler = MnuImportConnection_Click };

            MnuImportRDP.Name = "Menu_ImportRDP";
            MnuImportRDP.Text = UIResources.mnuImportRDP;
            MnuImportRDP.Command = new Command { Target = this, Handler = MnuImportRDP_Click };

            MnuExportRDPConnection.RibbonSmallImage = ImageResources.RibbonExportRDPSmall;
            MnuExportRDPConnection.RibbonLargeImage = ImageResources.RibbonExportRDPLarge;
            MnuExportRDPConnection.Name = "Menu_ExportRDPConnection";
            MnuExportRDPConnection.Text = UIResources.mnuExportRDPConnection;
            MnuExportRDPConnection.Command = new Command { Target = this, Handler = MnuExportRDPConnection_Click };

            MnuExportRDMConnection.RibbonSmallImage = ImageResources.RibbonExportSmall;
            MnuExportRDMConnection.RibbonLargeImage = ImageResources.RibbonExportLarge;
            MnuExportRDMConnection.Name = "Menu_ExportRDMConnection";
            MnuExportRDMConnection.Text = UIResources.mnuExportRDMConnection;
            MnuExportRDMConnection.Command = new Command { Target = this, Handler = MnuExportRDMConnection_Click };


            MnuImportComputers.Name = "Menu_ImportComputers";
            MnuImportComputers.Text = UIResources.mnuImportComputersAssistant;
            MnuImportComputers.LargeImage = ApplicationManager.Descriptor.ApplicationLarge;
            MnuImportComputers.Command = new Command { Target = this, Handler = mnuImportComputers_Click };

            MnuImportSessionGenericCsv.Name = "mnuImportSessionGenericCsv";
            MnuImportSessionGenericCsv.Text = UIResources.mnuImportSessionGenericCsv;
            MnuImportSessionGenericCsv.Command = new Command { Target = this, Handler = mnuImportSessionGenericCsv_Click };

            // The submenu for other applications lists six entries, including MnuImportRDP, which
            // was set up above; the remaining entries are configured just below.
            MnuImportSessionFromOtherApplication.DropDownItems.AddRange(
                MnuImportFromCoRD,
                MnuImportFromJumpDesktop,
                MnuImportFromRDCM,
                MnuImportRDP,
                MnuImportFromRoyalTS,
                MnuImportFromVisionApp);
            MnuImportSessionFromOtherApplication.Name = "Menu_ImportSessionFromOtherApplication";
            MnuImportSessionFromOtherApplication.Text = UIResources.mnuImportSessionFromOtherApplication;
            MnuImportSessionFromOtherApplication.Command = new Command { Target = this, Handler = emptySelector };

            MnuImportFromCoRD.Name = "mnuImportFromCoRD";
            MnuImportFromCoRD.Text = UIResources.mnuImportFromCoRD;
            MnuImportFromCoRD.Command = new Command { Handler = MnuImportFromCoRD_Click, Target = this };

            MnuImportFromJumpDesktop.Name = "mnuImportFromJumpDesktop";
            MnuImportFromJumpDesktop.Text = UIResources.mnuImportFromJumpDesktop;
            MnuImportFromJumpDesktop.Command = new Command { Handler = MnuImportFromJumpDesktop_Click, Target = this };

            MnuImportFromRoyalTS.Name = "mnuImportFromRoyalTS";
            MnuImportFromRoyalTS.Text = UIResources.mnuImportFromRoyalTS;
            MnuImportFromRoyalTS.Command = new Command { Target = this, Handler = mnuImportFromRoyalTS_Click };

            MnuImportFromRDCM.Name = "mnuImportFromRDCM";
            MnuImportFromRDCM.Text = UIResources.mnuImportFromRDCM;
            // SetControlStatesForImportExport never changes Enabled on the RDCM or Vision items,
            // so the value set here stays in effect.
            MnuImportFromRDCM.Enabled = true;
            MnuImportFromRDCM.Command = new Command { Target = this, Handler = mnuImportFromRDCM_Click };

            MnuImportFromVisionApp.Name = "mnuImportFromVisionApp";
            MnuImportFromVisionApp.Text = UIResources.mnuImportFromVisionApp;
            MnuImportFromVisionApp.Enabled = true;
            MnuImportFromVisionApp.Command = new Command { Target = this, Handler = mnuImportFromVisionApp_Click };

            MnuExportConnectionList.Name = "Menu_ExportConnectionList";
            MnuExportConnectionList.Text = UIResources.mnuExportConnectionList;
            MnuExportConnectionList.Command = new Command { Target = this, Handler = mnuExportConnectionList_Click };

            // Unlike the import and export groups, this submenu gets no Command; only its children
            // carry handlers.
            MnuExportSpecial.Name = "Menu_ExportSpecial";
            MnuExportSpecial.Text = UIResources.mnuExportSpecial;
            MnuExportSpecial.DropDownItems.AddRange(ExportSpecialMenus);

            MnuExportAllConnectionHtml.Name = "mnuExportAllConnectionHtml";
            MnuExportAllConnectionHtml.Text = UIResources.mnuExportAllEntriesHtml;
            MnuExportAllConnectionHtml.Command = new Command { Target = this, Handler = MnuExportAllConnectionHtmlClick };

            MnuExportEntryHtml.Name = "mnuExportEntryHtml";
            MnuExportEntryHtml.Text = UIResources.mnuExportSelectiontHtml;
            MnuExportEntryHtml.Command = new Command { Target = this, Handler = MnuExportEntryHtmlClick };

            MnuExportAllConnectionXml.Name = "mnuExportAllConnectionXml";
            MnuExportAllConnectionXml.Text = UIResources.mnuExportAllEntriesXml;
            MnuExportAllConnectionXml.Command = new Command { Target = this, Handler = MnuExportAllConnectionXmlClick };

            MnuExportEntryXml.Name = "mnuExportEntryXml";
            MnuExportEntryXml.Text = UIResources.mnuExportSelectiontXml;
            MnuExportEntryXml.Command = new Command { Target = this, Handler = MnuExportEntryXmlClick };

            MnuExportAllConnectionCsv.Name = "mnuExportAllConnectionCsv";
            MnuExportAllConnectionCsv.Text = UIResources.mnuExportAllEntriesCsv;
            MnuExportAllConnectionCsv.Command = new Command { Target = this, Handler = MnuExportAllConnectionCsvClick };

            MnuExportEntryCsv.Name = "mnuExportEntryCsv";
            MnuExportEntryCsv.Text = UIResources.mnuExportSelectiontCsv;
            MnuExportEntryCsv.Command = new Command { Target = this, Handler = MnuExportEntryCsvClick };
        }

        [Export("MnuExportAllConnectionCsvClick:")]
        private void MnuExportAllConnectionCsvClick(NSObject sender)
        {
            MnuExportAllConnectionCsvClick(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Exports every connection of the data source as CSV; the same ExportDataEntry call with
        /// Html serves the HTML variant.
        /// </summary>
        private void MnuExportAllConnectionCsvClick(object sender, EventArgs e)
        {
            ActionManager.ExportDataEntry(ConnectionExportType.Csv, ConnectionManager.Connections, null, true);
        }

        [Export("MnuExportAllConnectionHtmlClick:")]
        private void MnuExportAllConnectionHtmlClick(NSObject sender)
        {
            MnuExportAllConnectionHtmlClick(sender, EventArgs.Empty);
        }

        private void MnuExportAllConnectionHtmlClick(object sender, EventArgs e)
        {
            ActionManager.ExportDataEntry(ConnectionExportType.Html, ConnectionManager.Connections, null, true);
        }

        [Export("MnuExportAllConnectionXmlClick:")]
        private void MnuExportAllConnectionXmlClick(NSObject sender)
        {
            MnuExportAllConnectionXmlClick(sender, EventArgs.Empty);
        }

        private void MnuExportAllConnectionXmlClick(object sender, EventArgs e)
        {
            // The XML export of all entries goes through ExportAllConnections rather than
            // ExportDataEntry, unlike the CSV and HTML variants.
            ActionManager.ExportAllConnections(true);
        }

        [Export("MnuExportEntryCsvClick:")]
        private void MnuExportEntryCsvClick(NSObject sender)
        {
            MnuExportEntryCsvClick(sender, EventArgs.Empty);
        }

        private void MnuExportEntryCsvClick(object sender, EventArgs e)
        {
            // The selection variants pass Source.CurrentConnections, the currently selected
            // entries, instead of all connections.
            ActionManager.ExportDataEntry(ConnectionExportType.Csv, Source.CurrentConnections, null, true);
        }

        [Export("MnuExportEntryHtmlClick:")]
        private void MnuExportEntryHtmlClick(NSObject sender)
        {
            MnuExportEntryHtmlClick(sender, EventArgs.Empty);
        }

        private void MnuExportEntryHtmlClick(object sender, EventArgs e)
        {
            ActionManager.ExportDataEntry(ConnectionExportType.Html, Source.CurrentConnections, null, true);
        }

        [Export("MnuExportEntryXmlClick:")]
        private void MnuExportEntryXmlClick(NSObject sender)
        {
            MnuExportEntryXmlClick(sender, EventArgs.Empty);
        }

        private void MnuExportEntryXmlClick(object sender, EventArgs e)
        {
            // The XML selection export and the RDM export make the same ExportCurrentConnections
            // call and differ only in the boolean argument.
            ActionManager.ExportCurrentConnections(Source, true);
        }

        [Export("MnuExportRDMConnection_Click:")]
        private void MnuExportRDMConnection_Click(NSObject sender)
        {
            MnuExportRDMConnection_Click(sender, EventArgs.Empty);
        }

        private void MnuExportRDMConnection_Click(object sender, EventArgs e)
        {
            ActionManager.ExportCurrentConnections(Source, false);
        }

        [Export("MnuExportRDPConnection_Click:")]
        public void MnuExportRDPConnection_Click(NSObject sender)
        {
            MnuExportRDPConnection_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Writes the selected connection to an .rdp file; nothing happens when no connection is
        /// current.
        /// </summary>
        private void MnuExportRDPConnection_Click(object sender, EventArgs e)
        {
            var currentConnection = Source.CurrentConnection;
            if (currentConnection == null)
                return;

            // The written file uses the result of ApplyVariables, not the stored entry, and the
            // save callback captures that result.
            currentConnection = VariableService.ApplyVariables(false, false, currentConnection);

            DialogHelper.ShowSavePanel(FilterConsts.RDP_FILTER, string.Empty, false, true, delegate (string fileName)
            {
                RDPFileHandler.Write(fileName, currentConnection);
            }, true, null);
        }

        [Export("MnuImportConnection_Click:")]
        private void MnuImportConnection_Click(NSObject sender)
        {
            MnuImportConnection_Click(sender, EventArgs.Empty);
        }

        private void MnuImportConnection_Click(object sender, EventArgs e)
        {
            // The as-cast yields null when the sender is not a menu item, and DoImport receives
            // that null unchanged.
            DoImport(sender as IToolStripMenuItem);
        }

        [Export("MnuImportFromCoRD_Click:")]
        private void MnuImportFromCoRD_Click(NSObject sender)
        {
            MnuImportFromCoRD_Click(sender, EventArgs.Empty);
        }

        private void MnuImportFromCoRD_Click(object sender, EventArgs e)
        {
            if (ConnectionManager.DataSource.IsExpired)
            {
                DataSourceExpiredErrorAndActionIfNeeded();
                return;
            }

            // Only the first chosen directory, paths[0], is used as the CoRD source, and the new
            // entries go into the current group.
            DialogHelper.ShowOpenDirectoryPanel(false, true, delegate (string[] paths)
            {
                var controller = new ImportCoRDViewController(paths[0], ConnectionManager.CurrentGroup);

                DialogHelper.RunSheetForController(controller);
                // The view is refreshed whatever the sheet returned, including Cancel.
                ConnectionManager.RefreshView(true);
            }, null, false);
        }

        [Export("MnuImportFromJumpDesktop_Click:")]
        private void MnuImportFromJumpDesktop_Click(NSObject sender)
        {
            // Unlike the other selector overloads, this one passes null instead of the NSObject
            // sender.
            MnuImportFromJumpDesktop_Click(null, EventArgs.Empty);
        }

        private void MnuImportFromJumpDesktop_Click(object sender, EventArgs e)
        {
            if (ConnectionManager.DataSource.IsExpired)
            {
                DataSourceExpiredErrorAndActionIfNeeded();
                return;
            }

            // Opens a file panel limited to JUMPDESKTOP_FILTER; the chosen paths are handed to the
            // callback.
            DialogHelper.ShowOpenPanel(FilterConsts.JUMPDESKTOP_FILTER, false, delegate (string[] files)
            {
            }, true);
        }

        [Export("MnuImportRDP_Click:")]
        private void MnuImportRDP_Click(NSObject sender)
        {
            MnuImportRDP_Click(sender, EventArgs.Empty);
        }

        private void MnuImportRDP_Click(object sender, EventArgs e)
        {
            // Reuses the generic import flow with the file picker limited to .rdp files.
            DoImport(sender as IToolStripMenuItem, FilterConsts.RDP_FILTER);
        }

        /// <summary>
        /// Recomputes visibility and enabled state of every import and export item from the
        /// selection snapshot in states and from global services.
        /// </summary>
        private void SetControlStatesForImportExport(ConnectionControlStates states)
        {
            // Import is off whenever the subscription has expired. Otherwise it needs a ready data
            // source, a view other than favorites, recent or opened connections, online mode, add
            // rights for the selection, and either the import right or the private vault as the
            // current view.
            bool enableImport = RegistrationManager.SubscriptionExpired ? false : (ConnectionManager.IsReady &&
                !FavoriteManager.IsCurrent && !MRUConnectionManager.IsCurrent && !OpenedConnectionManager.IsCurrent &&
                !OfflineManager.IsOffline && SecurityManager.EnableAdd(states.ConnectionWithGroup, states.IsRootSelected) && (SecurityManager.CanImport || PrivateConnectionManager.IsCurrent));

            // A private vault policy can still veto import: with DisableImportInPrivateVault set
            // and the private vault current, import is off even when CanImport is true. The vault
            // credential policy flag must also allow it.
            enableImport = enableImport && (!PolicyManager.Policy.DisableImportInPrivateVault ||
                !PrivateConnectionManager.IsCurrent) && states.IsAllowedByPrivateVaultCredentialPolicy;

            // Export ignores the subscription state but needs a ready source, a non-empty
            // selection with groups, add rights, and either the export right or the private vault.
            bool enableExport = ConnectionManager.IsReady && !ArrayUtils.IsNullOrEmpty(states.CurrentConnectionsWithGroups) &&
                                SecurityManager.EnableAdd(states.ConnectionWithGroup, states.IsRootSelected) && (SecurityManager.CanExport || PrivateConnectionManager.IsCurrent);

            MnuImportGroup.Visible = true;
            MnuImportGroup.Enabled = enableImport;

            MnuExportGroup.Visible = true;
            MnuExportGroup.Enabled = enableExport;

            // Several items are shown only when ApplicationManager.IsRemoteDesktopManager is true;
            // their enabled state is still set either way.
            MnuImportComputers.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuImportComputers.Enabled = enableImport;

            MnuImportSessionFromOtherApplication.Visible = ApplicationManager.IsRemoteDesktopManager;
            // Importing from other applications also needs OfflineService to be online, on top of
            // the general import rule.
            MnuImportSessionFromOtherApplication.Enabled = enableImport && !OfflineService.IsOffline;

            MnuExportConnectionList.Visible = true;
            // The connection list export stays usable when OfflineService allows export, even if
            // enableExport is false.
            MnuExportConnectionList.Enabled = enableExport || OfflineService.AllowExport;

            SepImportExport3.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuImportConnection.Visible = true;
            MnuImportConnection.Enabled = enableImport;

            MnuImportRDP.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuImportRDP.Enabled = enableImport;

            MnuImportSessionGenericCsv.Visible = ApplicationManager.IsRemoteDesktopManager;
            MnuImportSessionGenericCsv.Enabled = enableImport;

            MnuExportRDPConnection.Visible = ApplicationManager.IsRemoteDesktopManager;
            // RDP export needs exactly one selected connection of type RDPConfigured plus the
            // general export rule; two selected entries, or one web entry, turn it off.
            MnuExportRDPConnection.Enabled = states.CurrentConnections.Length == 1 && states.Connection != null && states.Connection.ConnectionType == ConnectionType.RDPConfigured && enableExport;

            MnuExportRDMConnection.Visible = true;
            MnuExportRDMConnection.Enabled = states.CurrentConnectionsWithGroups.Length > 0 && enableExport;

            MnuExportSpecial.Visible = true;
            // The special export submenu depends only on IsReady; each of its children is gated
            // separately below.
            MnuExportSpecial.Enabled = ConnectionManager.IsReady;

            MnuExportAllConnectionHtml.Visible = true;
            MnuExportAllConnectionHtml.Enabled = enableExport;

            MnuExportEntryHtml.Visible = true;
            MnuExportEntryHtml.Enabled = enableExport;

            MnuExportAllConnectionXml.Visible = true;
            // The XML and CSV items copy the Enabled value of the HTML items, so the HTML lines
            // must keep running before them.
            MnuExportAllConnectionXml.Enabled = MnuExportAllConnectionHtml.Enabled;

            MnuExportEntryXml.Visible = true;
            MnuExportEntryXml.Enabled = MnuExportEntryHtml.Enabled;

            MnuExportAllConnectionCsv.Visible = true;
            MnuExportAllConnectionCsv.Enabled = MnuExportAllConnectionHtml.Enabled;

            MnuExportEntryCsv.Visible = true;
            MnuExportEntryCsv.Enabled = MnuExportEntryHtml.Enabled;
        }

        [Export("mnuExportConnectionList_Click:")]
        private void mnuExportConnectionList_Click(NSObject sender)
        {
            mnuExportConnectionList_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Static handler that sends the complete ConnectionService.Connections list to
        /// ActionManager.ExportConnections; it does not depend on the current selection.
        /// </summary>
        private static void mnuExportConnectionList_Click(object sender, EventArgs e)
        {
            var toExport = ConnectionService.Connections;

            ActionManager.ExportConnections(toExport, false, null);
        }

        [Export("mnuImportComputers_Click:")]
        private void mnuImportComputers_Click(NSObject sender)
        {
            mnuImportComputers_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the import assistant sheet and refreshes the UI afterwards, whatever the sheet
        /// returned.
        /// </summary>
        private void mnuImportComputers_Click(object sender, EventArgs e)
        {
            if (ConnectionManager.DataSource.IsExpired)
            {
                DataSourceExpiredErrorAndActionIfNeeded();
                return;
            }

            DialogHelper.RunSheetForController(new ImportAssistantViewController());
            UIService.RefreshView(true);
        }

        [Export("mnuImportFromRDCM_Click:")]
        private void mnuImportFromRDCM_Click(NSObject sender)
        {
            mnuImportFromRDCM_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Imports an RDCM file: the user picks a file, confirms in ImportRdcmViewController, and
        /// the entries go to a target group worked out from the dialog's parent group and optional
        /// global group name.
        /// </summary>
        private void mnuImportFromRDCM_Click(object sender, EventArgs e)
        {
            if (ConnectionManager.DataSource.IsExpired)
            {
                DataSourceExpiredErrorAndActionIfNeeded();
                return;
            }

            DialogHelper.ShowOpenPanel(FilterConsts.RDCM_FILTER, false, delegate (string[] files)
            {
                // Only the first chosen file, files[0], is imported, with the current group as the
                // dialog's default parent.
                var controller = new ImportRdcmViewController(files[0], ConnectionManager.CurrentGroup);

                if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
                {
                    // A parent that is not a Group becomes null here and falls back to the current
                    // group below.
                    var parentGroup = controller.ParentGroup as Group;

                    if (parentGroup != null)
                    {
                        // Backslashes are trimmed from both ends, so "\Servers\" becomes
                        // "Servers"; a name made only of backslashes trims to empty and is
                        // skipped.
                        string globalGroupName = controller.GlobalGroupName;
                        if (!string.IsNullOrWhiteSpace(globalGroupName))
                            globalGroupName = globalGroupName.Trim('\\');

                        if (!string.IsNullOrWhiteSpace(globalGroupName))
                        {
                            bool found = false;
                            // Searches the whole tree from the root, the root included, for the
                            // first group whose name matches exactly with case-sensitive ==, so a
                            // match anywhere wins over the chosen parent.
                            foreach (var subGroup in parentGroup.Root.SubItemsAndThis<Group>())
                            {
                                if (subGroup.Name == globalGroupName)
                                {
                                    found = true;
                                    parentGroup = subGroup;
                                    break;
                                }
                            }

                            // With no match, a new group with that name is added under the chosen
                            // parent and becomes the import target.
                            if (!found)
                            {
                                var newGroup = new Group { Name = globalGroupName };
                                ConnectionManager.ConnectionService.AddInUnknownGroup(newGroup, parentGroup);
                                parentGroup = newGroup;
                            }
                        }
                    }

                    // Falls back to the current group when the dialog gave no usable Group.
                    parentGroup = parentGroup ?? ConnectionManager.CurrentGroup;

                    ImportRdcmViewController.Import(controller.ObjectToImport, parentGroup);

                    // The refresh runs only on the OK path, after the import.
                    ConnectionManager.RefreshView(true);
                }
            }, true);
        }

        /// <summary>
        /// Native selector entry point for the Vision import; it forwards with empty event args
        /// like the other pairs.
        /// </summary>
        [Export("mnuImportFromVisionApp_Click:")]
        private void mnuImportFromVisionApp_Click(NSObject sender)
        {
            mnuImportFromVisionApp_Click(sender, EventArgs.Empty);
        }
    }
}
