namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	[Serializable]
	public partial class AddOnConnection
	{
		public string Properties { get; set; } = string.Empty;

		public string Type { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class CitrixConnection
	{
		public string Url { get; set; } = string.Empty;

		public WebBrowserApplication WebBrowserApplication { get; set; }
	}

	[Serializable]
	public partial class CmdConnection
	{
		public string EmbeddedWaitTime { get; set; } = string.Empty;

		public int Parameter1DataType { get; set; }

		public int Parameter2DataType { get; set; }

		public int Parameter3DataType { get; set; }

		public int Parameter4DataType { get; set; }

		public int Parameter5DataType { get; set; }

		public string ProcessName { get; set; } = string.Empty;

		public bool UseDefaultWorkingDirectory { get; set; }

		public bool UseShellExecute { get; set; }
	}

	[Serializable]
	public partial class ConnectionEvents
	{
		public AfterConnectionMacroMode AfterConnectionMode { get; set; }

		public string AfterConnectionTypingMacro { get; set; } = string.Empty;

		public int AfterConnectionTypingMacroCommandDelayValue { get; set; }

		public int AfterConnectionTypingMacroDelayValue { get; set; }

		public bool AfterConnectionTypingMacroEnabled { get; set; }

		public string AfterConnectionTypingMacroID { get; set; } = string.Empty;

		public int AfterConnectionTypingMacroInitialDelay { get; set; }

		public string AfterConnectionTypingMacroPassword { get; set; } = string.Empty;

		public string BeforeConnectionPassCode { get; set; } = string.Empty;

		public BeforeConnectionPowerOnMode BeforeConnectionPowerOnMode { get; set; }

		public string BeforeConnectionPromptMessage { get; set; } = string.Empty;

		public bool BeforeConnectionPromptMessageLate { get; set; }

		public bool CloseCommentIsRequired { get; set; }

		public string CloseCommentPrompt { get; set; } = string.Empty;

		public bool OpenCommentIsRequired { get; set; }

		public string OpenCommentPrompt { get; set; } = string.Empty;

		public bool WarnIfAlreadyOpened { get; set; }
	}

	[Serializable]
	public partial class ConnectionMetaInformation
	{
		public DefaultBoolean AllowMultipleConnections { get; set; }

		public string Architecture { get; set; } = string.Empty;

		public int CPUCoreCount { get; set; }

		public string Company { get; set; } = string.Empty;

		public string ConnectionSubType { get; set; } = string.Empty;

		public ContactConnectionType ContactType { get; set; }

		public string Cpu { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string Drives { get; set; } = string.Empty;

		public string Email { get; set; } = string.Empty;

		public DateTime? Expiration { get; set; }

		public string FirstName { get; set; } = string.Empty;

		public string IP { get; set; } = string.Empty;

		public bool IsExpired { get; set; }

		public bool IsJumpHost { get; set; }

		public bool IsTerminalServer { get; set; }

		public string Keywords { get; set; } = string.Empty;

		public DateTime LastLoadFromInventoryDate { get; set; }

		public string LastName { get; set; } = string.Empty;

		public int LogicalCPUCount { get; set; }

		public string MAC { get; set; } = string.Empty;

		public string Memory { get; set; } = string.Empty;

		public string OS { get; set; } = string.Empty;

		public PasswordHistory[] PasswordHistory { get; set; } = new PasswordHistory[0];

		public string SerialNumber { get; set; } = string.Empty;

		public string ServerHomePageUrl { get; set; } = string.Empty;

		public string ServerRemoteManagementUrl { get; set; } = string.Empty;

		public string Skype { get; set; } = string.Empty;

		public string Softwares { get; set; } = string.Empty;

		public string Vendor { get; set; } = string.Empty;

		public string Website { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class CredentialsConnection
	{
		public string ConnectionString { get; set; } = string.Empty;

		public string ConnectionSubType { get; set; } = string.Empty;

		public string CredentialManagerEntry { get; set; } = string.Empty;

		public CredentialResolverConnectionType CredentialType { get; set; } = CredentialResolverConnectionType.Default;

		public bool CyberArkAimUseMyAccountSettings { get; set; }

		public CyberArkApiVersion CyberArkApiVersion { get; set; }

		public CyberArkAuthenticationMode CyberArkAuthenticationMode { get; set; }

		public string CyberArkPassword { get; set; } = string.Empty;

		public string CyberArkSafeName { get; set; } = string.Empty;

		public string CyberArkUrl { get; set; } = string.Empty;

		public bool CyberArkUseMyAccountSettings { get; set; }

		public string CyberArkUsername { get; set; } = string.Empty;

		public string CyberArkVirtualDirectoryName { get; set; } = string.Empty;

		public string DashlaneAccountID { get; set; } = string.Empty;

		public string DashlaneAccountName { get; set; } = string.Empty;

		public bool DashlaneAlwaysPromptWithList { get; set; }

		public string DashlanePassword { get; set; } = string.Empty;

		public string DashlaneUKI { get; set; } = string.Empty;

		public string DashlaneUsername { get; set; } = string.Empty;

		public ConnectionStringDataProviderType DataProviderType { get; set; }

		public ConnectionStringDataSourceType DataSourceType { get; set; }

		public string Domain { get; set; } = string.Empty;

		public CredentialHostResolvingSource HostCredentialSource { get; set; }

		public string LastPassName { get; set; } = string.Empty;

		public string OTPCodeSize { get; set; } = string.Empty;

		public string OTPHashAlgorithm { get; set; } = string.Empty;

		public string OTPKey { get; set; } = string.Empty;

		public string OTPTimeStep { get; set; } = string.Empty;

		public string OnePasswordAccountId { get; set; } = string.Empty;

		public string OnePasswordAccountName { get; set; } = string.Empty;

		public bool OnePasswordAlwaysPromptForPassword { get; set; }

		public string OnePasswordDatabase { get; set; } = string.Empty;

		public string OnePasswordDatabasePassword { get; set; } = string.Empty;

		public OnePasswordModeType OnePasswordMode { get; set; }

		public string OnePasswordName { get; set; } = string.Empty;

		public string OnePasswordSecretKey { get; set; } = string.Empty;

		public bool OnePasswordUseMyAccountSettings { get; set; }

		public string OnePasswordUsername { get; set; } = string.Empty;

		public string OnePasswordUuid { get; set; } = string.Empty;

		public string OnePasswordWebEndpoint { get; set; } = string.Empty;

		public OnePasswordWebHostMode OnePasswordWebHostMode { get; set; }

		public string OnePasswordWebUrl { get; set; } = string.Empty;

		public string PMProAccountID { get; set; } = string.Empty;

		public string PMProAccountName { get; set; } = string.Empty;

		public string PMProAuthToken { get; set; } = string.Empty;

		public string PMProPort { get; set; } = string.Empty;

		public string PMProResourceID { get; set; } = string.Empty;

		public string PMProResourceName { get; set; } = string.Empty;

		public string PMProWebUrl { get; set; } = string.Empty;

		public string PrivateKeyData { get; set; } = string.Empty;

		public string PrivateKeyFileName { get; set; } = string.Empty;

		public string PrivateKeyOverridePassword { get; set; } = string.Empty;

		public string PrivateKeyOverrideUsername { get; set; } = string.Empty;

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public bool PrivateKeyPromptForPassPhrase { get; set; }

		public PrivateKeyType PrivateKeyType { get; set; }

		public string PassPortalEndPoint { get; set; } = string.Empty;

		public PassPortalHostMode PassPortalHostMode { get; set; }

		public string PassPortalOrganizationPassphrase { get; set; } = string.Empty;

		public string PassPortalPassword { get; set; } = string.Empty;

		public int PassPortalPasswordClientID { get; set; }

		public string PassPortalPasswordClientName { get; set; } = string.Empty;

		public string PassPortalPasswordCredentialName { get; set; } = string.Empty;

		public string PassPortalPasswordDescription { get; set; } = string.Empty;

		public int PassPortalPasswordID { get; set; }

		public string PassPortalPasswordUserName { get; set; } = string.Empty;

		public bool PassPortalPromptForOrganizationPassphrase { get; set; }

		public bool PassPortalPromptWithPasswordList { get; set; }

		public string PassPortalUrl { get; set; } = string.Empty;

		public string PassPortalUsername { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public PasswordListItem[] PasswordList { get; set; }

		public PasswordListSortPriority PasswordListSortPriority { get; set; }

		public string PasswordSafeDatabase { get; set; } = string.Empty;

		public string PasswordVaultManagerName { get; set; } = string.Empty;

		public string PasswordVaultManagerUuid { get; set; } = string.Empty;

		public string PleasantPasswordServerCredentialID { get; set; } = string.Empty;

		public string PleasantPasswordServerCredentialName { get; set; } = string.Empty;

		public string PleasantPasswordServerPassword { get; set; } = string.Empty;

		public int PleasantPasswordServerPort { get; set; }

		public string PleasantPasswordServerUserName { get; set; } = string.Empty;

		public string PleasantPasswordServerWebUrl { get; set; } = string.Empty;

		public bool PromptForCredential { get; set; }

		public string SecurityErrorString { get; set; } = string.Empty;

		public string TrueKeyEmail { get; set; } = string.Empty;

		public string TrueKeyPassword { get; set; } = string.Empty;

		public bool UseMyAccountSettings { get; set; }

		public bool UseMyAccountSettingsForHost { get; set; }

		public string UserName { get; set; } = string.Empty;

		public WebBrowserApplication WebBrowserApplication { get; set; }

		public int WebFillerPort { get; set; }
	}

	[Serializable]
	public partial class DataEntryConnection
	{
		public string BankAccountAddress { get; set; } = string.Empty;

		public string BankAccountOwner { get; set; } = string.Empty;

		public string BankAccountType { get; set; } = string.Empty;

		public string BankBranch { get; set; } = string.Empty;

		public string BankContact { get; set; } = string.Empty;

		public string BankName { get; set; } = string.Empty;

		public string BankPhone { get; set; } = string.Empty;

		public string BankPin { get; set; } = string.Empty;

		public string BankRoutingNumber { get; set; } = string.Empty;

		public string BankSWIFT { get; set; } = string.Empty;

		public WebBrowserApplication BrowserApplication { get; set; }

		public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareTypeWeb { get; set; }

		public WebBrowserSubApplication BrowserSubApplication { get; set; }

		// The types of the data entry, stored as an array; ConnectionTypes is the same list to edit in place.
		public DataEntryConnectionTypeInfo[] ConnectionTypeInfos
		{
			get { return this.connectionTypes.ToArray(); }
			set { this.connectionTypes = new List<DataEntryConnectionTypeInfo>(value ?? new DataEntryConnectionTypeInfo[0]); }
		}

		[XmlIgnore]
		public List<DataEntryConnectionTypeInfo> ConnectionTypes
		{
			get { return this.connectionTypes; }
			set { this.connectionTypes = value ?? new List<DataEntryConnectionTypeInfo>(); }
		}

		public string CredentialConnectionGroup { get; set; } = string.Empty;

		public string CredentialConnectionID { get; set; } = string.Empty;

		public string CredentialDynamicDescription { get; set; } = string.Empty;

		public string CredentialDynamicValue { get; set; } = string.Empty;

		public string CreditCardCustomerServicePhone { get; set; } = string.Empty;

		public DateTime? CreditCardExpirationDate { get; set; }

		public string CreditCardExpirationMonth { get; set; } = string.Empty;

		public string CreditCardExpirationYear { get; set; } = string.Empty;

		public bool CreditCardHideSensitive { get; set; }

		public string CreditCardInternationalServicePhone { get; set; } = string.Empty;

		public string CreditCardIssuingBank { get; set; } = string.Empty;

		public string CreditCardNumber { get; set; } = string.Empty;

		public string CreditCardOwner { get; set; } = string.Empty;

		public string CreditCardPassword { get; set; } = string.Empty;

		public string CreditCardPin { get; set; } = string.Empty;

		public string CreditCardSecureCode { get; set; } = string.Empty;

		public string CreditCardSecurity { get; set; } = string.Empty;

		public string CreditCardType { get; set; } = string.Empty;

		public DateTime? CreditCardValidFromDate { get; set; }

		public string CreditCardVerifiedBy { get; set; } = string.Empty;

		public WebCustomAutoFillHtmlItem[] CustomAutoFillHtmlItems { get; set; }

		public string Domain { get; set; } = string.Empty;

		public string DomainHtmlElementName { get; set; } = string.Empty;

		public string DownloadUrl { get; set; } = string.Empty;

		public string Email { get; set; } = string.Empty;

		public int EmailIMAPAuthentication { get; set; }

		public string EmailIMAPHostName { get; set; } = string.Empty;

		public string EmailIMAPPassword { get; set; } = string.Empty;

		public string EmailIMAPPort { get; set; } = string.Empty;

		public string EmailIMAPSSL { get; set; } = string.Empty;

		public string EmailIMAPUserName { get; set; } = string.Empty;

		public int EmailPOP3Authentication { get; set; }

		public string EmailPOP3HostName { get; set; } = string.Empty;

		public string EmailPOP3Password { get; set; } = string.Empty;

		public string EmailPOP3Port { get; set; } = string.Empty;

		public string EmailPOP3SSL { get; set; } = string.Empty;

		public string EmailPOP3UserName { get; set; } = string.Empty;

		public string EmailSMIME { get; set; } = string.Empty;

		public int EmailSMTPAuthentication { get; set; }

		public string EmailSMTPHostName { get; set; } = string.Empty;

		public string EmailSMTPPassword { get; set; } = string.Empty;

		public string EmailSMTPPort { get; set; } = string.Empty;

		public string EmailSMTPRequiresAuthentication { get; set; } = string.Empty;

		public string EmailSMTPSSL { get; set; } = string.Empty;

		public string EmailSMTPUseSamesAsIncoming { get; set; } = string.Empty;

		public string EmailSMTPUserName { get; set; } = string.Empty;

		public string EmailYourName { get; set; } = string.Empty;

		public string Employee { get; set; } = string.Empty;

		public bool EnableWebBrowserExtension { get; set; }

		public string Host { get; set; } = string.Empty;

		public string PassportCountryCode { get; set; } = string.Empty;

		public string PassportExpiration { get; set; } = string.Empty;

		public string PassportFirstName { get; set; } = string.Empty;

		public int PassportGender { get; set; }

		public string PassportLastName { get; set; } = string.Empty;

		public string PassportMiddleName { get; set; } = string.Empty;

		public string PassportNumber { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public bool PasswordForAdministrator { get; set; }

		public string PasswordHtmlElementName { get; set; } = string.Empty;

		public string PersonalConnectionID { get; set; } = string.Empty;

		public string PrivateVaultSearchString { get; set; } = string.Empty;

		public string SafeDepositAddress { get; set; } = string.Empty;

		public string SafeDepositBoxNumber { get; set; } = string.Empty;

		public string SafeDepositCustomerServiceNumber { get; set; } = string.Empty;

		public string SafeDepositInstitution { get; set; } = string.Empty;

		public string SafeDepositPasscode { get; set; } = string.Empty;

		public bool SecureNoteIsProtected { get; set; }

		public string SecureNoteRtf { get; set; } = string.Empty;

		public SecureNoteType SecureNoteType { get; set; }

		public string SendKeyCredentialConnectionID { get; set; } = string.Empty;

		public string Software { get; set; } = string.Empty;

		public string SoftwareBuild { get; set; } = string.Empty;

		public string SoftwareEmail { get; set; } = string.Empty;

		public DateTime? SoftwareExpiration { get; set; }

		public string SoftwareIsAutomaticRenewal { get; set; } = string.Empty;

		public string SoftwareIsSubscription { get; set; } = string.Empty;

		public string SoftwareLanguage { get; set; } = string.Empty;

		public string SoftwareLicenseCount { get; set; } = string.Empty;

		public string SoftwareManufacturer { get; set; } = string.Empty;

		public DateTime? SoftwarePurchase { get; set; }

		public string SoftwareSerial { get; set; } = string.Empty;

		public string SoftwareSerials { get; set; } = string.Empty;

		public string SoftwareSupplier { get; set; } = string.Empty;

		public string SoftwareUserName { get; set; } = string.Empty;

		public string SoftwareVersion { get; set; } = string.Empty;

		public string SubmitHtmlElementName { get; set; } = string.Empty;

		public string Url { get; set; } = string.Empty;

		public string UrlMain { get; set; } = string.Empty;

		public string Urls { get; set; } = string.Empty;

		public bool UseCredentialRepository { get; set; }

		public string UserName { get; set; } = string.Empty;

		public string UsernameHtmlElementName { get; set; } = string.Empty;

		public string WalletDriverLicense { get; set; } = string.Empty;

		public string WalletMembership { get; set; } = string.Empty;

		public string WalletSocialSecurityNumber { get; set; } = string.Empty;

		public DataEntryWalletType WalletType { get; set; }

		public WebBrowserApplication WebBrowserApplication { get; set; }

		public WebBrowserSubApplication WebBrowserSubApplication { get; set; }

		public string WebDomain { get; set; } = string.Empty;

		public string WebDomainHtmlElementName { get; set; } = string.Empty;

		public bool WebEnableWebBrowserExtension { get; set; }

		public string WebFormIdHtmlElementName { get; set; } = string.Empty;

		public string WebOTPCodeSize { get; set; } = string.Empty;

		public string WebOTPHashAlgorithm { get; set; } = string.Empty;

		public string WebOTPHtmlElementName { get; set; } = string.Empty;

		public string WebOTPKey { get; set; } = string.Empty;

		public string WebOTPTimeStep { get; set; } = string.Empty;

		public string WebPassword { get; set; } = string.Empty;

		public bool WebPasswordForAdministrator { get; set; }

		public string WebPasswordHtmlElementName { get; set; } = string.Empty;

		public string WebSubmitHtmlElementName { get; set; } = string.Empty;

		public string WebUrlUseRegularExpression { get; set; } = string.Empty;

		public string WebUserName { get; set; } = string.Empty;

		public string WebUsernameHtmlElementName { get; set; } = string.Empty;

		public string WifiAirPortId { get; set; } = string.Empty;

		public string WifiAttachedStoragePassword { get; set; } = string.Empty;

		public string WifiBaseStationName { get; set; } = string.Empty;

		public string WifiBaseStationPassword { get; set; } = string.Empty;

		public string WifiNetworkName { get; set; } = string.Empty;

		public string WifiServerIpAddress { get; set; } = string.Empty;

		public string WifiSupportPhoneNumber { get; set; } = string.Empty;

		public string WifiWirelessNetworkPassword { get; set; } = string.Empty;

		public int WifiWirelessSecurity { get; set; }
	}

	[Serializable]
	public partial class DocumentConnection
	{
		public string ConnectionSubType { get; set; } = string.Empty;

		public byte[] Data { get; set; }

		public DocumentDataMode DocumentDataMode { get; set; }

		public DocumentConnectionType DocumentType { get; set; }

		public string EmbeddedDataID { get; set; } = string.Empty;

		public string Filename { get; set; } = string.Empty;

		public string Program { get; set; } = string.Empty;

		public bool RunAsAdministrator { get; set; }

		public long Size { get; set; }

		public bool UseDefaultWorkingDirectory { get; set; }

		public bool UseShellExecute { get; set; }

		public string WorkingDirectory { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class FtpConnection
	{
		public bool Anonymous { get; set; }

		public FtpApplication Application { get; set; }

		public string Directory { get; set; } = string.Empty;

		public string Host { get; set; } = string.Empty;

		public string OtherParams { get; set; } = string.Empty;

		public bool PassiveMode { get; set; }

		public string Password { get; set; } = string.Empty;

		public FtpProtocol Protocol { get; set; }

		public DateTime? SelectedApplication { get; set; }

		public string SessionName { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class GoogleDriveConnection
	{
		public string LocalPath { get; set; } = string.Empty;

		public string LogPath { get; set; } = string.Empty;

		public bool LogToFile { get; set; }

		public string Password { get; set; } = string.Empty;

		public string ProxyHost { get; set; } = string.Empty;

		public string ProxyPassword { get; set; } = string.Empty;

		public int ProxyPort { get; set; }

		public FtpProxyType ProxyType { get; set; }

		public string ProxyUserName { get; set; } = string.Empty;

		public string RefreshToken { get; set; } = string.Empty;

		public bool UseProxy { get; set; }

		public string UserName { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class GroupDetailsConnection
	{
		public string ConnectionSubType { get; set; } = string.Empty;

		public GroupConnectionType GroupType { get; set; }

		public bool IsCredendialOnly { get; set; }

		public bool IsSessionToolOnly { get; set; }

		public bool IsVirtual { get; set; }
	}

	[Serializable]
	public partial class HostDetailsConnection
	{
		public DoubleClickActions DoubleClickAction { get; set; }

		public string TemplateIDList { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class HyperVConnection
	{
		public string Host { get; set; } = string.Empty;

		public string MachineID { get; set; } = string.Empty;

		public string MachineName { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class IDracConnection
	{
		public int AutoFillTimer { get; set; }

		public string Url { get; set; } = string.Empty;

		public WebBrowserApplication WebBrowserApplication { get; set; }
	}

	[Serializable]
	public partial class ILOConnection
	{
		public string Url { get; set; } = string.Empty;

		public WebBrowserApplication WebBrowserApplication { get; set; }
	}

	[Serializable]
	public partial class ITermConnection
	{
		public bool AutoSetLocaleVariables { get; set; }

		public string BaudRate { get; set; } = string.Empty;

		public bool BlinkCursor { get; set; }

		public bool CloseWindowOnDisconnect { get; set; }

		public int CursorType { get; set; }

		public string CustomColorBackground { get; set; } = string.Empty;

		public string CustomColorBold { get; set; } = string.Empty;

		public string CustomColorBrightBlack { get; set; } = string.Empty;

		public string CustomColorBrightBlue { get; set; } = string.Empty;

		public string CustomColorBrightCyan { get; set; } = string.Empty;

		public string CustomColorBrightGreen { get; set; } = string.Empty;

		public string CustomColorBrightMagenta { get; set; } = string.Empty;

		public string CustomColorBrightRed { get; set; } = string.Empty;

		public string CustomColorBrightWhite { get; set; } = string.Empty;

		public string CustomColorBrightYellow { get; set; } = string.Empty;

		public string CustomColorCursor { get; set; } = string.Empty;

		public string CustomColorCursorText { get; set; } = string.Empty;

		public string CustomColorForeground { get; set; } = string.Empty;

		public string CustomColorNormalBlack { get; set; } = string.Empty;

		public string CustomColorNormalBlue { get; set; } = string.Empty;

		public string CustomColorNormalCyan { get; set; } = string.Empty;

		public string CustomColorNormalGreen { get; set; } = string.Empty;

		public string CustomColorNormalMagenta { get; set; } = string.Empty;

		public string CustomColorNormalRed { get; set; } = string.Empty;

		public string CustomColorNormalWhite { get; set; } = string.Empty;

		public string CustomColorNormalYellow { get; set; } = string.Empty;

		public string CustomColorSelectedText { get; set; } = string.Empty;

		public string CustomColorSelection { get; set; } = string.Empty;

		public string CustomCommand { get; set; } = string.Empty;

		public string DataBits { get; set; } = string.Empty;

		public bool EnableXTermMouseReporting { get; set; }

		public uint Encoding { get; set; } = 4;

		public bool FontAntiAliased { get; set; }

		public string FontName { get; set; } = string.Empty;

		public string FontSize { get; set; } = string.Empty;

		public int IdleCode { get; set; }

		public string LogDirectory { get; set; } = string.Empty;

		public bool LogSessions { get; set; }

		public bool NonAsciiFontAntiAliased { get; set; }

		public int OptionLeft { get; set; }

		public int OptionRight { get; set; }

		public string Password { get; set; } = string.Empty;

		public string[] PortForwardings { get; set; }

		public string PortName { get; set; } = string.Empty;

		public string PrivateKeyFileName { get; set; } = string.Empty;

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public PrivateKeyType PrivateKeyType { get; set; }

		public ITermProtocolType ProtocolType { get; set; }

		public int ScrollbackLines { get; set; } = 1000;

		public bool SendIdleCode { get; set; }

		public bool SetBaudRate { get; set; }

		public bool SetDataBits { get; set; }

		public bool SilenceBell { get; set; }

		public bool SmartCursorColor { get; set; }

		public bool SshAgentForwarding { get; set; }

		public bool SshX11Forwarding { get; set; }

		public string TerminalName { get; set; } = string.Empty;

		public bool UnlimitedScrollback { get; set; }

		public string UserName { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class InventoryReportConnection
	{
		public string Host { get; set; } = string.Empty;

		public string ParentConnectionID { get; set; } = string.Empty;

		public bool ShowLocalAccounts { get; set; }

		public bool ShowLogicalDrives { get; set; }

		public bool ShowNetworkAdapters { get; set; }

		public bool ShowProducts { get; set; }

		public bool ShowSystemInformations { get; set; }

		public bool ShowWindowsHotFixs { get; set; }
	}

	[Serializable]
	public partial class JumpCommandConnection
	{
		public bool IsJump { get; set; }
	}

	[Serializable]
	public partial class JumpConnection
	{
		public Guid? ConnectionID { get; set; }

		public JumpType JumpType { get; set; }
	}

	[Serializable]
	public partial class JumpDesktopConnection
	{
		public bool Console { get; set; }

		public int Depth { get; set; }

		public string Domain { get; set; } = string.Empty;

		public string Height { get; set; } = string.Empty;

		public string Host { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public int Port { get; set; }

		public JumpDesktopProtocol Protocol { get; set; }

		public string Username { get; set; } = string.Empty;

		public string Width { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class LogMeInConnection
	{
		public string Url { get; set; } = string.Empty;

		public WebBrowserApplication WebBrowserApplication { get; set; }
	}

	[Serializable]
	public partial class PlayListConnection
	{
		public ConnectionPlayList ConnectionPlayList { get; set; } = new ConnectionPlayList();
	}

	[Serializable]
	public partial class ProxyServerConnection
	{
		public string Host { get; set; } = string.Empty;

		public int Port { get; set; }
	}

	[Serializable]
	public partial class ProxyTunnelConnection
	{
		public string Host { get; set; } = string.Empty;

		public string LocalHost { get; set; } = string.Empty;

		public int LocalPort { get; set; }

		public string Password { get; set; } = string.Empty;

		public int Port { get; set; }

		public string ProxyHost { get; set; } = string.Empty;

		public int ProxyPort { get; set; }

		public ProxyTunnelType ProxyType { get; set; }

		public string Username { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class PuttyConnection
	{
		public bool AlwaysAskForPassword { get; set; }

		public string Host { get; set; } = string.Empty;

		public string LoginIdString { get; set; } = string.Empty;

		public string LoginName { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string PasswordIdString { get; set; } = string.Empty;

		public int Port { get; set; }

		public string PrivateKeyData { get; set; } = string.Empty;

		public string PrivateKeyFileName { get; set; } = string.Empty;

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public PrivateKeyType PrivateKeyType { get; set; }

		public string ProxyCredentialConnectionID { get; set; } = string.Empty;

		public bool SshAgentForwardingMac { get; set; }

		public string SshArgumentsMac { get; set; } = string.Empty;

		public string SshLocalIp { get; set; } = string.Empty;

		public string SshLocalPort { get; set; } = string.Empty;

		public string SshRemotePort { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class RDPConnection
	{
		public bool AccomodateWindowChromeMac { get; set; }

		public double AfterLoginDelay { get; set; }

		public string AfterLoginProgram { get; set; } = string.Empty;

		public bool AllowBackgroundInput { get; set; }

		public RDPKeyMask AlternateKeyMask { get; set; }

		public bool AudioCaptureRedirectionMode { get; set; }

		public int AudioQualityMode { get; set; }

		public string AzureInstanceID { get; set; } = string.Empty;

		public string AzureRoleName { get; set; } = string.Empty;

		public bool BandWidthAutoDetect { get; set; }

		public bool BarPinned { get; set; }

		public RDPClientSpec ClientSpec { get; set; }

		public RDPKeyMask CommandKeyMask { get; set; }

		public bool Compression { get; set; }

		public int CompressionLevel { get; set; }

		public RDPNetworkConnectionType ConnectionType { get; set; }

		public RDPKeyMask ControlKeyMask { get; set; }

		public int CustomHeight { get; set; }

		public int CustomWidth { get; set; }

		public uint DesktopScalingLevel { get; set; }

		public uint DeviceScalingLevel { get; set; }

		public string Domain { get; set; } = string.Empty;

		public RDPEngineMac EngineMac { get; set; }

		public FreeRDPCodecLevel FreeRDPCodecLevel { get; set; }

		public FreeRDPGatewayTransport FreeRDPGatewayTransport { get; set; }

		public string GatewayCredentialConnectionID { get; set; } = string.Empty;

		public RDPGatewayCredentialsSource GatewayCredentialsSource { get; set; }

		public string GatewayDomain { get; set; } = string.Empty;

		public string GatewayHostname { get; set; } = string.Empty;

		public string GatewayPassword { get; set; } = string.Empty;

		public string GatewayPersonalConnectionID { get; set; } = string.Empty;

		public string GatewayPrivateVaultSearchString { get; set; } = string.Empty;

		public RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }

		public RDPGatewayUsageMethod GatewayUsageMethod { get; set; }

		public string GatewayUserName { get; set; } = string.Empty;

		public string HyperVInstanceID { get; set; } = string.Empty;

		public bool InvertHungarianCharactersMac { get; set; }

		public int KeepAliveInterval { get; set; }

		public string KeyboardLayoutStr { get; set; } = string.Empty;

		public DefaultBoolean LoadAddOnsMode { get; set; }

		public string LoadBalanceInfo { get; set; } = string.Empty;

		public int MinInputSendInterval { get; set; }

		public int MinutesToIdleTimeout { get; set; }

		public bool MultiMonitors { get; set; }

		public bool NetworkLevelAuthentication { get; set; }

		public string Password { get; set; } = string.Empty;

		public string PingForGateway { get; set; } = string.Empty;

		public DefaultBoolean PreResolveHostname { get; set; }

		public bool PromptCredentialOnce { get; set; }

		public RDPType RDPType { get; set; }

		public bool RedirectDirectX { get; set; }

		public bool RedirectDrivesMac { get; set; }

		public bool RedirectHomeMac { get; set; }

		public bool RedirectRootMac { get; set; }

		public string[] RedirectedDrives { get; set; }

		public string[] RedirectedDrivesMac { get; set; }

		public RenderingEngine RenderingEngineMac { get; set; }

		public bool RestrictedAdminMode { get; set; }

		public RDPScreenSizingMode ScreenSizingMode { get; set; }

		public DefaultBoolean SendInputAsUnicode { get; set; }

		public bool SendNumLockAfterConnect { get; set; }

		public RDPKeyMask ShiftKeyMask { get; set; }

		public bool TlsSecurity { get; set; }

		public bool UseEnhancedSessionMode { get; set; }

		public bool UseRedirectionServerName { get; set; }

		public string UserName { get; set; } = string.Empty;

		public RDPVideoPlaybackMode VideoPlaybackMode { get; set; }

		public bool WindowsKeyCutPasteMac { get; set; }

		public bool WindowsKeyPassthroughMac { get; set; }

		public string Winposstr { get; set; } = string.Empty;

		public string WorkspaceId { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class RecordingConnection
	{
		public string Destination { get; set; } = string.Empty;

		public SessionRecordingDirectoryMode DirectoryMode { get; set; }
	}

	[Serializable]
	public partial class RootConnection
	{
		public string Domain { get; set; } = string.Empty;

		public string HandbookDefaultCustomTemplateID { get; set; } = string.Empty;

		public HandbookStyleSheet[] HandbookStyleSheets { get; set; }

		public HandbookTemplate[] HandbookTemplates { get; set; }

		public HandbookTemplateType HandbookTemplateType { get; set; }

		public string Password { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class S3Connection
	{
		public string AccessKeyId { get; set; } = string.Empty;

		public S3ProviderType S3Provider { get; set; }

		public string SecretAccessKeyID { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class ScreenConnectConnection
	{
		public bool AlwaysAskForPassword { get; set; }

		public bool AlwaysAskForSession { get; set; }

		public bool AutoCreateSession { get; set; }

		public ScreenConnectConnectionType ConnectionType { get; set; }

		public string GroupFilter { get; set; } = string.Empty;

		public string Host { get; set; } = string.Empty;

		public string InvitationEmail { get; set; } = string.Empty;

		public string InvitationEmailFormatted { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string SecureCode { get; set; } = string.Empty;

		public string SessionMachineName { get; set; } = string.Empty;

		public bool SessionNameAsFilter { get; set; }

		public SessionType SessionType { get; set; }

		public string UseOneTimePassword { get; set; } = string.Empty;

		public string UserDisplayName { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string Version { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class SecurityConnection
	{
		public AllowOffline AllowOffline { get; set; }

		public CheckOutCommentMode CheckOutCommentMode { get; set; }

		public CheckOutMode CheckOutMode { get; set; }

		public int PasswordComplexityCustomMinimumLength { get; set; }

		public int PasswordComplexityCustomMinimumLowerCase { get; set; }

		public int PasswordComplexityCustomMinimumNumeric { get; set; }

		public int PasswordComplexityCustomMinimumSymbol { get; set; }

		public int PasswordComplexityCustomMinimumUpperCase { get; set; }

		public string PasswordComplexityId { get; set; } = string.Empty;

		public PasswordComplexityUsage PasswordComplexityUsageOverride { get; set; }
	}

	[Serializable]
	public partial class SkyDriveConnection
	{
		public string AlwaysAskForPassword { get; set; } = string.Empty;

		public string AutoAcceptAPIPermissions { get; set; } = string.Empty;

		public string ForBusinessClientID { get; set; } = string.Empty;

		public string ForBusinessSecretID { get; set; } = string.Empty;

		public string LiveID { get; set; } = string.Empty;

		public string LocalPath { get; set; } = string.Empty;

		// milliseconds; the editor accepts 2000 to 999999
		public string MacroDelay { get; set; } = "2000";

		public OneDriveType OneDriveType { get; set; }

		public string Password { get; set; } = string.Empty;

		public string RefreshToken { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class SmartFolderConnection
	{
		public string NameToSearch { get; set; } = string.Empty;

		public bool ShowSubConnections { get; set; }

		public SmartFolderSearchMode SmartFolderSearchMode { get; set; }

		public string TagsToSearch { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class SpiceworksConnection
	{
	}

	[Serializable]
	public partial class SyncConnection
	{
		public bool AutomaticSync { get; set; }

		public string ConnectionSubType { get; set; } = string.Empty;

		public bool IsSilent { get; set; }

		public SyncConnectionType SyncType { get; set; }
	}

	[Serializable]
	public partial class TeamViewerConnection
	{
		public TeamViewerConnectionType ConnectionType { get; set; }

		public string ID { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public int WaitTime { get; set; }
	}

	[Serializable]
	public partial class TerminalConnection
	{
		public bool AllowAgentForwarding { get; set; }

		public bool AlwaysAcceptFingerprint { get; set; }

		public bool AlwaysAskForPassword { get; set; }

		public TerminalColorMode ColorMode { get; set; }

		public bool EnableLogging { get; set; }

		public bool EnableTCPKeepalives { get; set; }

		public string ExpectedPasswordPrompt { get; set; } = string.Empty;

		public string ExpectedUserPrompt { get; set; } = string.Empty;

		public string FontMac { get; set; } = string.Empty;

		public float FontSizeMac { get; set; }

		public string Host { get; set; } = string.Empty;

		public int HostPort { get; set; }

		public DefaultBoolean InteractiveAuthOnTerminal { get; set; }

		public InternetProtocol InternetProtocol { get; set; }

		public Guid? LinkedProxyID { get; set; }

		public bool LocallyManagedTCPKeepalive { get; set; }

		public TerminalLogMode LogMode { get; set; }

		public TerminalLogOverwriteMode LogOverwriteMode { get; set; }

		public string LogPath { get; set; } = string.Empty;

		public int MaxScrollbackLines { get; set; }

		public string Password { get; set; } = string.Empty;

		public string Port { get; set; } = string.Empty;

		public PortForward[] PortForwards { get; set; } = new PortForward[0];

		public string PrivateKeyConnectionID { get; set; } = string.Empty;

		public string PrivateKeyData { get; set; } = string.Empty;

		public string PrivateKeyFileName { get; set; } = string.Empty;

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public bool PrivateKeyPromptForPassPhrase { get; set; }

		public bool PromptForCommandLine { get; set; }

		public string ProxyCredentialConnectionID { get; set; } = string.Empty;

		public TelnetTerminalDnsLookupType ProxyDnsLookupType { get; set; }

		public string ProxyExcludedHosts { get; set; } = string.Empty;

		public string ProxyHost { get; set; } = string.Empty;

		public int ProxyHostPort { get; set; }

		public bool ProxyLocalHostConnections { get; set; }

		public ProxyMode ProxyMode { get; set; }

		public string ProxyPassword { get; set; } = string.Empty;

		public string ProxyPort { get; set; } = string.Empty;

		public string ProxyTelnetCommand { get; set; } = string.Empty;

		public TelnetTerminalProxyType ProxyType { get; set; }

		public string ProxyUsername { get; set; } = string.Empty;

		public string SSHGatewayHost { get; set; } = string.Empty;

		public int SSHGatewayPort { get; set; }

		public string SSHGatewayPrivateKeyConnectionID { get; set; } = string.Empty;

		public string SSHGatewayPrivateKeyData { get; set; } = string.Empty;

		public string SSHGatewayPrivateKeyFileName { get; set; } = string.Empty;

		public string SSHGatewayPrivateKeyPassPhrase { get; set; } = string.Empty;

		public bool SSHGatewayPrivateKeyPromptForPassPhrase { get; set; }

		public PrivateKeyType SSHGatewayPrivateKeyType { get; set; }

		public bool ShowLogs { get; set; }

		public int TCPKeepaliveInterval { get; set; }

		public bool TryAgent { get; set; }

		public bool UseSSHGateway { get; set; }

		public bool UseSharedPassword { get; set; }

		public bool UseX11Forwarding { get; set; }

		public string Username { get; set; } = string.Empty;

		public bool Verbose { get; set; }

		public int VerbosityLevelMac { get; set; }

		public string X11AuthorityFilePath { get; set; } = string.Empty;

		public string X11DisplayLocation { get; set; } = string.Empty;

		public X11AuthenticationProtocol X11Protocol { get; set; }
	}

	[Serializable]
	public partial class ToolsConnection
	{
		public bool AlwaysRequireHost { get; set; }

		public ApplicationToolConnectionType ApplicationToolConnectionType { get; set; }

		public bool AutomaticallyOpenTargetConnection { get; set; }

		public bool CloseTargetConnectionAfterExecution { get; set; }

		public string ConnectionSubType { get; set; } = string.Empty;

		public SessionToolConnectionType ConnectionType { get; set; }

		public bool IntelAMTIsSupported { get; set; }

		public string PreparedDomain { get; set; } = string.Empty;

		public string PreparedPassword { get; set; } = string.Empty;

		public string PreparedUserName { get; set; } = string.Empty;

		public bool PromptForConfirmation { get; set; }

		public bool PromptForHost { get; set; }
	}

	[Serializable]
	public partial class VMWareConnection
	{
		public string Password { get; set; } = string.Empty;

		public string Server { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class VNCConnection
	{
		public string ARDAltKeySymbol { get; set; } = string.Empty;

		public ARDSessionSelectRequestType ARDSessionSelectRequestType { get; set; }

		public VNCAuthentificationType AuthentificationType { get; set; }

		public string CommandKeySymbol { get; set; } = string.Empty;

		public string ConfigFileName { get; set; } = string.Empty;

		public string CtrlKeySymbol { get; set; } = string.Empty;

		public int CustomCompressionLevel { get; set; }

		public bool DisableClipboard { get; set; }

		public string EmulateThreeButton { get; set; } = string.Empty;

		public string FullScreen { get; set; } = string.Empty;

		public string Host { get; set; } = string.Empty;

		public int JPEGCompressionLevel { get; set; }

		public string MouseCursorMode { get; set; } = string.Empty;

		public string MsPassword { get; set; } = string.Empty;

		public string MsUser { get; set; } = string.Empty;

		public string Options { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public int Port { get; set; }

		public PreferredEncodingEnum PreferredEncoding { get; set; }

		public string RenderingEngineMac { get; set; } = string.Empty;

		public string RequestSharedSession { get; set; } = string.Empty;

		public string Scaled { get; set; } = string.Empty;

		public int SelectDisplayIndex { get; set; }

		public string SelectDisplayMode { get; set; } = string.Empty;

		public string ShiftKeySymbol { get; set; } = string.Empty;

		public string SwapMouseButtons { get; set; } = string.Empty;

		public VNCEmbeddedType VNCEmbeddedType { get; set; }

		public VNCType VNCType { get; set; }

		public string ViewOnly { get; set; } = string.Empty;

		public string WindowskeySymbol { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class VPNConnection
	{
		/// <summary>The settings of the VPN add-on the entry names (ApplicationSubType), as the add-on writes them.</summary>
		public string AddOnProperties { get; set; } = string.Empty;

		public VPNApplication Application { get; set; }

		public string ApplicationSubType { get; set; } = string.Empty;

		public VPNCloseMode CloseMode { get; set; }

		public CredentialSourceMode CredentialSourceMode { get; set; }

		public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }

		public string DetectNetworkAdapterName { get; set; } = string.Empty;

		public bool Enabled { get; set; }

		public Guid? ExistingSessionID { get; set; }

		public VPNMode Mode { get; set; }

		public string PrivateVaultSearchString { get; set; } = string.Empty;

		public string SonicDomain { get; set; } = string.Empty;

		public string SonicPassword { get; set; } = string.Empty;

		public string SonicProfile { get; set; } = string.Empty;

		public string SonicRealm { get; set; } = string.Empty;

		public string SonicServer { get; set; } = string.Empty;

		public string SonicUserName { get; set; } = string.Empty;

		public bool UseDynamicPort { get; set; }

		public bool UseUnifiedVPN { get; set; }

		public string VPNCredentialConnectionID { get; set; } = string.Empty;
	}

	[Serializable]
	public partial class WaykConnection
	{
		public string DenAddress { get; set; } = string.Empty;

		public string FriendlyName { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public int Port { get; set; }

		public int PreferredAuthType { get; set; }

		public bool UseWaykDen { get; set; }

		public string Username { get; set; } = string.Empty;

		public WaykDenSource WaykDenSource { get; set; }
	}

	[Serializable]
	public partial class WebConnection
	{
		public double AutoFillDelay { get; set; } = 1000;

		public bool AutoFillLogin { get; set; }

		public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareType { get; set; }

		public WebCustomAutoFillHtmlItem[] CustomAutoFillHtmlItems { get; set; }

		public string Domain { get; set; } = string.Empty;

		public string DomainControlId { get; set; } = string.Empty;

		public bool EnableAutoFillDelay { get; set; }

		public bool EnableWebBrowserExtension { get; set; }

		public string FormId { get; set; } = string.Empty;

		public string OTPCodeSize { get; set; } = string.Empty;

		public string OTPControlId { get; set; } = string.Empty;

		public string OTPHashAlgorithm { get; set; } = string.Empty;

		public string OTPKey { get; set; } = string.Empty;

		public string OTPTimeStep { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string PasswordControlId { get; set; } = string.Empty;

		public bool PrivateSession { get; set; }

		public int ResubmitTimeout { get; set; }

		public string SubmitControlId { get; set; } = string.Empty;

		public string UseRegularExpression { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string UserNameControlId { get; set; } = string.Empty;

		public WebBrowserSubApplication WebBrowserSubApplication { get; set; }
	}
}
