using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Where a session menu is shown: the entry context menu, the Edit menu, the Import/Export menus, the navigation drawer.
	/// </summary>
	public enum SessionMenuMode
	{
		Normal,
		Editing,
		ImportExport,
		Drawers
	}

	public partial class SessionMenuManager : BaseMenuManager
	{
		#region Fields

		private IConnectionSourceMac source;
		private string sessionToolStamp;
		private readonly List<IToolStripMenuItem> dynamicSessionToolMenus = new List<IToolStripMenuItem>();

		public readonly ToolStripMenuItem MnuActions = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAdd = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddApplicationTool = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddAttachment = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddContact = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddCredential = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddDataEntry = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddDocument = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddEntry = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddFromImport = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddFromTemplate = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddGroup = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddServerLog = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddSessionScriptTool = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddToLocalFavorites = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddToPlayList = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAddTodo = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEdit = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditBatchActions = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditChangeCredential = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditChangeHostName = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditConnectionLocalOverride = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditConnectionOverride = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditGeneral = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditResetCredential = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditResetPassword = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditSecurityGroup = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuBatchEditSession = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuCheckIn = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuCheckOut = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboard = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardConnectionString = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardCopy = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardCustom1 = new ToolStripMenuItem { Tag = 1 };
		public readonly ToolStripMenuItem MnuClipboardCustom2 = new ToolStripMenuItem { Tag = 2 };
		public readonly ToolStripMenuItem MnuClipboardCustom3 = new ToolStripMenuItem { Tag = 3 };
		public readonly ToolStripMenuItem MnuClipboardDomain = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardHost = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardPassword = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardPaste = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardUrl = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardUserName = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClipboardUserNameAndPassword = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuCloneConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuClose = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuCloseAll = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuCollapseAll = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuContinuousPingConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuCreateGroupShortcut = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuCreatePlayList = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryCopyPassword = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryCopyUserName = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryCopyUserNameAndPassword = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryEmbeddedView = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryExternalView = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryOpenUrl = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryPasswordView = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryRunTypingMacro = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryRunTypingMacroFromList = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryRunTypingMacroInTabPage = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDataEntryView = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDefaultOpenConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuDeleteConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuEditConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuEditConnectionLocalOverride = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuEditConnectionOverride = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExpandAll = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportAllConnectionCsv = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportAllConnectionHtml = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportAllConnectionXml = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportConnectionList = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportDocument = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportEntryCsv = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportEntryHtml = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportEntryXml = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportGroup = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportRDMConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportRDPConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuExportSpecial = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuFocus = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportComputers = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportFromCoRD = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportFromJumpDesktop = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportFromRDCM = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportFromRoyalTS = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportFromVisionApp = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportGroup = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportRDP = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportSessionFromOtherApplication = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuImportSessionGenericCsv = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMT = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTOpenKVM = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTPowerDown = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTPowerUp = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTReboot = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTRemoteReboot = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTRemoteReboot2 = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTRemoteRebootToBIOS = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTRemoteRebootToPXE = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTRemoteRebootToRedirectCD = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuIntelAMTRemoteRebootToRedirectFloppy = new ToolStripMenuItem();
		public readonly ToolStripSeparator MnuIntelAMTSep = new ToolStripSeparator();
		public readonly ToolStripMenuItem MnuIntelAMTWebInterface = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuInventoryReport = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuLogOff = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuLogOffAll = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuModify = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuMoveToAnotherGroup = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpen = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenConsoleConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenConsoleNoCredentialLogon = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenEmbeddedConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenExternalConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenFromCredentialEntry = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenFromTemplate = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenFullScreenConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenNoConsoleConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenNoCredentialLogon = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenNoVPN = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenPromptAlternateHost = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenShareFolders = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuParent = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuPasswordView = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuPingConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuPlayList = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuPlayListManager = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuProperties = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuQuickConnect = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuReconnect = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRemoveFromLocalFavorites = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRenameConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRunTypingMacro = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuSaveAsTemplate = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuSelectAndOpen = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuServerHomePage = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuServerRemoteManagement = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuSortEntries = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuStatus = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuStatusEdit = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuSwitchConnectionRepository = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuTerminalSessions = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuToolsGroup = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuTraceRouteConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuUnParent = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuUpdateDocument = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuVPN = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuVPNClose = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuVPNOpen = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuView = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewAttachments = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewConnectionHistory = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewConsoleManagement = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewDetails = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewHyperVServer = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewInformation = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewPasswordHistory = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteEvent = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemotePrinter = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteProcess = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteProgram = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteRegistry = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteService = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteShare = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteTask = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewRemoteTools = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewSessionLog = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewTerminalServer = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewTodo = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewVMwareHostSystem = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewXenServer = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuWakeOnLan = new ToolStripMenuItem();

		public readonly ToolStripSeparator SepActions = new ToolStripSeparator();
		public readonly ToolStripSeparator SepAdd = new ToolStripSeparator();
		public readonly ToolStripSeparator SepAddData = new ToolStripSeparator();
		public readonly ToolStripSeparator SepAddDocument = new ToolStripSeparator();
		public readonly ToolStripSeparator SepAddImport = new ToolStripSeparator();
		public readonly ToolStripSeparator SepAddItemTemplates = new ToolStripSeparator();
		public readonly ToolStripSeparator SepAddItemTools = new ToolStripSeparator();
		public readonly ToolStripSeparator SepBatchAction = new ToolStripSeparator();
		public readonly ToolStripSeparator SepBatchEdit = new ToolStripSeparator();
		public readonly ToolStripSeparator SepClipboardCopyEntry = new ToolStripSeparator();
		public readonly ToolStripSeparator SepClipboardCredentials = new ToolStripSeparator();
		public readonly ToolStripSeparator SepClipboardCustom = new ToolStripSeparator();
		public readonly ToolStripSeparator SepDataEntry = new ToolStripSeparator();
		public readonly ToolStripSeparator SepDataEntry2 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepDataEntryRunTypingMacro = new ToolStripSeparator();
		public readonly ToolStripSeparator SepEditionGroup1 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepEditionGroup2 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepImportExport = new ToolStripSeparator();
		public readonly ToolStripSeparator SepImportExport3 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepLoggedActions = new ToolStripSeparator();
		public readonly ToolStripSeparator SepOpenSub = new ToolStripSeparator();
		public readonly ToolStripSeparator SepPlayList1 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepPlayList2 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepProperties = new ToolStripSeparator();
		public readonly ToolStripSeparator SepReconnect = new ToolStripSeparator();
		public readonly ToolStripSeparator SepStatus = new ToolStripSeparator();
		public readonly ToolStripSeparator SepTools = new ToolStripSeparator();
		public readonly ToolStripSeparator SepTools1 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepTools2 = new ToolStripSeparator();
		public readonly ToolStripSeparator SepTreeView = new ToolStripSeparator();
		public readonly ToolStripSeparator SepView = new ToolStripSeparator();
		public readonly ToolStripSeparator SepViewConsole = new ToolStripSeparator();
		public readonly ToolStripSeparator SepViewManagement = new ToolStripSeparator();

		#endregion

		#region Constructor

		public SessionMenuManager(SessionMenuMode mode)
		{
			Mode = mode;

			InitAddMenus();
			InitClipboardMenus();
			InitDataEntryMenus();
			InitEditMenus();
			InitFavoriteMenus();
			InitIntelAMTMenus();
			InitOpenMenus();
			InitStatusMenus();
			InitToolMenus();
			InitTreeViewMenus();
			InitImportExportMenus();
			InitViewMenus();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The main window, the source of the menu when none is set.
		/// </summary>
		private static MainForm MainForm
		{
			get { return MainForm.Instance; }
		}

		private static MainForm MasterForm
		{
			get { return MainForm.Instance; }
		}

		/// <summary>
		/// The items of File > Import.
		/// </summary>
		public IToolStripMenuItem[] ImportMenus
		{
			get
			{
				return new IToolStripMenuItem[]
				{
					MnuImportConnection,
					SepImportExport3,
					MnuImportComputers,
					MnuImportSessionFromOtherApplication,
					MnuImportSessionGenericCsv
				};
			}
		}

		/// <summary>
		/// The items of File > Export.
		/// </summary>
		public IToolStripMenuItem[] ExportMenus
		{
			get
			{
				return new IToolStripMenuItem[]
				{
					MnuExportRDMConnection,
					MnuExportRDPConnection,
					MnuExportConnectionList,
					MnuExportSpecial
				};
			}
		}

		private IToolStripMenuItem[] ExportSpecialMenus
		{
			get
			{
				return new IToolStripMenuItem[]
				{
					MnuExportAllConnectionHtml,
					MnuExportEntryHtml,
					MnuExportAllConnectionXml,
					MnuExportEntryXml,
					MnuExportAllConnectionCsv,
					MnuExportEntryCsv
				};
			}
		}

		#endregion

		#region View Menus

		private void InitViewMenus()
		{
			MnuView.Name = "MnuView";
			MnuView.Text = UIResources.mnuView;
			MnuView.Command = new Command { Target = this, Handler = emptySelector };

			MnuViewRemoteTools.Name = "MnuViewRemoteTools";
			MnuViewRemoteTools.Text = UIResources.mnuViewRemoteTools;
			MnuViewRemoteTools.Command = new Command { Target = this, Handler = emptySelector };
			MnuViewRemoteTools.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				MnuViewRemotePrinter,
				MnuViewRemoteProcess,
				MnuViewRemoteProgram,
				MnuViewRemoteRegistry,
				MnuViewRemoteService,
				MnuViewRemoteShare,
				MnuViewRemoteTask
			});

			InitViewItem(MnuViewRemotePrinter, "MnuViewRemotePrinter", UIResources.mnuViewRemotePrinter, MnuViewRemotePrinter_Click);
			InitViewItem(MnuViewRemoteProcess, "MnuViewRemoteProcess", UIResources.mnuViewRemoteProcess, MnuViewRemoteProcess_Click);
			InitViewItem(MnuViewRemoteProgram, "MnuViewRemoteProgram", UIResources.mnuViewRemoteProgram, MnuViewRemoteProgram_Click);
			InitViewItem(MnuViewRemoteRegistry, "MnuViewRemoteRegistry", UIResources.mnuViewRemoteRegistry, MnuViewRemoteRegistry_Click);
			InitViewItem(MnuViewRemoteService, "MnuViewRemoteService", UIResources.mnuViewRemoteService, MnuViewRemoteService_Click);
			InitViewItem(MnuViewRemoteShare, "MnuViewRemoteShare", UIResources.mnuViewRemoteShare, MnuViewRemoteShare_Click);
			InitViewItem(MnuViewRemoteTask, "MnuViewRemoteTask", UIResources.mnuViewRemoteTask, MnuViewRemoteTask_Click);
			InitViewItem(MnuViewTerminalServer, "MnuViewTerminalServer", UIResources.mnuViewTerminalServer, MnuViewTerminalServer_Click);
			InitViewItem(MnuViewTodo, "MnuViewTodo", UIResources.mnuViewTodo, MnuViewTodo_Click);
			InitViewItem(MnuViewPasswordHistory, "MnuViewPasswordHistory", UIResources.mnuViewPasswordHistory, MnuViewPasswordHistory_Click);
			InitViewItem(MnuViewConnectionHistory, "MnuViewConnectionHistory", UIResources.mnuViewConnectionHistory, MnuViewConnectionHistory_Click);
			InitViewItem(MnuViewAttachments, "MnuViewAttachments", UIResources.mnuViewAttachments, MnuViewAttachments_Click);

			MnuView.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				MnuViewTodo,
				MnuViewPasswordHistory,
				MnuViewConnectionHistory,
				MnuViewAttachments,
				SepViewManagement,
				MnuViewRemoteTools,
				SepViewConsole,
				MnuViewTerminalServer
			});
		}

		private void InitViewItem(ToolStripMenuItem item, string name, string text, EventHandler handler)
		{
			item.Name = name;
			item.Text = text;
			item.Command = new Command { Target = this, Handler = handler };
		}

		#endregion

		#region Methods

		private void DataSourceExpiredErrorAndActionIfNeeded()
		{
			UIService.ShowExpiredSubscriptionMessage();
		}

		private void OpenWith(OpenConnectionMode mode)
		{
			ActionManager.OpenConnections(mode, Source);
		}

		/// <summary>
		/// Opens a copy of the current entry changed by the given action (console, no credentials, another host...).
		/// </summary>
		private void OpenModified(Action<Connection> change)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null)
			{
				return;
			}

			Connection copy = connection.Clone(true, false);
			change(copy);
			ActionManager.OpenConnection(copy, OpenConnectionMode.Default);
		}

		private static void OpenUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			WebBrowserService.OpenBrowser(url);
		}

		private void IntelAMTPower(object sender, PowerState state)
		{
			var item = sender as IToolStripMenuItem;
			IntelAMTManager.RequestPowerStateChange(Source.CurrentConnection, state, item != null ? item.Text : string.Empty);
		}

		private void ShowCantEditConnectionMessage(CanSaveResult result)
		{
			UIHelper.ShowCanSaveReasonMessage(result);
		}

		private void MnuAddFromTemplateOnDropDownOpening(object sender, EventArgs e)
		{
			MnuAddFromTemplate.DropDownItems.Clear();

			foreach (Connection template in TemplateManager.Templates)
			{
				var item = new ToolStripMenuItem(TemplateManager.GetTemplateName(template));
				item.Tag = template.ID.ToString();
				item.Command = new Command { Target = this, Handler = AddFromTemplateToolStripMenuItemOnClick };
				MnuAddFromTemplate.DropDownItems.Add(item);
			}
		}

		#endregion

		#region Handlers

		private void MnuAddEntry_Click(object sender, EventArgs e)
		{
			ActionManager.AddEntry(Source);
		}

		private void MnuAddConnection_Click(object sender, EventArgs e)
		{
			ActionManager.AddEntry(Source, AddConnectionType.New);
		}

		private void MnuAddGroup_Click(object sender, EventArgs e)
		{
			AddFromConnectionType(ConnectionType.Group);
		}

		private void MnuAddCredential_Click(object sender, EventArgs e)
		{
			AddFromConnectionType(ConnectionType.Credential);
		}

		private void MnuAddDocument_Click(object sender, EventArgs e)
		{
			AddConnection(new ConnectionItemListViewModel { CanLoadSessionTypes = false, CanLoadCredentialTypes = false, CanLoadDataEntryTypes = false, CanLoadGroupTypes = false, CanLoadContactTypes = false, CanLoadVPNTypes = false });
		}

		private void MnuAddContact_Click(object sender, EventArgs e)
		{
			AddFromConnectionType(ConnectionType.Contact);
		}

		private void MnuAddDataEntry_Click(object sender, EventArgs e)
		{
			AddConnection(new ConnectionItemListViewModel { CanLoadSessionTypes = false, CanLoadCredentialTypes = false, CanLoadDocumentTypes = false, CanLoadGroupTypes = false, CanLoadContactTypes = false, CanLoadVPNTypes = false });
		}

		private void MnuAddSessionScriptTool_Click(object sender, EventArgs e)
		{
			AddFromConnectionType(ConnectionType.SessionTool);
		}

		private void MnuAddApplicationTool_Click(object sender, EventArgs e)
		{
			AddFromConnectionType(ConnectionType.ApplicationTool);
		}

		private void MnuAddAttachment_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnectionWithGroup;
			if (connection == null)
			{
				return;
			}

			if (AttachmentManager.AddAttachment(connection) != null)
			{
				Source.RefreshView();
			}
		}

		private void MnuAddTodo_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnectionWithGroup;
			if (connection == null)
			{
				return;
			}

			var controller = new TodoEditorViewController();
			controller.Initialize(new Business.Entities.TodoEntity { ConnectionID = connection.ID });
			if (DialogHelper.RunSheetForController(controller) == System.Windows.Forms.DialogResult.OK)
			{
				Source.RefreshView();
			}
		}

		private void MnuAddServerLog_Click(object sender, EventArgs e)
		{
			ActionManager.AddLogComment();
		}

		private void MnuAddFromImport_Click(object sender, EventArgs e)
		{
			ActionManager.AddFromImport(Source);
		}

		private void MnuAddFromTemplate_Click(object sender, EventArgs e)
		{
			var item = sender as IToolStripMenuItem;
			if (item != null && item.Tag is string)
			{
				AddFromTemplate((string)item.Tag);
			}
		}

		private void MnuSaveAsTemplate_Click(object sender, EventArgs e)
		{
			ActionManager.SaveAsTemplate(Source.CurrentConnectionsWithGroups, false, Source.CurrentGroup);
		}

		private void MnuAddToLocalFavorites_Click(object sender, EventArgs e)
		{
			ActionManager.AddToLocalFavorite(Source);
		}

		private void MnuRemoveFromLocalFavorites_Click(object sender, EventArgs e)
		{
			ActionManager.RemoveFromLocalFavorite(Source);
		}

		private void MnuAddToPlayList_Click(object sender, EventArgs e)
		{
			if (Source.CurrentConnections.Length == 0)
			{
				return;
			}

			AddToPlayList();
		}

		private void MnuPlayListManager_Click(object sender, EventArgs e)
		{
			ActionManager.ShowPlayListManager();
		}

		private void MnuBatchEditBatchActions_Click(object sender, EventArgs e)
		{
			if (ActionManager.ExecuteBatchAction(Source))
			{
				Source.RefreshView();
			}
		}

		private void MnuCheckIn_Click(object sender, EventArgs e)
		{
			ActionManager.CheckIn(Source);
		}

		private void MnuCheckOut_Click(object sender, EventArgs e)
		{
			ActionManager.CheckOut(Source);
		}

		private void MnuIntelAMTReboot_Click(object sender, EventArgs e)
		{
			IntelAMTPower(sender, PowerState.Reset);
		}

		private void MnuIntelAMTRemoteReboot_Click(object sender, EventArgs e)
		{
			IntelAMTPower(sender, PowerState.Reset);
		}

		private void MnuIntelAMTRemoteRebootToBIOS_Click(object sender, EventArgs e)
		{
			IntelAMTPower(sender, PowerState.ResetToBios);
		}

		private void MnuIntelAMTRemoteRebootToRedirectFloppy_Click(object sender, EventArgs e)
		{
			IntelAMTPower(sender, PowerState.ResetToFloppy);
		}

		private void MnuIntelAMTRemoteRebootToRedirectCD_Click(object sender, EventArgs e)
		{
			IntelAMTPower(sender, PowerState.ResetToCdRom);
		}

		private void MnuIntelAMTRemoteRebootToPXE_Click(object sender, EventArgs e)
		{
			IntelAMTPower(sender, PowerState.ResetToPxe);
		}

		private void MnuIntelAMTWebInterface_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null || string.IsNullOrEmpty(connection.Host))
			{
				return;
			}

			// The AMT web interface listens on port 16992.
			OpenUrl("http://" + connection.Host + ":16992");
		}

		private void MnuInventoryReport_Click(object sender, EventArgs e)
		{
			SessionToolManager.StartInventoryReport(Source.CurrentConnection);
		}

		private void MnuLogOffOn_Click(object sender, EventArgs e)
		{
			CloseAll(true);
		}

		private void MnuLogOffAllOn_Click(object sender, EventArgs e)
		{
			CloseAll(true);
		}

		private void MnuMoveToAnotherGroupClick(object sender, EventArgs e)
		{
			MoveToAnotherGroup();
		}

		private void MnuOpenConnection_Click(object sender, EventArgs e)
		{
			OpenWith(OpenConnectionMode.Default);
		}

		private void MnuOpenEmbeddedConnection_Click(object sender, EventArgs e)
		{
			OpenWith(OpenConnectionMode.Embedded);
		}

		private void MnuOpenExternalConnection_Click(object sender, EventArgs e)
		{
			OpenWith(OpenConnectionMode.NewWindow);
		}

		private void MnuOpenFullScreenConnection_Click(object sender, EventArgs e)
		{
			OpenWith(OpenConnectionMode.FullScreen);
		}

		private void MnuOpenConsoleConnection_Click(object sender, EventArgs e)
		{
			OpenModified(c => c.Console = true);
		}

		private void MnuOpenNoConsoleConnection_Click(object sender, EventArgs e)
		{
			OpenModified(c => c.Console = false);
		}

		private void MnuOpenNoCredentialLogon_Click(object sender, EventArgs e)
		{
			OpenModified(c => c.ClearCredential());
		}

		private void MnuOpenConsoleNoCredentialLogon_Click(object sender, EventArgs e)
		{
			OpenModified(c =>
			{
				c.Console = true;
				c.ClearCredential();
			});
		}

		private void MnuOpenFromCredentialEntry_Click(object sender, EventArgs e)
		{
			Connection credential = ActionManager.BrowseCredentials();
			if (credential == null)
			{
				return;
			}

			OpenModified(c => c.CredentialConnectionID = credential.ID.ToString());
		}

		private void MnuOpenPromptAlternateHost_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null || connection.AlternateHostList.IsNullOrEmpty())
			{
				return;
			}

			string[] hosts = connection.AlternateHostList;
			string host = hosts[0];
			if (hosts.Length > 1)
			{
				// One button per host, then Cancel; the alert gives the index of the button pressed.
				string[] buttons = hosts.Concat(new[] { UIResources.butCancel }).ToArray();
				int index = (int)DialogHelper.RunAlert(AppKit.NSAlertStyle.Informational, UIResources.mnuOpenPromptAlternateHost,
					buttons[0], buttons[1], buttons[2], buttons.Skip(3).ToArray());
				if (index < 0 || index >= hosts.Length)
				{
					return;
				}

				host = hosts[index];
			}

			OpenModified(c => c.Host = host);
		}

		private void MnuOpenAsTemplate_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null)
			{
				return;
			}

			Connection template = TemplateManager.Templates.FirstOrDefault(t => t.ConnectionType == connection.ConnectionType);
			if (template == null)
			{
				ActionManager.OpenConnection(connection, OpenConnectionMode.Default);
				return;
			}

			Connection copy = template.Clone(true, false);
			copy.Name = connection.Name;
			copy.Host = connection.Host;
			ActionManager.OpenConnection(copy, OpenConnectionMode.Default);
		}

		private void MnuOpenShareFolders_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null || string.IsNullOrEmpty(connection.Host))
			{
				return;
			}

			OpenUrl("smb://" + connection.Host);
		}

		private void MnuParent_Click(object sender, EventArgs e)
		{
			Connection parent = Source.CurrentConnection;
			Connection[] children = Source.CurrentConnections.Where(c => c != parent && !c.IsChild).ToArray();
			if (parent == null || children.Length == 0)
			{
				UIService.ShowMessage(MsgResources.NoValidConnectionFound);
				return;
			}

			ActionManager.ParentConnections(parent, children, false, false);

			ConnectionManager.DataSource.BeginBatch();
			try
			{
				ConnectionManager.SaveConnection(ConnectionManager.DataSource, parent);
				foreach (Connection child in children)
				{
					ConnectionManager.DeleteConnection(ConnectionManager.DataSource, child);
				}
			}
			finally
			{
				ConnectionManager.DataSource.EndBatch();
			}

			Source.RefreshView();
		}

		private void MnuUnParent_Click(object sender, EventArgs e)
		{
			Connection[] connections = ActionManager.UnParentSubConnections(Source.CurrentConnections);
			if (!connections.IsNullOrEmpty())
			{
				Source.RefreshView();
			}
		}

		private void MnuPasswordViewClick(object sender, EventArgs e)
		{
			ActionManager.ViewPassword(Source.CurrentConnectionWithGroup);
		}

		private void MnuPingConnection_Click(object sender, EventArgs e)
		{
			SessionToolManager.Ping(Source, false, true);
		}

		private void MnuTraceRouteConnection_Click(object sender, EventArgs e)
		{
			SessionToolManager.TraceRoute(Source);
		}

		private void MnuQuickConnect_Click(object sender, EventArgs e)
		{
			ActionManager.ShowQuickConnect();
		}

		private void MnuReconnect_Click(object sender, EventArgs e)
		{
			ActionManager.Reconnect(Source.CurrentConnection);
		}

		private void MnuRenameConnection_Click(object sender, EventArgs e)
		{
			ActionManager.BeginRename(Source);
		}

		private void MnuRunTypingMacro_Click(object sender, EventArgs e)
		{
			ActionManager.ExecuteTypingMacro(Source.CurrentConnection, ExecuteMacroScriptMode.Normal);
		}

		private void MnuRunTypingMacroInTabPage_Click(object sender, EventArgs e)
		{
			ActionManager.ExecuteTypingMacro(Source.CurrentConnection, ExecuteMacroScriptMode.Open);
		}

		private void MnuRunTypingMacroFromList_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null)
			{
				return;
			}

			// Types the entry's macro into the session the user picks among the opened ones.
			Connection[] opened = OpenedConnectionManager.OpenedConnections
				.Select(o => ConnectionManager.FindConnection(o.ConnectionID))
				.Where(c => c != null && c.ID != connection.ID)
				.ToArray();
			if (opened.Length == 0)
			{
				UIService.ShowMessage(MsgResources.NoValidConnectionFound);
				return;
			}

			Connection target = opened[0];
			if (opened.Length > 1)
			{
				string[] buttons = opened.Select(c => c.Name).Concat(new[] { UIResources.butCancel }).ToArray();
				int index = (int)DialogHelper.RunAlert(AppKit.NSAlertStyle.Informational, UIResources.mnuDataEntryRunTypingMacroFromList,
					buttons[0], buttons[1], buttons[2], buttons.Skip(3).ToArray());
				if (index < 0 || index >= opened.Length)
				{
					return;
				}

				target = opened[index];
			}

			ActionManager.ExecuteTypingMacro(target, ExecuteMacroScriptMode.Normal, connection);
		}

		private void MnuSelectAndOpen_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null)
			{
				return;
			}

			ActionManager.SwitchConnectionRepository(connection);
			ActionManager.OpenConnection(connection, OpenConnectionMode.Default);
		}

		private void MnuSwitchConnectionRepository_Click(object sender, EventArgs e)
		{
			ActionManager.SwitchConnectionRepository(Source.CurrentConnection);
		}

		private void MnuServerHomePage_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (ServerHomePageAvailable(connection))
			{
				OpenUrl(connection.MetaInformation.ServerHomePageUrl);
			}
		}

		private void MnuServerRemoteManagement_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (ServerManagementAvailable(connection))
			{
				OpenUrl(connection.MetaInformation.ServerRemoteManagementUrl);
			}
		}

		private void MnuTerminalSessions_Click(object sender, EventArgs e)
		{
			SessionToolManager.OpenTerminalSessions(Source);
		}

		private void MnuViewPasswordHistory_Click(object sender, EventArgs e)
		{
			UIService.ShowPasswordHistory(Source.CurrentConnectionWithGroup);
		}

		private void MnuViewConnectionHistory_Click(object sender, EventArgs e)
		{
			ActionManager.ViewConnectionHistory(Source.CurrentConnectionWithGroup);
		}

		/// <summary>
		/// Lists the entry's attachments; the one the user picks is opened.
		/// </summary>
		private void MnuViewAttachments_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnectionWithGroup;
			if (connection == null)
			{
				return;
			}

			AttachmentItem[] attachments = AttachmentManager.GetAttachments(connection).ToArray();
			string[] titles = attachments.Select(a => string.IsNullOrEmpty(a.Title) ? a.Filename : a.Title).ToArray();
			int index = Array.IndexOf(titles, UIService.ShowSelectFromStringList("Title", UIResources.mnuViewAttachments, titles));
			if (index >= 0)
			{
				AttachmentManager.View(attachments[index]);
			}
		}

		private void MnuUpdateDocument_Click(object sender, EventArgs e)
		{
			Connection connection = Source.CurrentConnection;
			if (connection == null)
			{
				return;
			}

			DialogHelper.ShowOpenPanel(FilterConsts.ALL_FILES_FILTER, false, files =>
			{
				if (files.IsNullOrEmpty())
				{
					return;
				}

				ConnectionManager.UpdateDocument(connection, files[0]);
				Source.RefreshView();
			});
		}

		#endregion
	}
}
