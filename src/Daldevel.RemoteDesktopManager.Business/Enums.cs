namespace Daldevel.RemoteDesktopManager.Business
{
	using System;

	public enum ARDSessionSelectRequestType
	{
		AskToConfirm,
		LocalShareDisplay,
		VirtualDisplay,
		SessionAskForShare,
		SessionShare,
	}

	public enum AfterConnectionMacroMode
	{
		None,
		CustomMacro,
		SavedMacro,
	}

	public enum AllowOffline
	{
		Read,
	}

	public enum AlternateHostMode
	{
		AlternateCopy,
		AutoDetect,
		Dialog,
		Disabled,
		FirstOnline,
	}

	public enum ApplicationIntegrationMode
	{
		ApplicationDependent,
		Default,
		Sandboxed,
		Sandboxing,
	}

	public enum AuthentificationLevel
	{
		AllowIfCannotVerifyCredentials,
		Attempt,
		None,
		Require,
	}

	public enum BeforeConnectionPowerOnMode
	{
		None,
		WOL,
	}

	public enum CheckOutCommentMode
	{
		Commentless,
		Required,
	}

	public enum CheckOutMode
	{
		Dynamic,
		Manual,
		Automatic,
	}

	public enum ClearTextPasswordMode
	{
		None,
		Advanced,
		Normal,
	}

	public enum CloseAllConnectionAction
	{
		Cancel,
		CloseAll,
		LogOff,
		LogOffAll,
		Popup,
		Prompt,
	}

	public enum ConnectionCredentialMode
	{
		Database,
		DpapiVault,
		Embedded,
		MyPersonalCredentials,
		None,
		PersonalCredentials,
	}

	public enum ConnectionDisplayMode
	{
		Auto,
		AutoResizeMonitorsExternal,
		Embedded,
		EmbeddedPositionOnly,
		External,
		Fullscreen,
		Independent,
		Public_Desktop,
		Public_Span,
		Public_Window,
		Tab,
		Window,
	}

	public enum ConnectionStateType
	{
		Available,
		CheckOut,
		CheckedOut,
		EditLocked,
		Lock,
		LockEdit,
		Running,
		RunningSession,
	}

	public enum ConnectionStatus
	{
		Default,
		Expire,
	}

	public enum ConnectionStringDataProviderType
	{
		None,
		OdbcDataProvider,
		OleDBDataProvider,
		OracleDataProvider,
		SqlCeDataProvider,
		SqlDataProvider,
	}

	public enum ConnectionStringDataSourceType
	{
		AccessDataSource,
		None,
		OdbcDataSource,
		OracleDataSource,
		SqlCeDataSource,
		SqlDataSource,
		SqlFileDataSource,
	}

	public enum ConnectionType
	{
		RDPFilename = 0,
		RDPConfigured = 1,
		VNC = 2,
		Putty = 3,
		AddOn = 4,
		WebBrowser = 5,
		FTP = 6,
		CommandLine = 7,
		AppleRemoteDesktop = 8,
		ScreenConnect = 9,
		TeamViewer = 10,
		JumpDesktop = 11,
		Wayk = 12,
		HyperV = 13,
		VMware = 14,
		VMWareHorizonClient = 15,
		SSHShell = 16,
		SSHTunnel = 17,
		SSHPortForward = 18,
		Telnet = 19,
		Terminal = 21,
		NativeSSH = 22,
		MacSSH = 23,
		InventoryReport = 24,
		Group = 25,
		Credential = 26,
		MicrosoftRemoteDesktop = 27,
		Citrix = 28,
		AzureBastion = 29,
		Contact = 30,
		Document = 31,
		DataEntry = 32,
		RestApi = 33,
		AWSCLI = 34,
		PowerShell = 35,
		PowerShellScript = 36,
		MSSQL = 37,
		SQLServer = 38,
		Firebird = 39,
		ExecuteSQL = 40,
		ProxyTunnel = 41,
		ActiveDirectory = 42,
		DomainControllerSelector = 43,
		MultiRDPSession = 44,
		VPN = 45,
		SonicWall = 46,
		MetaConnection = 47,
		RDPConfigured2012 = 48,
		Host = 49,
		Dynamic = 50,
		Command = 51,
		File = 52,
		RDMFile = 54,
		SFTP = 55,
		Sync = 56,
		Web = 57,
		CredentialEntry = 58,
		CredentialDataEntry = 59,
		TelnetConfigured = 60,
		CredentialFolder = 61,
		CredentialReference = 62,
		ManagedFolder = 63,
		Info = 64,
		Computer = 65,
		PublicFolder = 66,
		PlayList = 67,
		Template = 69,
		GroupTemplate = 72,
		RibbonTemplateGroup = 73,
		GroupRoot = 75,
		RDMRootGroup = 78,
		RDMUserGroup = 80,
		DataEntryForm = 82,
		Macro = 83,
		MacroMac = 90,
		Root = 92,
		MacroSession = 94,
		MetaMacroSession = 97,
		SessionEvent = 100,
		SessionTool = 101,
		SessionToolEmbedded = 103,
		ApplicationTool = 104,
		SecureNote = 105,
		SoftwareLicense = 107,
		MetaInformation = 108,
		UseDefaultScript = 110,
		StatusConnected = 111,
		Custom = 112,
		Connection = 114,
		RDPFile = RDPFilename,
		RDP = RDPConfigured,
		RemoteDesktop = RDPConfigured,
		VMWare = VMware,
		Addon = AddOn,
		Synchronization = Sync,
		// numbered after the last numbered type: following the aliases they took the values of the types from CredentialReference to Template
		CitrixWeb = 115,
		DataSource,
		FTPNative,
		GoogleDrive,
		IDrac,
		ILO,
		ITerm,
		IntelAMT,
		LogMeIn,
		OneDrive,
		ProxyServer,
		S3,
		SCP,
		Splunk,
		TFTP,
	}

	public enum ConnectionUserNameFormat
	{
		UserNameOnly,
	}

	public enum ContactConnectionType
	{
		None,
		Default,
		Employee,
		Company,
		Customer,
		Supplier,
		Familly,
		Support,
	}

	public enum CredentialCopyOptionMode
	{
		NoCredential,
		NoPassword,
	}

	public enum CredentialHostResolvingSource
	{
		Local,
		Owner,
	}

	// The entry editor's names of the credential sources, valued as the CredentialSourceMode of its popup.
	public enum CredentialMode
	{
		DDVault = CredentialSourceMode.PersonalCredentials,
		PrivateVaultSearch = CredentialSourceMode.PrivateVault,
		PrivilegedAccount,
		RDMCredentials = CredentialSourceMode.Managed,
		Session = CredentialSourceMode.Linked,
		SingleSessionCredentials = CredentialSourceMode.Connection,
		DDVaultMyAccount = CredentialSourceMode.MyCredentials,
	}

	public enum CredentialResolverConnectionType
	{
		AppleKeychain,
		AskCredentialManager,
		AskCredentials,
		ConnectionString,
		Dashlanev2,
		Hub,
		Inherited,
		OnePassword,
		PleasantPasswordServer,
		PMPro,
		PromptForPassword,
		SQLServer,
		RandomOTPToken,
		Template,
		CyberArk,
		CyberArkAim,
		Default,
		DPS,
		PassPortal,
		PasswordList,
		PasswordVaultManager,
	}

	// The credential choice of the VPN and proxy tunnel editors; UseTheFollowing is CredentialSourceMode.Connection.
	public enum CredentialSourceType
	{
		UseTheFollowing = CredentialSourceMode.Connection,
	}

	// The entry editor's general page reads Managed as 2.
	public enum CredentialSourceMode
	{
		Connection,
		Inherit,
		Managed,
		Linked,
		MergeWithSelectedCredentialEntry,
		MyCredentials,
		MySymon,
		NoInteractiveUi,
		PersonalCredentials,
		PrivateVault,
		Specify,
		UseCustomCredentials = Specify,
		Vault,
	}

	public enum DataEntryConnectionType
	{
		Credential,
		Alarm,
		Banking,
		Browser,
		Connection,
		CreditCard,
		CryptocurrencyWebWallet,
		Database,
		Email,
		GPOMachineUser,
		Group,
		InstallationFileLocation,
		Passport,
		PathToTravelExe,
		SafeDeposit,
		SecureNote,
		Software,
		Text,
		Wallet,
		Web,
		WebPassword,
		WebSSO,
		Wifi,
		Windows,
	}

	public enum DataSourceCategory
	{
		Database,
	}

	public enum DataSourceCategoryDetail
	{
		Database,
	}

	public enum DataSourceState
	{
		Offline,
	}

	[Flags]
	public enum DataSourceUsage
	{
		Default = 1,
		FullSupport = 2,
		ReadWrite = 4,
		SingleSource = 8,
	}

	public enum DefaultBoolean
	{
		Default,
		False,
		None,
		SystemDefault,
		True,
		Yes,
	}

	public enum DescriptionMode
	{
		Memo,
		RichText,
		WebFile,
	}

	public enum DocumentConnectionType
	{
		EmbeddedDoc,
		DesktopShortcut,
		Phonebook,
		Url,
		XmlRdp,
		Certificate,
		Default,
		Excel,
		HtmlEditor,
		Image,
		OneNote,
		PDF,
		PowerPoint,
		RDD,
		TextPlain,
		TextRtf,
		Visio,
		Word,
	}

	public enum DocumentDataMode
	{
		DataSourceDocument,
		Embedded,
		EmbeddedId,
		EmbeddedInConnection,
		EmbeddedInDatabase,
		File,
		FileName,
		PrimarySource,
		ReadOnly,
		Url,
		LocalFileBigIcon,
		LocalFileWithDocumentBrowser,
		StoredInDataSource,
	}

	public enum DoubleClickActions
	{
		OpenFirstConnection,
	}

	public enum EventSubscriptionType
	{
		None,
	}

	public enum FreeRDPCodecLevel
	{
		Default,
		LowestQuality,
		VisualExperiences,
		Advanced,
		HighQuality,
		HighestQuality,
	}

	public enum FreeRDPGatewayTransport
	{
		Default,
		Http,
		RPC,
	}

	public enum FtpApplication
	{
		Default,
		None,
		Builtin,
		DaldevelFileTransfer,
		Filezilla,
	}

	public enum FtpProtocol
	{
		ftp,
		ftps,
		SessionName,
		sftp,
		sshMfc,
	}

	public enum FtpProxyType
	{
		None,
		Http,
		Socks4,
		Socks5,
	}

	public enum FtpSecurityType
	{
		None,
		Explicit,
		ExplicitWithFallback,
	}

	public enum GroupConnectionType
	{
		Folder,
		ActiveDirectory,
		Computer,
		Device,
		Printer,
		Server,
		Workstation,
	}

	public enum HtmlExportAppearance
	{
		Dark,
		Default,
		Light,
	}

	public enum HtmlExportMode
	{
		Classic,
		List,
		Report,
		View,
	}

	public enum ITermProtocolType
	{
		Location,
		Serial,
		SSH,
		Telnet,
	}

	public enum IntelAMTWebSecurityType
	{
		Verified,
	}

	public enum IntelligentCacheAction
	{
		CreatedOrUpdated,
		Delete,
		Deleted,
		New,
		Unspecified,
	}

	public enum InternetProtocol
	{
		Auto,
		IPv4,
		IPv6,
	}

	public enum JumpDesktopProtocol
	{
		RDP,
		Vnc,
		VNC,
	}

	public enum KeyboardHook
	{
		OnLocalComputer,
		OnlyWhenInFullScreenMode,
		OnRemoteComputer,
		Remote,
	}

	public enum LocalLogRecordType
	{
		Default,
		Dialog,
		Top,
	}

	public enum MissingAddOnDirective
	{
		Ignore,
	}

	public enum OfflineAction
	{
		Add,
		Delete,
		Edit,
	}

	public enum OfflineEngineType
	{
		// The engine the data source's offline cache uses by default (the value the options keep and serialize).
		Default,
	}

	public enum OfflineMode
	{
		Disabled,
		Local,
		None,
		Offline,
		OfflineNotSupported,
		OfflineOnDemand,
		Online,
		PromptUser,
		ReadOnly,
		Remote,
	}

	// The days of the week a data source may be used (Custom: the days ticked one by one).
	public enum TimeBasedUsageDays
	{
		Always = 0,
		MondayToFriday = 1,
		MondayToSaturday = 2,
		SundayToThursday = 3,
		SundayToFriday = 4,
		Weekend = 5,
		Custom = 6,
	}

	// The hours of the day a data source may be used (Custom: the hours set by hand).
	public enum TimeBasedUsageHours
	{
		Always = 0,
		BusinessHours = 1,
		Day = 2,
		Night = 3,
		Custom = 4,
	}

	public enum OfflineSecurity
	{
		DefaultSecurity,
		EnhancedSecurity,
	}

	public enum OnePasswordModeType
	{
		Custom,
		Login,
		Web,
	}

	public enum OnePasswordWebHostMode
	{
		OnePasswordHost,
		WebBrowserHost,
	}

	public enum OverrideMode
	{
		All,
		Directories,
		Global,
		Hybrid,
		JumpHost,
		Local,
	}

	public enum PasswordHistoryHandlingMode
	{
		Disabled,
	}

	public enum PingOnlineMethod
	{
		LocalConnection,
	}

	// Where a new play list is kept. The save location sheet names the choices Local, PrivateVault and Shared; the
	// menu that creates the list acts on Temporary (the local play list file), OpenSessions (an entry added to the
	// data source) and PrivateSessionsPrompt (an entry of the private vault): each choice is the same value.
	public enum PlayListSaveLocation
	{
		Temporary,
		OpenSessions,
		PrivateSessionsPrompt,
		Local = Temporary,
		PrivateVault = PrivateSessionsPrompt,
		Shared = OpenSessions,
	}

	// The encoding a VNC session asks the server for first.
	public enum PreferredEncodingEnum
	{
		Auto,
		Tight,
		Ultra,
		ZRLE,
	}

	public enum PrivateAttachmentType
	{
		Embedded,
		HandbookImage,
		None,
		RdmInventory,
	}

	public enum PrivateKeyType
	{
		DataFile,
		DeviceConnection,
		Embedded,
		File,
		KeePass,
		MicrosoftFormat,
		NoKey,
		Password,
		PasteFromClipboard,
		PrivateKeyContent,
		PrivateKeyFile,
		RDMConnection,
		RSA_PrivateKeyString,
	}

	public enum PrivateVaultConnectionType
	{
		None,
		DaldevelOnlineDrive,
	}

	public enum PrivateVaultGlobalAvailability
	{
		Default,
		True,
	}

	public enum ProxyMode
	{
		Off,
		UsePredefinedProxy,
		UseProxy,
	}

	public enum ProxyTunnelType
	{
		Http,
		HTTP,
		HTTP1_1,
		HTTP1_1_AutenticationDigest,
		HTTP1_1_Credentials,
		Socks4,
		SOCKS4,
		Socks4a,
		SOCKS4A,
		Socks5,
		SOCKS5,
	}

	public enum PuttyMode
	{
		SSH,
		Telnet,
	}

	public enum RDMOSubscriptionType
	{
		Standard,
		Pro,
		Enterprise,
	}

	public enum RDPClientSpec
	{
		AutoDetect,
		NativeShell110,
		RDP70,
		Undefined,
	}

	// In the order of the engines: the embedded RDP connector takes the older FreeRDP view below FreeRDPAPI.
	public enum RDPEngineMac
	{
		FromApplicationOption,
		None,
		FreeRDPFinal,
		FreeRDPAPI,
		MSTSC,
	}

	public enum RDPGatewayProfileUsageMethod
	{
		ExplicitSettings,
		None,
	}

	public enum RDPGatewayUsageMethod
	{
		Always,
		AutoDetect,
		DontUseGateway,
		NoneDirect,
		UseGatewayAllServers,
	}

	[Flags]
	public enum RDPKeyMask
	{
		None = 0,
		Shift = 1,
		Control = 2,
		Alt = 4,
		Command = 8,
		ShiftKeyMask = Shift,
		ControlKeyMask = Control,
		AlternateKeyMask = Alt,
		CommandKeyMask = Command,
	}

	public enum RDPLogOffMacroType
	{
		Alternative1,
		Default,
		Disconnect,
		NoPassword,
		PowerShell,
	}

	public enum RDPNetworkConnectionType
	{
		AutoDetect,
	}

	public enum RDPScreenSizingMode
	{
		Default,
		SmartResolution,
		SmartSizing,
		SzingScreen,
		UseFitToTab,
		UseManualResizing,
		UseRemoteConfiguration,
		UseSmartSizing,
	}

	public enum RDPType
	{
		AdminConsole,
		Console,
	}

	public enum RDPVideoPlaybackMode
	{
		UsePolicyOverride,
	}

	public enum ReconnectMode
	{
		CloseOpenConnection,
		Default,
	}

	public enum RenderingEngine
	{
		Default,
		CoreGraphics,
		OpenGL,
	}

	public enum S3ProviderType
	{
		Amazon,
	}

	public enum SaveMode
	{
		Add,
		Remove,
		Update,
	}

	public enum SaveResult
	{
		AttachmentSizeError,
		Fail,
		Forbidden,
		MaximumAttachmentSizeReached,
		OK,
		Success,
		Valid,
	}

	public enum ScreenColor
	{
		_32,
		Color_256,
		HighColor_15,
		HighColor_16,
		TrueColor_24,
		TrueColor_32,
	}

	public enum ScreenConnectConnectionType
	{
		Support,
		Access,
		Meeting,
		Guest,
	}

	public enum ScreenConnectVersion
	{
		Auto,
		ForceVersion5Or6,
	}

	public enum ScreenSize
	{
		ContainerFullScreen,
		CurrentResolution,
		CurrentScreenSize,
		CurrentWorkAreaSize,
		Custom,
		Custome,
		CustomResolution,
		Default,
		FullScreen,
		fullscreenMultiMonitor,
		Maximized,
		None,
		PrimaryMonitor,
		SmartSizing,
		WorkingArea,
	}

	public enum SecureNoteType
	{
		Markdown,
		RichText,
		Simple,
		Text,
		TextOnly,
	}

	public enum SecurityRoleDataSourceRight
	{
		AddChild,
		AllowCheckInOthersCheckOut,
		BuiltIn,
		ConsoleUsage,
		DataSourceCanAddTemplate,
		DataSourceCanExecuteMacro,
		DataSourceCanOverrideCheckOutCheckIn,
		DataSourceCanViewLogs,
		DataSourceSettings,
		DataSourceUseConsoleTools,
		DataSourceUseTools,
		EditDataSourceSettings,
		EditRootSettings,
		EntryTemplateEdit,
		Export,
		ForceCheckInFrom,
		Import,
		Macros,
		ManageLicense,
		ManageRepositories,
		ManageRoles,
		ManageSecurityGroups,
		ManageTemplates,
		ManageUserSecurityGroup,
		ManageUsers,
		PasswordTemplateEdit,
		ReadActivityLogs,
		Reports,
		Role,
		RootEdit,
		ShowAdvancedReporting,
		Tools,
		User,
		Vault,
		ViewDataSourceLog,
		ViewDeletedItems,
		ViewDeletedSession,
		ViewLogs,
		Web,
	}

	public enum SerializationMode
	{
		None,
		Normal,
	}

	// The roles the inventory found on a server.
	[Flags]
	public enum ServerFeatureRole
	{
		None = 0,
		HyperV = 1,
		VideoServer = 2,
	}

	public enum ServerType
	{
		MySQL,
	}

	public enum ServerUserType
	{
		Builtin,
		Custom,
		Integrated,
		SQLAuthentication,
		SQLAuthenticationTwoFactors,
		SQLUser,
		Unknown,
		Unsupported,
		WindowsAuthentication,
		WindowsIntegrated,
		WindowsUser,
	}

	public enum SessionRecordingDirectoryMode
	{
		CustomDirectory,
		InheritFromRootConnection,
		InheritNCustomOption1,
		InheritNCustomOption2,
	}

	public enum SessionToolConnectionType
	{
		MacroCommand,
		SSHCommandLine,
	}

	public enum SoundHook
	{
		ToLocalComputer,
		ToneFromThePC,
		ToRemoteComputer,
	}

	public enum SqlServerLoginMode
	{
		AzureActiveDirectoryDefault,
		AzureActiveDirectoryPassword,
		Custom,
		Windows,
	}

	public enum TeamViewerConnectionType
	{
		ConnectionForVPN,
		FileTransfer,
		RCRemoteControl,
		RSRemoteSupport,
	}

	// In PuTTY's order, the numbers the terminal reads: none, SOCKS 4, SOCKS 5, HTTP, Telnet.
	public enum TelnetTerminalProxyType
	{
		None,
		SOCKS4,
		SOCKS5,
		HTTP,
		Telnet,
	}

	public enum TerminalColorMode
	{
		CreateCustomPalette,
	}

	public enum TerminalCopyMode
	{
		PlainText,
	}

	public enum TerminalLogMode
	{
		Formattedoutput,
	}

	public enum TerminalLogOverwriteMode
	{
		Default,
		Append,
		Prompt,
	}

	public enum TwoFactorAuthenticationType
	{
		AzureMFA,
		Duo,
		Email,
		GoogleAuthenticator,
		Sms,
		Yubikey,
	}

	public enum UserRoamingSettingType
	{
		ConnectionOverrides,
	}

	public enum VirtualConnectionType
	{
		UNKNOWN,
	}

	public enum VNCApplication
	{
	}

	public enum VNCEmbeddedType
	{
		Automatic,
	}

	public enum VNCType
	{
		None,
	}

	public enum VPNApplication
	{
		ExistingSession,
		NativeConnect,
		OpenVPNConnect,
		PulseSecureConnect,
		WebBrowser,
		WireGuard,
		ProxyTunnel,
		SonicWall,
	}

	public enum VPNCloseMode
	{
		/// <summary>The VPN closes with the session it was opened for.</summary>
		Default,
		/// <summary>The VPN stays open when its session closes.</summary>
		AtClose,
	}

	public enum VPNMode
	{
		Default,
		None,
		Nothing,
		External,
		Inherit,
		Inherited,
		CiscoTCPDetect,
		OpenVPNTCPUserActionStart,
		PingDetectUserActionStart,
		TraceRoute,
	}

	public enum WaykDenSource
	{
		Custom,
		Default,
		Standard,
	}

	public enum WebBrowserSubApplication
	{
		Default,
	}
}
