namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Collections.Generic;

	[Serializable]
	public partial class Connection
	{
		public AddOnConnection AddOn { get; set; } = new AddOnConnection();

		public bool AllowClipboard { get; set; }

		public bool AllowPasswordVariable { get; set; }

		public bool AllowViewPasswordAction { get; set; }

		public bool AlternalteHostVPNBefore { get; set; }

		public string[] AlternateHostList { get; set; }

		public AlternateHostMode AlternateHostMode { get; set; }

		public string AlternateShell { get; set; } = string.Empty;

		public ApplicationIntegrationMode ApplicationIntegrationMode { get; set; }

		public AuthentificationLevel AuthentificationLevel { get; set; }

		public bool AutoReconnection { get; set; }

		public Connection[] Children { get; set; } = new Connection[0];

		public CitrixConnection Citrix { get; set; } = new CitrixConnection();

		public string ClearTextPassword { get; set; } = string.Empty;

		public CmdConnection Cmd { get; set; } = new CmdConnection();

		public string CommandLine { get; set; } = string.Empty;

		public bool CommandLineWaitForApplicationToExit { get; set; }

		public string CommandLineWorkingDirectory { get; set; } = string.Empty;

		public string ConnectionMasterSubType { get; set; } = string.Empty;

		public string ConnectionSubType { get; set; } = string.Empty;

		public ConnectionType ConnectionType { get; set; }

		public bool Console { get; set; }

		public string CreatedBy { get; set; } = string.Empty;

		public DateTime? CreationDateTime { get; set; }

		public string CredentialConnectionGroup { get; set; } = string.Empty;

		public string CredentialConnectionID { get; set; } = string.Empty;

		public string CredentialDynamicDescription { get; set; } = string.Empty;

		public string CredentialDynamicValue { get; set; } = string.Empty;

		public string CredentialPrivateVaultSearchString { get; set; } = string.Empty;

		public CredentialsConnection Credentials { get; set; } = new CredentialsConnection();

		public string Data { get; set; } = string.Empty;

		public DataEntryConnection DataEntry { get; set; } = new DataEntryConnection();

		public Guid DataSourceID { get; set; }

		public DataSourceState DataSourceState { get; set; }

		public string Description { get; set; } = string.Empty;

		public DescriptionMode DescriptionMode { get; set; }

		public string DescriptionRtf { get; set; } = string.Empty;

		public string DescriptionUrl { get; set; } = string.Empty;

		public string DescriptionUrlFormatted { get; set; } = string.Empty;

		public bool DesktopComposition { get; set; }

		public bool DisableBitmapCache { get; set; }

		public bool DisableCursorSetting { get; set; }

		public bool DisableFullWindowDrag { get; set; }

		public bool DisableMenuAnims { get; set; }

		public bool DisableThemes { get; set; }

		public bool DisableWallpaper { get; set; }

		public bool DisplayConnectionBar { get; set; }

		public ConnectionDisplayMode DisplayMode { get; set; }

		public int DisplayMonitor { get; set; }

		public DocumentConnection Document { get; set; } = new DocumentConnection();

		public byte[] EmbeddedData { get; set; }

		public global::RemoteDesktopManager.AddOn.EmbeddedDataInfo EmbeddedDataInfo { get; set; }

		public ConnectionEvents Events { get; set; } = new ConnectionEvents();

		public bool ExludeFromOpenedSession { get; set; }

		public FtpConnection FTP { get; set; } = new FtpConnection();

		public bool FontSmoothing { get; set; }

		public bool GoOfflineOnConnect { get; set; }

		public GoogleDriveConnection GoogleDrive { get; set; } = new GoogleDriveConnection();

		public string Group { get; set; } = string.Empty;

		public GroupDetailsConnection GroupDetails { get; set; } = new GroupDetailsConnection();

		public string GroupMain { get; set; } = string.Empty;

		/// <summary>The folders the entry shows in when it also shows in others (its own first); none otherwise.</summary>
		public string[] Groups
		{
			get { return groups ?? new string[0]; }
			set { groups = value; }
		}

		private string[] groups;

		public string Guid { get; set; } = string.Empty;

		public bool HasImage { get; set; }

		// The host, user name and password set and read under the entry's names are those of its type's settings, which its
		// connector reads (OwnSettings); the entry keeps its own for the other types.
		public string Host
		{
			get { return this.OwnSettings switch { TerminalConnection t => t.Host, VNCConnection v => v.Host, FtpConnection f => f.Host, _ => this.host }; }
			set
			{
				switch (this.OwnSettings)
				{
					case TerminalConnection t: t.Host = value; break;
					case VNCConnection v: v.Host = value; break;
					case FtpConnection f: f.Host = value; break;
					default: this.host = value; break;
				}
			}
		}

		private string host = string.Empty;

		public HostDetailsConnection HostDetails { get; set; } = new HostDetailsConnection();

		public string HostDomain { get; set; } = string.Empty;

		public string HostFull { get; set; } = string.Empty;

		public string HostPassword
		{
			get { return this.OwnSettings switch { TerminalConnection t => t.Password, VNCConnection v => v.Password, FtpConnection f => f.Password, _ => this.hostPassword }; }
			set
			{
				switch (this.OwnSettings)
				{
					case TerminalConnection t: t.Password = value; break;
					case VNCConnection v: v.Password = value; break;
					case FtpConnection f: f.Password = value; break;
					default: this.hostPassword = value; break;
				}
			}
		}

		private string hostPassword = string.Empty;

		public int HostPort { get; set; }

		public string HostUserName
		{
			get { return this.OwnSettings switch { TerminalConnection t => t.Username, FtpConnection f => f.UserName, _ => this.hostUserName }; }
			set
			{
				switch (this.OwnSettings)
				{
					case TerminalConnection t: t.Username = value; break;
					case FtpConnection f: f.UserName = value; break;
					default: this.hostUserName = value; break;
				}
			}
		}

		private string hostUserName = string.Empty;

		public HyperVConnection HyperV { get; set; } = new HyperVConnection();

		public Guid ID { get; set; }

		public IDracConnection IDrac { get; set; } = new IDracConnection();

		public ILOConnection ILO { get; set; } = new ILOConnection();

		public ITermConnection ITerm { get; set; } = new ITermConnection();

		public byte[] Image { get; set; }

		public string ImageMD5 { get; set; } = string.Empty;

		public string ImageName { get; set; } = string.Empty;

		public IntelligentCacheAction IntelligentCacheAction { get; set; }

		public InventoryReportConnection InventoryReport { get; set; } = new InventoryReportConnection();

		public bool IsChild { get; set; }

		public bool IsDynamic { get; set; }

		public bool IsExternalRepository { get; set; }

		// True while the entries of a data source are being loaded.
		public static bool IsLoading { get; set; }

		public bool IsPrivate { get; set; }

		public bool IsQuickConnect { get; set; }

		public bool IsShortcut { get; set; }

		public bool IsShortcutRoot { get; set; }

		public bool IsTemplate { get; set; }

		public JumpConnection Jump { get; set; } = new JumpConnection();

		public JumpCommandConnection JumpCommand { get; set; } = new JumpCommandConnection();

		public JumpDesktopConnection JumpDesktop { get; set; } = new JumpDesktopConnection();

		public KeyboardHook KeyboardHook { get; set; }

		public LogMeInConnection LogMeIn { get; set; } = new LogMeInConnection();

		public bool Merged { get; set; }

		public ConnectionMetaInformation MetaInformation { get; set; } = new ConnectionMetaInformation();

		public string Name { get; set; } = string.Empty;

		/// <summary>The name with its variables replaced, where a caller replaced them; the name otherwise.</summary>
		[System.Xml.Serialization.XmlIgnore]
		public string NameExpanded
		{
			get { return string.IsNullOrEmpty(nameExpanded) ? Name : nameExpanded; }
			set { nameExpanded = value; }
		}

		private string nameExpanded;

		public string NameFormatted { get; set; } = string.Empty;

		public OfflineAction OfflineAction { get; set; }

		public string OldPassword { get; set; } = string.Empty;

		public bool OpenEmbedded { get; set; }

		public string PamCredentialID { get; set; } = string.Empty;

		public string PamCredentialName { get; set; } = string.Empty;

		[System.Xml.Serialization.XmlIgnore]
		public Connection Parent { get; set; }

		public bool PermissionChanged { get; set; }

		public string PersonalConnectionID { get; set; } = string.Empty;

		public DefaultBoolean PinEmbeddedMode { get; set; }

		public PlayListConnection PlayList { get; set; } = new PlayListConnection();

		public PrivateVaultGlobalAvailability PrivateVaultGlobalAvailability { get; set; }

		public bool PromptCredentials { get; set; }

		public ProxyServerConnection ProxyServer { get; set; } = new ProxyServerConnection();

		public ProxyTunnelConnection ProxyTunnel { get; set; } = new ProxyTunnelConnection();

		public PuttyConnection Putty { get; set; } = new PuttyConnection();

		public string QuickConnectValue { get; set; } = string.Empty;

		public RDPConnection RDP { get; set; } = new RDPConnection();

		public string RDPFileName { get; set; } = string.Empty;

		public int RdpScreenHeight { get; set; }

		public int RdpScreenWidth { get; set; }

		public ReconnectMode ReconnectMode { get; set; }

		public RecordingConnection Recording { get; set; } = new RecordingConnection();

		public string RepositoryID { get; set; } = System.Guid.Empty.ToString();

		public RootConnection Root { get; set; } = new RootConnection();

		public S3Connection S3 { get; set; } = new S3Connection();

		public ScreenColor ScreenColor { get; set; }

		public ScreenConnectConnection ScreenConnect { get; set; } = new ScreenConnectConnection();

		public ScreenSize ScreenSize { get; set; }

		public SecurityConnection Security { get; set; } = new SecurityConnection();

		public Guid SecurityGroup { get; set; }

		public bool SecurityGroupInherited { get; set; }

		public string SecurityGroupName { get; set; } = string.Empty;

		public SerializationMode SerializationMode { get; set; }

		public bool Shared { get; set; }

		public bool SharedTemplate { get; set; }

		public string ShellWorkingDirectory { get; set; } = string.Empty;

		public bool ShowInTrayIcon { get; set; }

		public SkyDriveConnection SkyDrive { get; set; } = new SkyDriveConnection();

		public SmartFolderConnection SmartFolder { get; set; } = new SmartFolderConnection();

		public int SortPriority { get; set; }

		public SoundHook SoundHook { get; set; }

		public SpiceworksConnection Spiceworks { get; set; } = new SpiceworksConnection();

		public ConnectionStatus Status { get; set; }

		public int SubMode { get; set; }

		public string SwitchDataSourceID { get; set; } = string.Empty;

		public SyncConnection Sync { get; set; } = new SyncConnection();

		public string TabTitle { get; set; } = string.Empty;

		public TeamViewerConnection TeamViewer { get; set; } = new TeamViewerConnection();

		public Connection[] TemplateGroup { get; set; }

		public string TemplateName { get; set; } = string.Empty;

		public string TemplateSecurityGroup { get; set; } = string.Empty;

		public TerminalConnection Terminal { get; set; } = new TerminalConnection();

		public ToolsConnection Tools { get; set; } = new ToolsConnection();

		public bool Undocked { get; set; }

		public DateTime? UpdateDateTime { get; set; }

		public string UpdatedBy { get; set; } = string.Empty;

		public string Url { get; set; } = string.Empty;

		public ConnectionUserNameFormat UserNameFormat { get; set; }

		public bool UsesClipboard { get; set; }

		public bool UsesDevices { get; set; }

		public bool UsesHardDrives { get; set; }

		public bool UsesPrinters { get; set; }

		public bool UsesSerialPorts { get; set; }

		public bool UsesSmartDevices { get; set; }

		public VMWareConnection VMWare { get; set; } = new VMWareConnection();

		public VNCConnection VNC { get; set; } = new VNCConnection();

		public VPNConnection VPN { get; set; } = new VPNConnection();

		public WaykConnection Wayk { get; set; } = new WaykConnection();

		public WebConnection Web { get; set; } = new WebConnection();

		public WebBrowserApplication WebBrowserApplication { get; set; }

		public string WebBrowserUrl { get; set; } = string.Empty;
	}
}
