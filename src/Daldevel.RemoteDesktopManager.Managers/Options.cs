using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class ProxyOption
	{
		public ProxySettingType ProxySettingType { get; set; }
		public string Address { get; set; }
		public int Port { get; set; }
		public bool BypassOnLocal { get; set; }
		public string BypassList { get; set; } = string.Empty;
		public bool UseSpecificCredential { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Domain { get; set; }
	}

	public class TerminalOption
	{
		public DefaultBoolean InteractiveAuthOnTerminal { get; set; }
		public Daldevel.RemoteDesktopManager.Business.TerminalLogOverwriteMode LogOverwriteMode { get; set; }
	}

	public class VariableOption
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}

	public class ReportOption
	{
		public Guid ReportID { get; set; }
		public string CssFilename { get; set; }
	}

	public partial class Options
	{
		public IntelAMTWebSecurityType AMTWebSecurityType { get; set; }
		public RenderingEngine ARDRenderingEngine { get; set; }
		public bool AllowMultiInstance { get; set; }
		public bool AllowMultipleConnectionPerSession { get; set; }
		public bool AlwaysRestoreWhenOpeningExternal { get; set; }
		public bool ApplicationPasswordEncrypt { get; set; }
		public bool AutoCloseTabOnDisconnect { get; set; }
		public bool AutoFocusTabOnItemSelect { get; set; }
		public bool AutoRefreshAwsVirtualMachines { get; set; }
		public int AutoRefreshStateInterval { get; set; } = 30;
		public bool AutoRefreshVMwareHostSystem { get; set; }
		public bool AutomaticallyOpenFileLocationAfterSessionRecording { get; set; }
		public int BatchOpenWaitInterval { get; set; } = 1;
		public bool CheckCheckedOutConnectionOnClose { get; set; } = true;
		public bool CheckOpenedConnectionOnClose { get; set; } = true;
		public bool ClearFilterOnOpenConnection { get; set; }
		public bool ClearQuickConnectOnExit { get; set; }
		public CloseAllConnectionAction CloseAllConnectionAction { get; set; }
		public bool ConfirmExit { get; set; }
		public bool ContextMenuIncludeFavorite { get; set; } = true;
		public bool ContextMenuIncludePlayList { get; set; } = true;
		public bool ContextMenuIncludeProperties { get; set; } = true;
		public bool CopyOptionResolveVariables { get; set; }
		public CredentialCopyOptionMode CredentialCopyOption { get; set; }
		public DataSourceLocation DataSourceLocation { get; set; }
		public DebugLevel DebugLevel { get; set; }
		public AmazonRegionEndpoint DefaultAWSConsoleRegion { get; set; } = AmazonRegionEndpoint.USEast1;
		public FtpApplication DefaultFtpApplication { get; set; } = FtpApplication.Builtin;
		public WebBrowserApplication DefaultLogMeInApplication { get; set; }
		public string DefaultMailToBody { get; set; }
		public string DefaultMailToSubject { get; set; }
		public bool DefaultOpenEmbedded { get; set; } = true;
		public string DefaultPlayList { get; set; }
		public RDPClientSpec DefaultRDPClientSpec { get; set; }
		public string DefaultSaveAsDocumentPath { get; set; }
		public VNCType DefaultVNCApplication { get; set; }
		public WebBrowserApplication DefaultWebBrowserApplication { get; set; }
		public bool DisableAppleScript { get; set; }
		public bool DisableCustomImages { get; set; }
		public bool DisableDragAndDrop { get; set; }
		public bool DisableEmbeddedRDPErrorMessage { get; set; }
		public bool DisableExecuteTypingMacroBalloon { get; set; }
		public bool DisableStackTrace { get; set; }
		public bool DisableTypingMacroOptimization { get; set; }
		public bool DontShowFreeUpgradePeriodOver { get; set; }
		public bool EditionSelected { get; set; }
		public bool EnableSessionLogging { get; set; }
		public bool EnableSessionRecording { get; set; }
		public string EncryptionInfo { get; set; }
		public RDPEngineMac EngineMac { get; set; }
		public bool FavoriteApplyFilter { get; set; }
		public bool FavoriteShowSubConnections { get; set; }
		public int FilterInterval { get; set; } = 300;
		public bool FilterTreeListOnlyOnEnterKeySearchOption { get; set; }
		public bool FindRDPGatewayInWindowsVault { get; set; }
		public bool ForceFullReconnectWithRDPGateway { get; set; }
		public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }
		public FreeRDPCodecLevel FreeRDPCodecLevel { get; set; }
		public string GoogleAuthenticatorAccountNameOverride { get; set; }
		public bool HideDetailsPanel { get; set; }
		public int HttpBrowserLinkerPVMPort { get; set; }
		public int HttpBrowserLinkerRDMPort { get; set; }
		public bool IsPlaylist { get; set; } = true;
		public bool KeepSelectionOnClearFilter { get; set; }
		public string LastOpenedPlayList { get; set; }
		public bool LoadCredentialsInSessions { get; set; }
		public LocalLogRecordType LocalLogRecord { get; set; }
		public MainWindowCloseButtonBehavior MainWindowCloseButtonBehavior { get; set; }
		public MissingAddOnDirective MissingAddOnDirective { get; set; }
		public bool MultiOpenConnectionWarning { get; set; } = true;
		public int MultiOpenConnectionWarningCount { get; set; } = 10;
		public OpenConnectionMode NavBarDefaultOpenConnectionMode { get; set; }
		public OfflineEngineType OfflineEngineType { get; set; }
		public OfflineSecurity OfflineSecurity { get; set; }
		public int OpenedConnectionAutoRefreshInterval { get; set; } = 5000;
		public bool PingBeforeLoadFromInventory { get; set; }
		public bool PlayListConfirmationAtStartup { get; set; }
		public bool PreResolveHostname { get; set; }
		public PrivateVaultGlobalAvailability PrivateVaultGlobalAvailability { get; set; }
		public bool PromptForOfflineAccess { get; set; }
		public int QuickConnectMaxItem { get; set; } = 20;
		public string QuickConnectPrefix { get; set; }
		public bool RDMOAutomaticSignIn { get; set; }
		public string RDMOUserName { get; set; }
		public ApplicationIntegrationMode RDPApplicationIntegrationMode { get; set; }
		public int RDPCustomHeight { get; set; }
		public int RDPCustomWidth { get; set; }
		public bool RDPDisableExternalSessionPasswordAutoFill { get; set; }
		public ScreenSize RDPDisplaySize { get; set; }
		public bool RDPEnableExternalSessionCertificateValidation { get; set; }
		public string RDPKeyboardLayout { get; set; }
		public RDPLogOffMacroType RDPLogOffMacroType { get; set; }
		public bool RDPLogOffDisableOnMultipleSelection { get; set; }
		public bool RDPLogOffWhenDisconnecting { get; set; }
		public bool RDPOpenPromptCredentialHandleByHost { get; set; }
		public ReconnectMode RDPReconnectMode { get; set; }
		public RenderingEngine RDPRenderingEngine { get; set; }
		public RDPScreenSizingMode RDPScreenSizingMode { get; set; }
		public DefaultBoolean RDPSendInputAsUnicode { get; set; }
		public bool ReOpenLastDatasource { get; set; }
		public bool ReconnectOnDoubleClick { get; set; }
		public bool RefreshBeforeEdit { get; set; }
		public string RegistrationEmail { get; set; }
		public string RegistrationName { get; set; }
		public string RegistrationSerial { get; set; }
		public bool ShowCredentialInTrayIcon { get; set; } = true;
		public bool ShowDashboardSectionPane { get; set; }
		public bool ShowOnlyFavoriteInTrayIcon { get; set; }
		public bool ShowTabsOnUndockedWindows { get; set; }
		public int StartupDelay { get; set; }
		public StartupFormState StartupFormState { get; set; }
		public bool SupportsAutomaticGraphicsSwitching { get; set; }
		public int SynchronizerAutomaticRefreshTimer { get; set; } = 5;
		public bool SynchronizerEnableExecution { get; set; } = true;
		public bool SynchronizerForceAutomaticRefresh { get; set; }
		public bool TabNavigationShortcutRemoteOverride { get; set; }
		public bool TeamViewerIsIDAutoFormated { get; set; }
		public TerminalCopyMode TerminalCopyMode { get; set; }
		public bool TrayiconIncludeDataSources { get; set; } = true;
		public bool TrayiconIncludeMRU { get; set; } = true;
		public bool TrayiconIncludeMaximize { get; set; } = true;
		public bool TrayiconIncludeOpenedSessions { get; set; } = true;
		public bool TrayiconIncludePlayList { get; set; } = true;
		public bool TrayiconIncludeQuickConnect { get; set; } = true;
		public bool TrayiconIncludeRestore { get; set; } = true;
		public bool TrayiconIncludeSessions { get; set; } = true;
		public bool TrayiconIncludeVaults { get; set; } = true;
		public string TrueKeyDeviceID { get; set; }
		public string TrueKeyDeviceToken { get; set; }
		public bool UseClassicDashboardOverview { get; set; }
		public bool UseDefaultRegistration { get; set; } = true;
		public bool UseDefaultSort { get; set; }
		public bool UseLegacyFavorites { get; set; }
		public bool UseLegacyLoginMethod { get; set; }
		public bool UseOldEditContextMenu { get; set; }
		public RenderingEngine VNCRenderingEngine { get; set; }
		public string WaykNowLogFilter { get; set; }
		public int WaykNowLogLevel { get; set; }
		public string WaykNowLogPath { get; set; }
		public bool WebBrowserScriptErrorsSuppressed { get; set; }

		public FreeRDPGatewayTransport FreeRDPGatewayTransport { get; set; }
		public string RDPApplicationPathOverride { get; set; }
		public bool CheckForUpdateIncludeBeta { get; set; }
		public AutoUpdateType CheckForUpdateType { get; set; }
		public ScreenConnectVersion ScreenConnectVersion { get; set; }
		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode { get; set; }
		public ProxyOption DefaultProxy { get; set; } = new ProxyOption();
		public TerminalOption Terminal { get; set; } = new TerminalOption();
		public List<string> QuickConnect { get; set; } = new List<string>();
		public VariableOption[] VariablesArray { get; set; } = new VariableOption[0];
		public ReportOption[] ReportsArray { get; set; } = new ReportOption[0];
		public MappedShortcut[] RDPMappedShortcutsArray { get; set; } = new MappedShortcut[0];
		public ConnectionCopyParameters CopyOptionParameters { get; set; } = new ConnectionCopyParameters();

		// Kept out of the file: the data sources are saved by their own settings, the passwords never in clear.
		[XmlIgnore]
		public List<BaseConnectionDataSource> DataSourceList { get; } = new List<BaseConnectionDataSource>();

		[XmlIgnore]
		public BaseConnectionDataSource[] DataSources
		{
			get { return DataSourceList.ToArray(); }
		}

		[XmlIgnore]
		public List<Connection> Templates { get; } = new List<Connection>();

		[XmlIgnore]
		public SecureString ApplicationPassword { get; set; } = new SecureString();

		[XmlIgnore]
		public SecureString OfflinePassword { get; set; } = new SecureString();

		public void DataSourceListClear()
		{
			DataSourceList.Clear();
		}

		public bool IsDebugLevel(DebugLevel level)
		{
			return DebugLevel != DebugLevel.None && DebugLevel >= level;
		}

		/// <summary>The colors of the built-in terminal for the entries without a palette of their own.</summary>
		public TerminalColorList SSHTerminalColorList { get; set; }

		public TerminalColorList GetSSHTerminalColorList()
		{
			if (SSHTerminalColorList == null)
			{
				SSHTerminalColorList = new TerminalColorList();
			}

			return SSHTerminalColorList;
		}
	}
}
