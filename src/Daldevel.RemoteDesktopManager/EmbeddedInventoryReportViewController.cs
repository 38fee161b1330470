/*
 * Hosts an embedded view that gathers a hardware and software inventory for a connection, renders
 * it as HTML in a web view, and lets the user print, save, export, compare past snapshots or copy
 * key values onto the parent connection. Connect or the refresh button hands a callback to one
 * BackgroundWorker. DoWork collects the data on a worker thread, either through system_profiler
 * locally or over SSH for macOS, or through a batch of remote commands otherwise. DoWork then
 * stores a closure that the completion handler runs on the UI thread. The first result becomes
 * _systemInformation, is added to history when it differs from the last saved snapshot, and feeds
 * LoadReportTree, which every later reload also goes through.
 */
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Newtonsoft.Json;
using AppKit;
using System;
using System.Linq;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;
using WebKit;
using SD = System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Globalization;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Sparkle;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedInventoryReportViewController")]
    public partial class EmbeddedInventoryReportViewController : BaseEmbeddedViewController
    {
        #region Constructors

        /// <summary>
        /// Used when the view is created from its native counterpart, so only the handle is passed
        /// to the base class.
        /// </summary>
        public EmbeddedInventoryReportViewController(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Creates the controller for a new embedded session and tags the base view with the
        /// InventoryReport connection type.
        /// </summary>
        public EmbeddedInventoryReportViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, ConnectionType.InventoryReport)
        {
        }

        #endregion Constructors

        #region Fields

        /// <summary>
        /// Backs the canCompare binding and is true only while exactly two history items are
        /// selected; ObserveValue keeps it current.
        /// </summary>
        private bool _canCompare;
        /// <summary>
        /// True while the background worker is collecting data; DoWork sets it and the completion
        /// handler clears it in a finally block.
        /// </summary>
        private bool _generating;
        private string _host;
        private bool _hostBold;
        private int _selectedTab;
        /// <summary>
        /// Holds the inventory currently shown. Most actions return early while it is null, and
        /// OnInventoryGenerated only stores a result while it is still null.
        /// </summary>
        private InventorySystemInformation _systemInformation;
        /// <summary>
        /// A single worker serves every generation request, so a second RunWorkerAsync while it is
        /// busy throws rather than queuing.
        /// </summary>
        private readonly BackgroundWorker _bgw = new BackgroundWorker();
        private readonly TreeList _reportTree = new TreeList();
        /// <summary>
        /// Starts true so the button is visible until Setup decides from the parent connection and
        /// the user's rights.
        /// </summary>
        private bool _canSaveToConnection = true;

        #endregion Fields

        #region Properties

        [Export("canCompare")]
        public bool CanCompare
        {
            get => _canCompare;
            set
            {
                // The WillChangeValue/DidChangeValue pair makes the key-value observing bindings
                // in the view refresh; setting the field alone would leave the UI stale.
                WillChangeValue("canCompare");
                _canCompare = value;
                DidChangeValue("canCompare");
            }
        }

        [Export("generating")]
        public bool Generating
        {
            get => _generating;
            set
            {
                WillChangeValue("generating");
                _generating = value;
                DidChangeValue("generating");

                // Mirrors the state onto the hosting container so its own busy indicator follows
                // this view; it is skipped while the view is not yet hosted.
                if (EmbeddedContainer != null)
                {
                    EmbeddedContainer.IsProcessing = value;
                }
            }
        }

        /// <summary>
        /// Narrows the base view to the concrete view type, so it throws if the loaded view is of
        /// another type.
        /// </summary>
        public new EmbeddedInventoryReportView View => (EmbeddedInventoryReportView) base.View;

        [Export("canSaveToConnection")]
        private bool CanSaveToConnection
        {
            get => _canSaveToConnection;
            set
            {
                WillChangeValue("canSaveToConnection");
                _canSaveToConnection = value;
                DidChangeValue("canSaveToConnection");

                // Both layout constraints must be connected. Hiding collapses the button's width
                // from 42 to 0 and its trailing gap from 8 to 0, so neighbouring controls close
                // the space instead of leaving a hole.
                if (butSaveToConnectionWidth != null)
                {
                    if (butSaveToConnectionRight != null)
                    {
                        butSaveToConnectionWidth.Constant = (nfloat)(_canSaveToConnection ? 42 : 0);
                        butSaveToConnectionRight.Constant = (nfloat)(_canSaveToConnection ? 8 : 0);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the formatted caption built by UpdateTitle, not the bare host name; LoadReportTree
        /// also passes it into the HTML generator.
        /// </summary>
        [Export("host")]
        private string Host
        {
            get => _host;
            set
            {
                WillChangeValue("host");
                _host = value;
                DidChangeValue("host");
            }
        }

        [Export("hostBold")]
        private bool HostBold
        {
            get => _hostBold;
            set
            {
                WillChangeValue("hostBold");
                _hostBold = value;
                DidChangeValue("hostBold");
            }
        }

        /// <summary>
        /// Read-only binding target; the list instance never changes, and ClearFocus only empties
        /// it before each render.
        /// </summary>
        [Export("reportTree")]
        private TreeList ReportTree => _reportTree;

        /// <summary>
        /// Bound to the segmented control whose segments are labelled in AwakeFromNib: 0 is the
        /// tree, 1 the report and 2 the history.
        /// </summary>
        [Export("selectedTab")]
        private int SelectedTab
        {
            get => _selectedTab;
            set
            {
                WillChangeValue("selectedTab");
                _selectedTab = value;
                DidChangeValue("selectedTab");
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Writes the rendered HTML to filePath and returns whether it did; exportType does not
        /// affect the output.
        /// </summary>
        public bool AutoExport(ReportExportType exportType, string filePath)
        {
            // With no document loaded there is nothing to write, so the export fails at once.
            if (wvReport.MainFrameDocument == null)
            {
                return false;
            }

            // While the page text still contains "loading" in any casing, it polls every 100 ms
            // for at most 10000 ms, so 100 polls at most. After the timeout it writes whatever
            // text is present.
            if (wvReport.GetDocumentText().ToLowerInvariant().Contains("loading"))
            {
                const int timeoutMs = 10000;
                var waitedMs = 0;
                while(( waitedMs < timeoutMs) && wvReport.GetDocumentText().ToLowerInvariant().Contains("loading"))
                {
                    UIService.Sleep( 100 );
                    waitedMs += 100;
                }
            }

            // A bare file name gives an empty directory and the export returns false. A missing
            // directory is created with its parents before the write.
            var dir = Path.GetDirectoryName( filePath );
            if( string.IsNullOrEmpty( dir ))
            {
                return false;
            }
            if (!Directory.Exists ( dir )){
                var dirInfo = Directory.CreateDirectory ( dir );
            }

            // Overwrites any existing file with the web view's current document text.
            File.WriteAllText( filePath, wvReport.GetDocumentText());
            return true;
        }

        [Action("butPrintClick:")]
        private void butPrintClick(NSObject sender)
        {
            // Prints the web view's frame through a panel attached to this view's window.
            DialogHelper.ShowPrintWebViewPanel(wvReport.MainFrame.FrameView, View.Window);
        }

        [Action("butRefreshClick:")]
        private void butRefreshClick(NSObject sender)
        {
            // The options sheet runs first; cancelling it leaves the current report untouched.
            if (!ShowOptions())
            {
                return;
            }

            // Unlike Connect, this callback always replaces the shown inventory and does not add
            // it to history. A null result keeps the previous report and only warns.
            GenerateInventoryReportAsync(systemInformation =>
            {
                if (systemInformation == null)
                {
                    MessageBox.Warning(MsgResources.ErrorRefreshingInventory, null, null);
                    return;
                }

                _systemInformation = systemInformation;
                ClearFocus();
                LoadReportTree(_systemInformation);
            });
        }

        [Action("butSaveClick:")]
        private void butSaveClick(NSObject sender)
        {
            // With no inventory yet there is nothing rendered worth saving.
            if (_systemInformation == null)
            {
                return;
            }

            // The suggested name comes from a resource format filled with the computer name; the
            // panel is limited to HTML files.
            var fileName = string.Format(UIResources.FrmEmbeddedInventoryReport_Inventory_Title, _systemInformation.ComputerName);
            DialogHelper.ShowSavePanel(new[] { FilterConsts.HTML_ONLY }, fileName,
                                       true, true,
                                file =>
                                {
                                    if (file == null) return;

                                    // Writes the HTML currently shown in the web view, not a fresh
                                    // rendering of _systemInformation; a cancelled panel passes
                                    // null and nothing is written.
                                    File.WriteAllText(file, wvReport.GetDocumentText());
                                }, View.Window);
               
        }

        [Action("butSaveToConnectionClick:")]
        private void butSaveToConnectionClick(NSObject sender)
        {
            // The target is the parent connection named by the report settings; with no such
            // connection or no inventory the click does nothing.
            var connection = ConnectionManager.FindConnection(Connection.InventoryReport.ParentConnectionID);
            if (connection == null)
            {
                return;
            }

            var inventory = _systemInformation;
            if (inventory == null)
            {
                return;
            }

            // A missing System block is replaced by an empty one, so the Domain, SystemType and
            // Manufacturer reads below do not dereference null; this change persists on
            // _systemInformation.
            if (inventory.System == null)
            {
                inventory.System = new RemoteComputerSystem();
            }

            connection.MetaInformation.Domain = inventory.System.Domain;
            connection.MetaInformation.MAC = inventory.MACAddress;
            // Passes true to ResolveHostIP, unlike the ping path in Connect, then stores the
            // address as text.
            connection.MetaInformation.IP = PingManager.ResolveHostIP(Connection.InventoryReport.Host, true).ToString();
            connection.MetaInformation.OS = inventory.OSName;
            connection.MetaInformation.Architecture = inventory.System.SystemType;

            // Each product name is followed by ", ", so two products A and B give "A, B, " with a
            // trailing separator. Null or empty lists leave the previous value in place.
            if (inventory.Products != null)
            {
                if (inventory.Products.Any())
                {
                    connection.MetaInformation.Softwares = string.Empty;
                    foreach (var program in inventory.Products)
                    {
                        connection.MetaInformation.Softwares += program.Name + ", ";
                    }
                }
            }

            if (inventory.Processors != null)
            {
                if (inventory.Processors.Any())
                {
                    // Only the first processor is used, so a multi-socket machine records the name
                    // and core counts of socket 0 alone.
                    connection.MetaInformation.Cpu = inventory.Processors[0].Name;
                    connection.MetaInformation.CPUCoreCount = Convert.ToInt32(inventory.Processors[0].NumberOfCores);
                    connection.MetaInformation.LogicalCPUCount = Convert.ToInt32(inventory.Processors[0].NumberOfLogicalProcessors);
                }
            }

            if (inventory.TotalPhysicalMemory > 0)
            {
                // The total is divided by 1024 twice before formatting, so 8388608 becomes 8.0 in
                // the label's format; zero or negative totals keep the old value.
                connection.MetaInformation.Memory = string.Format(UIResources.lblXGB, inventory.TotalPhysicalMemory / 1024.0 / 1024.0).ToString(CultureInfo.InvariantCulture);
            }

            if (inventory.LogicalDrives != null)
            {
                if (inventory.LogicalDrives.Any())
                {
                    // Entries are joined by "\r\n" only between drives, because the newline is
                    // added only once the text is non-empty.
                    connection.MetaInformation.Drives = string.Empty;
                    foreach (var drive in inventory.LogicalDrives)
                    {
                        if (!string.IsNullOrEmpty(connection.MetaInformation.Drives))
                        {
                            connection.MetaInformation.Drives += "\r\n";
                        }

                        connection.MetaInformation.Drives += $"{UIResources.lblName} : {drive.Name}";
                        connection.MetaInformation.Drives += ", ";
                        connection.MetaInformation.Drives += $"{UIResources.lblType} : {drive.DriveType}";
                        connection.MetaInformation.Drives += ", ";
                        connection.MetaInformation.Drives += $"{UIResources.lblFileSystem} : {drive.FileSystem}";
                        connection.MetaInformation.Drives += ", ";
                        // Free space and size use integer division by 1073741824, so the values
                        // are truncated: 53687091200 gives 50 and 2147483647 gives 1.
                        connection.MetaInformation.Drives += $"{UIResources.lblFreeSpace} : {string.Format(UIResources.lblXGB, drive.FreeSpace / 1073741824UL)}/{string.Format(UIResources.lblXGB, drive.Size / 1073741824UL)}";

                    }
                }
            }

            connection.MetaInformation.Vendor = inventory.System.Manufacturer;
            connection.MetaInformation.SerialNumber = inventory.SerialNumber;
            // The stamp uses local time; after all fields are set the connection is saved through
            // the current data source and a success message names it.
            connection.MetaInformation.LastLoadFromInventoryDate = DateTime.Now;

            ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);
            MessageBox.Show(string.Format(MsgResources.SuccessfullyFilledOutTheInformationForXEntry, connection.Name));
        }

        [Action("mnuCollapseAllClick:")]
        private void mnuCollapseAllClick(NSObject sender)
        {
            // Acts on the outline view only and leaves the HTML report as it is.
            this.ovReport.CollapseAll();
        }

        [Action("mnuCompareClick:")]
        private void mnuCompareClick(NSObject sender)
        {
            // Comparison needs exactly two selected history items; this matches the CanCompare
            // rule kept by ObserveValue.
            if (acHistory.SelectedObjects == null || acHistory.SelectedObjects.Length != 2)
            {
                return;
            }

            var item1 = acHistory.SelectedObjects[0] as AttachmentItemModel;
            // Each selected attachment is fetched from the data source and deserialized back into
            // an inventory object.
            var inventory1 = SerializationManager.LoadObjectFromBytes(DataSourceService.DataSource.Attachment.GetDocument(item1.AttachmentItem), typeof(InventorySystemInformation)) as InventorySystemInformation;

            var item2 = acHistory.SelectedObjects[1] as AttachmentItemModel;
            var inventory2 = SerializationManager.LoadObjectFromBytes(DataSourceService.DataSource.Attachment.GetDocument(item2.AttachmentItem), typeof(InventorySystemInformation)) as InventorySystemInformation;

            if (item1 == null || item2 == null)
            {
                return;
            }

            // The first selected item is labelled as the old side and the second as the new side;
            // each label is the attachment's creation time in the current culture.
            var oldInventory = item1.AttachmentItem.CreationDateTime.ToString(CultureInfo.CurrentCulture);
            var old = SerializationManager.SaveObjectToString(inventory1);
            var newInventory = item2.AttachmentItem.CreationDateTime.ToString(CultureInfo.CurrentCulture);
            // Both inventories are serialized to text and diffed line by line into HTML styled
            // with an embedded CSS resource, then shown in a compare sheet.
            var html = DiffPlexHelper.GenerateDiffHtml(oldInventory, old, newInventory, SerializationManager.SaveObjectToString(inventory2), ManifestManager.GetText("Resources.InventoryCssHtml.txt"));

            DialogHelper.RunSheetForController(new CompareViewController(html, UIResources.FrmCompare_Inventory_WizardTitle));
        }

        [Action("mnuExpandAllClick:")]
        private void mnuExpandAllClick(NSObject sender)
        {
            this.ovReport.ExpandAll();
        }

        [Action("mnuLoadInventoryClick:")]
        private void mnuLoadInventoryClick(NSObject sender)
        {
            // Loading from file is only offered once a report exists; with no current inventory
            // the click is ignored.
            if (_systemInformation == null)
            {
                return;
            }

            var item = InventoryManager.LoadInventorySystemInformation();
            if (item == null)
            {
                return;
            }

            // The loaded file replaces the shown inventory but is not added to history.
            _systemInformation = item;
            ClearFocus();
            LoadReportTree(_systemInformation);
        }

        [Action("mnuSaveInventoryClick:")]
        private void mnuSaveInventoryClick(NSObject sender)
        {
            if (_systemInformation == null)
            {
                return;
            }

            // Falls back to the connection name when the inventory has no computer name; the file
            // extension constant is passed as an extra format argument.
            var fileName = string.Format(UIResources.FrmEmbeddedInventoryReport_Inventory_Title, string.IsNullOrWhiteSpace(_systemInformation.ComputerName) ? Connection.Name : _systemInformation.ComputerName, CustomConsts.FILEEXTENSION_INVENTORY);
            DialogHelper.ShowSavePanel(FilterConsts.INVENTORY_FILTER, fileName,
                                       false, true, file =>
                                        {
                                            if (string.IsNullOrWhiteSpace(file))
                                            {
                                                return;
                                            }

                                            // Serializes the inventory that is current when the
                                            // panel closes, not when it opened.
                                            SerializationManager.SaveObjectToFile(file, _systemInformation);
                                        }, View.Window);
        }

        /// <summary>
        /// Holds the history attachments; its selection drives CanCompare and supplies the two
        /// items compared.
        /// </summary>
        [Outlet("acHistory")]
        private NSArrayController acHistory { get; set; }

        [Outlet("butSaveToConnectionRight")]
        private NSLayoutConstraint butSaveToConnectionRight { get; set; }

        [Outlet("butSaveToConnectionWidth")]
        private NSLayoutConstraint butSaveToConnectionWidth { get; set; }

        [Outlet("loLoadingOverlay")]
        private LoadingOverlay loLoadingOverlay { get; set; }

        [Outlet("ovReport")]
        private NSOutlineView ovReport { get; set; }

        [Outlet("tabControls")]
        private NSSegmentedControl tabControls { get; set; }

        [Outlet("tcReport")]
        private NSTreeController tcReport { get; set; }

        [Outlet("wvReport")]
        private WebView wvReport { get; set; }

        /// <summary>
        /// Empties the tree list before each render so nodes from the previous inventory do not
        /// remain.
        /// </summary>
        private void ClearFocus()
        {
            _reportTree.Clear();
        }

        /// <summary>
        /// Disposes each of the eight outlets and nulls it, so a second call skips the ones already
        /// released.
        /// </summary>
        private void disposeOutlets()
        {
            if (acHistory != null)
            {
                acHistory.Dispose();
                acHistory = null;
            }

            if (butSaveToConnectionRight != null)
            {
                butSaveToConnectionRight.Dispose();
                butSaveToConnectionRight = null;
            }

            if (butSaveToConnectionWidth != null)
            {
                butSaveToConnectionWidth.Dispose();
                butSaveToConnectionWidth = null;
            }

            if (ovReport != null)
            {
                ovReport.Dispose();
                ovReport = null;
            }

            if (tabControls != null)
            {
                tabControls.Dispose();
                tabControls = null;
            }

            if (tcReport != null)
            {
                tcReport.Dispose();
                tcReport = null;
            }

            if (wvReport != null)
            {
                wvReport.Dispose();
                wvReport = null;
            }

            if (loLoadingOverlay != null)
            {
                loLoadingOverlay.Dispose();
                loLoadingOverlay = null;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Segment indices 0, 1 and 2 must match the SelectedTab values used by the bindings.
            tabControls.SetLabel(UIResources.gbTree, 0);
            tabControls.SetLabel(UIResources.gbReport, 1);
            tabControls.SetLabel(UIResources.gbHistory, 2);

            loLoadingOverlay.LabelValue = MsgResources.RetrievingSystemInformation;
            
            // Observing selectedObjects is what keeps CanCompare current. Dispose removes this
            // observer, so the two must stay paired.
            acHistory.AddObserver(this, new NSString("selectedObjects"), NSKeyValueObservingOptions.New, new IntPtr());

        }

        public override bool Connect()
        {
            // Pinging happens when the report forces it, or when the report leaves it unset and
            // the global option asks for it. An explicit false skips it.
            if (Connection.InventoryReport.PingBeforeInventory == TriStateBoolean.True || (Connection.InventoryReport.PingBeforeInventory == TriStateBoolean.Unset && OptionManager.Options.PingBeforeLoadFromInventory))
            {
                var host = Connection.InventoryReport.Host;
                var ip = PingManager.ResolveHostIP(host);
                // A host that cannot be resolved and a host that does not answer both stop the
                // connection with a warning, and no background work starts.
                if (ip != null)
                {
                    if (!PingManager.ExecutePing(ip))
                    {
                        MessageBox.Warning(String.Format(MsgResources.UnableToPingHostX, host), null, View.Window);
                        return false;
                    }
                }
                else
                {
                    MessageBox.Warning(MsgResources.UnableToResolveHostName, null, View.Window);
                    return false;
                }
            }

            // Generation runs asynchronously, so returning true only means collection has started.
            // OnInventoryGenerated receives the result later on the UI thread.
            HostBold = true;
            GenerateInventoryReportAsync(OnInventoryGenerated);
            return true;
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            // Only the history controller's selection is handled here; every other notification
            // goes to the base class.
            if (keyPath.ToString() == "selectedObjects")
            {
                if (ofObject == acHistory)
                {
                    CanCompare = acHistory.SelectedObjects != null && acHistory.SelectedObjects.Length == 2;
                    return;
                }
            }

            base.ObserveValue(keyPath, ofObject, change, context);
        }

        public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Connection must be assigned before UpdateTitle, because UpdateTitle reads the host
            // from this property rather than from its argument.
            Connection = connection;
            UpdateTitle(Connection);

            // The save-to-connection button shows only with a parent connection ID, edit rights on
            // that parent and permission to view information.
            CanSaveToConnection = !string.IsNullOrEmpty(connection.InventoryReport.ParentConnectionID)
                && Kernel.SecurityService.EnableEdit(ConnectionManager.FindConnection(connection.InventoryReport.ParentConnectionID))
                && Kernel.SecurityService.CanViewInformations;

            // A false result from loading history cancels the whole setup.
            if (!LoadInventoryHistory(connection))
            {
                return false;
            }

            // The checks below apply only when no inventory is held yet.
            if (_systemInformation == null)
            {
                if (!string.IsNullOrWhiteSpace(Connection.InventoryReport.ParentConnectionID))
                {
                    // A parent that is not macOS needs remote command support, otherwise the user
                    // is told and setup fails. Reports without a parent skip this check.
                    if (!OSManager.IsMac(ConnectionManager.FindConnection(Connection.InventoryReport.ParentConnectionID)))
                    {
                        if (!Kernel.RemoteCommandService.SupportsRemoteCommands(Connection))
                        {
                            Kernel.UIService.ShowMessage(MsgResources.GeneratingInventoryReportsOnlyAvailableInDVLSOrWithDaldevelProxy, View.Window.ToIWindow());
                            return false;
                        }
                    }
                }

                if (Connection.InventoryReport.PromptForOptions)
                {
                    // When the report asks for options, cancelling the sheet also cancels setup.
                    return ShowOptions();
                }
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the observer added in AwakeFromNib before the base class tears down.
            acHistory.RemoveObserver(this, new NSString("selectedObjects"), IntPtr.Zero);
            base.Dispose(disposing);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The handlers are attached once here; attaching them again would run each
            // generation's handlers twice.
            _bgw.DoWork += _bgw_DoWork;
            _bgw.RunWorkerCompleted += _bgw_RunWorkerCompleted;
        }

        private void _bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Completion is marshalled onto the UI thread because the callback updates bindings
            // and the web view.
            Kernel.UIService.Invoke(() =>
            {
                try
                {
                    if (e.Error != null)
                    {
                        Kernel.UIService.Invoke(() => MessageBox.Warning(MsgResources.UnableToAccessInventoryReport, null, View.Window));
                        Kernel.LogService.LogDebug(e.Error);
                    }
                    else
                    {
                        // The result is the closure built in DoWork, so the callback runs here on
                        // the UI thread. A null result, as after a cancelled OS prompt, invokes
                        // nothing.
                        var action = e.Result as Action;
                        action?.Invoke();
                    }
                }
                finally
                {
                    // Runs in finally so the busy state is cleared even when the callback throws.
                    Generating = false;
                }
            });
        }

        private void _bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            // The flag is raised through the UI thread because its setter notifies bindings and
            // the container.
            Kernel.UIService.Invoke(() =>{
                Generating = true;
            });

            // The worker argument is the callback passed to RunWorkerAsync; anything else ends the
            // work with no result.
            var action = e.Argument as Action<InventorySystemInformation>;
            if (action == null)
            {
                return;
            }

            // Starts empty and is returned as-is when the host is not localhost and no parent
            // connection ID is set.
            var systemInformation = new InventorySystemInformation();

            // Carries the report's host and credentials; the SSH path and the remote command batch
            // both read from it.
            var context = new RemoteCommandBatchContext
            {
                ConnectionContext = new ConnectionContext
                {
                    Host = Connection.InventoryReport.Host,
                    HostUsername = Connection.InventoryReport.UserName,
                    HostPassword = Connection.InventoryReport.Password,
                    HostDomain = Connection.InventoryReport.Domain
                }
            };

            if (string.Equals(Connection.InventoryReport.Host, "localhost"))
            {
                // A GUID file name in the temp directory keeps concurrent runs from sharing an
                // intermediate file.
                var fileName = string.Format($@"{Guid.NewGuid()}.plist");
                var intermediatePlistFile = FileUtils.Combine (  FileManager.TempDirectory, fileName );

                var p = new Process{
                    StartInfo = new ProcessStartInfo( "/usr/sbin/system_profiler", "-detaillevel mini -xml SPHardwareDataType SPPowerDataType -timeout 15" ){ UseShellExecute = false, RedirectStandardOutput = true }};
                var success = p.Start();
                // Reads all standard output before WaitForExit, so the child cannot block on a
                // full pipe while this thread waits for it to exit.
                File.WriteAllText(intermediatePlistFile, p.StandardOutput.ReadToEnd());
                p.WaitForExit();
                // The plist saved on disk is parsed into the inventory with the report settings.
                systemInformation = InventoryManager.LoadInventoryPList(Connection.InventoryReport, intermediatePlistFile);
            }
            else
            {
                var isMac = false;
                if (!string.IsNullOrWhiteSpace(Connection.InventoryReport.ParentConnectionID))
                {
                    var parentConnection = ConnectionManager.FindConnection(Connection.InventoryReport.ParentConnectionID);
                    // When the parent is neither macOS nor Windows the user is asked. Yes picks
                    // Windows, No picks macOS, and Cancel closes the view and stores no result.
                    isMac = parentConnection.IsMac();
                    if (!isMac)
                    {
                        if (!parentConnection.IsWindows())
                        {
                            var result = Kernel.UIService.ShowYesNoCancelMessage((Core.Graphics.IImage)ImageResources.SessionInventoryReportLarge,MsgResources.TheOSWasNotSpecifiedForTheInventoryReport,UIResources.butWindows, UIResources.lblMacOS, UIResources.butCancel, "");
                            if (result == DialogResult.Cancel)
                            {
                                e.Result = null;
                                ThreadManager.Invoke(() => { EmbeddedViewManager.Close(EmbeddedContainer); },false);
                                return;
                            }
                            else
                                isMac = result == DialogResult.No;
                        }
                    }
                    if (isMac)
                    {
                        var fileName = string.Format($@"{Guid.NewGuid()}.plist");
                        var intermediatePlistFile = FileUtils.Combine(FileManager.TempDirectory, fileName);

                        //we are in SSH land
                        var client = new Rebex.Net.Ssh();
                        // Runs system_profiler on the remote Mac over SSH with the report's user
                        // name and password; the domain is not used here.
                        client.Connect(context.ConnectionContext.Host);
                        client.Login(context.ConnectionContext.HostUsername, context.ConnectionContext.HostPassword);

                        var text = client.RunCommand("/usr/sbin/system_profiler -detaillevel mini -xml SPHardwareDataType SPPowerDataType -timeout 15");

                        var sftp = new Rebex.Net.Sftp();
                        sftp.Bind(client.Session);

                        // The command's XML output goes through the same temp plist route as the
                        // local case, so both share one parser.
                        File.WriteAllText(intermediatePlistFile, text);

                        systemInformation = InventoryManager.LoadInventoryPList(Connection.InventoryReport, intermediatePlistFile);
                    }
                    else
                    {
                        // Builds the batch from the report's Show flags before running it; the
                        // returned object later holds the per-category statuses.
                        var batchStatus = CreateInventoryBatchStatus(context);
                        try
                        {
                            RemoteCommandManager.ExecuteRemoteCommands(Connection, context);
                        }
                        catch (Exception ex)
                        {
                            // Failures are reported on the UI thread, and the callback is still
                            // scheduled with null so the caller can react, for example by closing
                            // the view.
                            Kernel.UIService.Invoke(delegate ()
                            {
                                MessageBox.Warning(MsgResources.UnableToAccessInventoryReport, null, View.Window);
                                Kernel.LogService.LogDebug(ex);
                            });

                            e.Result = new Action(() => action(null));
                            return;
                        }

                        // The || chain stops at the first category reporting an exception, so only
                        // that one error is shown and the callback then receives null.
                        if (
                            !ValidateInventoryStatus(batchStatus.BiosStatus, "BiosStatus") ||
                            !ValidateInventoryStatus(batchStatus.OperatingSystemStatus, "OperatingSystemStatus") ||
                            !ValidateInventoryStatus(batchStatus.TimeZoneStatus, "TimeZoneStatus") ||
                            !ValidateInventoryStatus(batchStatus.ComputerStatus, "ComputerStatus") ||
                            !ValidateInventoryStatus(batchStatus.MotherboardStatus, "MotherboardStatus") ||
                            !ValidateInventoryStatus(batchStatus.MonitorStatus, "MonitorStatus") ||
                            !ValidateInventoryStatus(batchStatus.CDRomStatus, "CDRomStatus") ||
                            !ValidateInventoryStatus(batchStatus.MemoryStatus, "MemoryStatus") ||
                            !ValidateInventoryStatus(batchStatus.ShareStatus, "ShareStatus") ||
                            !ValidateInventoryStatus(batchStatus.StartUpStatus, "StartUpStatus") ||
                            !ValidateInventoryStatus(batchStatus.ProcessorStatus, "ProcessorStatus") ||
                            !ValidateInventoryStatus(batchStatus.NetworkStatus, "NetworkStatus") ||
                            !ValidateInventoryStatus(batchStatus.VideoStatus, "VideoStatus") ||
                            !ValidateInventoryStatus(batchStatus.ProgramStatus, "ProgramStatus") ||
                            !ValidateInventoryStatus(batchStatus.LogicalDiskStatus, "LogicalDiskStatus") ||
                            !ValidateInventoryStatus(batchStatus.AccountStatus, "AccountStatus") ||
                            !ValidateInventoryStatus(batchStatus.HotFixStatus, "HotFixStatus") ||
                            !ValidateInventoryStatus(batchStatus.DeviceStatus, "DeviceStatus") ||
                            !ValidateInventoryStatus(batchStatus.SoundStatus, "SoundStatus"))
                        {
                            e.Result = new Action(() => action(null));
                            return;
                        }

                        // Fill copies the batch results into the inventory, and the address is
                        // resolved separately because it does not come from the batch.
                        systemInformation.Fill(batchStatus);
                        systemInformation.IPAddress = PingManager.ResolveHostIP(Connection.InventoryReport.Host, true).ToString();
                    }
                }
            }
            // Wrapping the call defers it to the completion handler instead of running it on this
            // worker thread.
            e.Result = new Action(() => action(systemInformation));
        }

        /// <summary>
        /// Returns false, after showing an error naming the category, only when the status exists
        /// and carries an exception. A null status counts as success, so categories left out of the
        /// batch pass.
        /// </summary>
        private bool ValidateInventoryStatus(RemoteCommandBatchStatus status, string message)
        {
            var valid = status != null && status.Exception != null;
            if (valid)
            {
                // The message is posted to the UI thread because this runs on the worker.
                UIService.Invoke(() => UIService.ShowErrorMessage(String.Format(MsgResources.ErrorGettingXInformations, message), View.Window.ToIWindow(), false));
            }
            return !valid;
        }

        private InventoryBatchStatus CreateInventoryBatchStatus(RemoteCommandBatchContext batchContext)
        {
            var subcommandsToExecute = new InventoryBatchStatus();
            var subcommandsParameters = new InventoryBatchParameters();
            // ShowSystemInformations alone controls the bios, CD-ROM, computer, memory, monitor,
            // motherboard, OS, processor, sound, video and device categories; the other flags each
            // control one category.
            subcommandsParameters.IncludeBios = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeCDRom = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeComputer = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeMemory = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeMonitor = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeMotherBoard = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeOperatingSystem = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeProcessor = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeSound = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeVideo = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludeLogicalDisk = Connection.InventoryReport.ShowLogicalDrives;
            subcommandsParameters.IncludeNetwork = Connection.InventoryReport.ShowNetworkAdapters;
            subcommandsParameters.IncludeAccount = Connection.InventoryReport.ShowLocalAccounts;
            subcommandsParameters.IncludeProgram = Connection.InventoryReport.ShowProducts;
            subcommandsParameters.IncludeHotFixes = Connection.InventoryReport.ShowWindowsHotFixs;
            subcommandsParameters.IncludeShare = Connection.InventoryReport.ShowShares;
            subcommandsParameters.IncludeDevice = Connection.InventoryReport.ShowSystemInformations;
            subcommandsParameters.IncludePrinters = Connection.InventoryReport.ShowPrinters;
            subcommandsParameters.IncludeStartUp = Connection.InventoryReport.ShowStartUp;
            // Adds the chosen subcommands to the batch context that ExecuteRemoteCommands later
            // runs.
            subcommandsToExecute.AddRemoteCommands(batchContext, subcommandsParameters);

            return subcommandsToExecute;
        }

        private void UpdateTitle(Connection connection)
        {
            Text = connection.Name;
            // Reads the host from the Connection property, not the parameter, so Setup must assign
            // Connection first.
            Host = string.Format(MsgResources.InventoryInformationOfX, Connection.InventoryReport.Host);
        }

        private void OnInventoryGenerated(InventorySystemInformation systemInformation)
        {
            // Only the first result is adopted; while an inventory is already held, the argument
            // is ignored and the existing one is re-rendered.
            if (_systemInformation == null)
            {
                _systemInformation = systemInformation;
                if (_systemInformation == null)
                {
                    // A failed first collection leaves nothing to show, so the embedded view is
                    // closed.
                    EmbeddedViewManager.Close(EmbeddedContainer);
                    return;
                }

                if (_systemInformation.Products != null && _systemInformation.Products.Any())
                {
                    // Products are sorted by name before the history save, so the compared and
                    // stored snapshot is already sorted.
                    _systemInformation.Products = _systemInformation.Products.OrderBy(x => x.Name).ToArray();
                }

                SaveHistory(_systemInformation);
            }

            ClearFocus();
            LoadReportTree(_systemInformation);
        }

        private void GenerateInventoryReportAsync(Action<InventorySystemInformation> callback)
        {
            // The callback becomes DoWork's argument and reaches the UI thread again through the
            // completion handler.
            _bgw.RunWorkerAsync(callback);
        }

        private Connection GetMetaInformationConnection(Connection connection)
        {
            // Dynamic connections and null get no history target, which makes SaveHistory skip
            // them.
            if (connection == null || connection.IsDynamic)
            {
                return null;
            }
            var metaInformationConnection = ConnectionManager.FindConnection(connection.ID);

            // A parent connection, when set, wins over the connection itself as the owner of
            // history and meta information.
            if (!string.IsNullOrWhiteSpace(Connection.InventoryReport.ParentConnectionID))
            {
                metaInformationConnection = ConnectionManager.FindConnection(Connection.InventoryReport.ParentConnectionID);
            }

            return metaInformationConnection;
        }

        private void LoadReportTree(InventorySystemInformation inventory)
        {
            // Builds the HTML from the inventory, the caption in Host and the system-information
            // flag. ReportTree is passed in after ClearFocus has emptied it.
            wvReport.MainFrame.LoadHtmlString(InventoryManager.GetSystemInformationHtml(Connection, inventory, Host, Connection.InventoryReport.ShowSystemInformations, ReportTree), null);
        }

        private void SaveHistory(InventorySystemInformation inventory)
        {
            if (inventory == null)
            {
                return;
            }

            var connection = GetMetaInformationConnection(Connection);
            if (connection == null)
            {
                return;
            }

            var lastInventory = InventoryHistoryManager.GetLastInventory(connection);

            // The newest stored snapshot is deserialized. When none can be read, the new inventory
            // is saved as the first entry.
            var lastInventoryInformation = SerializationManager.LoadObjectFromBytes(DataSourceService.DataSource.Attachment.GetDocument(lastInventory), typeof(InventorySystemInformation)) as InventorySystemInformation;

            if (lastInventoryInformation == null)
            {
                InventoryHistoryManager.SaveHistory(connection, inventory);
                return;
            }

            // Equality is judged on serialized text, so an unchanged machine adds no new history
            // entry.
            if (InventoryManager.InventoryIsEqual(SerializationManager.SaveObjectToString(inventory), SerializationManager.SaveObjectToString(lastInventoryInformation)))
            {
                return;
            }

            InventoryHistoryManager.SaveHistory(connection, inventory);
        }

        private bool ShowOptions()
        {
            var vc = new InventoryReportOptionsViewController(Connection);

            // Only an OK result copies the sheet's choices back, and only these six flags are
            // copied; any other result returns false so callers abort.
            if (DialogHelper.RunSheetForController(vc, View.Window) == DialogResult.OK)
            {
                Connection.InventoryReport.ShowSystemInformations = vc.InventoryReport.ShowSystemInformations;
                Connection.InventoryReport.ShowLogicalDrives = vc.InventoryReport.ShowLogicalDrives;
                Connection.InventoryReport.ShowNetworkAdapters = vc.InventoryReport.ShowNetworkAdapters;
                Connection.InventoryReport.ShowLocalAccounts = vc.InventoryReport.ShowLocalAccounts;
                Connection.InventoryReport.ShowProducts = vc.InventoryReport.ShowProducts;
                Connection.InventoryReport.ShowWindowsHotFixs = vc.InventoryReport.ShowWindowsHotFixs;
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion Methods
    }
}
