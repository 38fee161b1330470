namespace Client.Scaffolds
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ConnectionModel
	{
		[Export("AllowClipboard")]
		[Export("allowClipboard")]
		public bool AllowClipboard
		{
			get { return this.Connection.AllowClipboard; }
			set { this.Change("AllowClipboard", () => this.Connection.AllowClipboard = value); }
		}

		[Export("AllowPasswordVariable")]
		[Export("allowPasswordVariable")]
		public bool AllowPasswordVariable
		{
			get { return this.Connection.AllowPasswordVariable; }
			set { this.Change("AllowPasswordVariable", () => this.Connection.AllowPasswordVariable = value); }
		}

		[Export("CommandLine")]
		[Export("commandLine")]
		public string CommandLine
		{
			get { return this.Connection.CommandLine; }
			set { this.Change("CommandLine", () => this.Connection.CommandLine = value); }
		}

		[Export("ConnectionDescription")]
		[Export("connectionDescription")]
		public string ConnectionDescription
		{
			get { return this.Connection.Description; }
			set { this.Change("ConnectionDescription", () => this.Connection.Description = value); }
		}

		[Export("ConnectionSubType")]
		[Export("connectionSubType")]
		public string ConnectionSubType
		{
			get { return this.Connection.ConnectionSubType; }
			set { this.Change("ConnectionSubType", () => this.Connection.ConnectionSubType = value); }
		}

		[Export("CredentialConnection")]
		[Export("credentialConnection")]
		public ConnectionModel CredentialConnection
		{
			get
			{
				// the linked credential entry, among the available ones, when none was chosen yet
				if (this._credentialConnection == null && Guid.TryParse(this.Connection.CredentialConnectionID, out var id))
					this._credentialConnection = this.AvailableCredentials.OfType<ConnectionModel>().FirstOrDefault(c => c.ID == id);
				return this._credentialConnection;
			}

			set
			{
				this.Change("CredentialConnection", () => this._credentialConnection = value);
				if (value != null)
					this.CredentialConnectionID = value.ID.ToString();
				else if (this.CredentialSourceMode == Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.Linked)
					this.CredentialConnectionID = Guid.Empty.ToString();
			}
		}

		private ConnectionModel _credentialConnection;

		[Export("CredentialConnectionGroup")]
		[Export("credentialConnectionGroup")]
		public string CredentialConnectionGroup
		{
			get { return this.Connection.CredentialConnectionGroup; }
			set { this.Change("CredentialConnectionGroup", () => this.Connection.CredentialConnectionGroup = value); }
		}

		[Export("CredentialConnectionID")]
		[Export("credentialConnectionID")]
		public string CredentialConnectionID
		{
			get { return this.Connection.CredentialConnectionID; }
			set { this.Change("CredentialConnectionID", () => this.Connection.CredentialConnectionID = value); }
		}

		[Export("CredentialDynamicDescription")]
		[Export("credentialDynamicDescription")]
		public string CredentialDynamicDescription
		{
			get { return this.Connection.CredentialDynamicDescription; }
			set { this.Change("CredentialDynamicDescription", () => this.Connection.CredentialDynamicDescription = value); }
		}

		[Export("CredentialDynamicValue")]
		[Export("credentialDynamicValue")]
		public string CredentialDynamicValue
		{
			get { return this.Connection.CredentialDynamicValue; }
			set
			{
				// an unchanged value is not announced: the entry editor sets it again when told of a change
				if (value == this.Connection.CredentialDynamicValue)
					return;
				this.Change("CredentialDynamicValue", () => this.Connection.CredentialDynamicValue = value);
			}
		}

		[Export("CredentialPrivateVaultSearchString")]
		[Export("credentialPrivateVaultSearchString")]
		public string CredentialPrivateVaultSearchString
		{
			get { return this.Connection.CredentialPrivateVaultSearchString; }
			set { this.Change("CredentialPrivateVaultSearchString", () => this.Connection.CredentialPrivateVaultSearchString = value); }
		}

		[Export("Credentials")]
		[Export("credentials")]
		public CredentialsConnectionModel Credentials
		{
			get
			{
				if (this._credentials == null || this._credentials.CredentialsConnection != this.Connection.Credentials)
					this._credentials = new CredentialsConnectionModel(this.Connection.Credentials);
				return this._credentials;
			}
		}

		private CredentialsConnectionModel _credentials;

		[Export("DataEntry")]
		[Export("dataEntry")]
		public DataEntryConnectionModel DataEntry
		{
			get
			{
				if (this._dataEntry == null || this._dataEntry.DataEntryConnection != this.Connection.DataEntry)
					this._dataEntry = new DataEntryConnectionModel(this.Connection.DataEntry);
				return this._dataEntry;
			}
		}

		private DataEntryConnectionModel _dataEntry;

		[Export("DescriptionRtf")]
		[Export("descriptionRtf")]
		public string DescriptionRtf
		{
			get { return this.Connection.DescriptionRtf; }
			set { this.Change("DescriptionRtf", () => this.Connection.DescriptionRtf = value); }
		}

		[Export("DescriptionUrl")]
		[Export("descriptionUrl")]
		public string DescriptionUrl
		{
			get { return this.Connection.DescriptionUrl; }
			set { this.Change("DescriptionUrl", () => this.Connection.DescriptionUrl = value); }
		}

		[Export("Document")]
		[Export("document")]
		public DocumentConnectionModel Document
		{
			get
			{
				if (this._document == null || this._document.DocumentConnection != this.Connection.Document)
					this._document = new DocumentConnectionModel(this.Connection.Document);
				return this._document;
			}
		}

		private DocumentConnectionModel _document;

		[Export("EmbeddedDataInfo")]
		[Export("embeddedDataInfo")]
		public global::RemoteDesktopManager.AddOn.EmbeddedDataInfo EmbeddedDataInfo
		{
			get { return this.Connection.EmbeddedDataInfo; }
			set { this.Change("EmbeddedDataInfo", () => this.Connection.EmbeddedDataInfo = value); }
		}

		[Export("FTP")]
		[Export("fTP")]
		public FtpConnectionModel FTP
		{
			get
			{
				if (this._ftp == null || this._ftp.FtpConnection != this.Connection.FTP)
					this._ftp = new FtpConnectionModel(this.Connection.FTP);
				return this._ftp;
			}
		}

		private FtpConnectionModel _ftp;

		[Export("GoogleDrive")]
		[Export("googleDrive")]
		public GoogleDriveConnectionModel GoogleDrive
		{
			get
			{
				if (this._googleDrive == null || this._googleDrive.GoogleDriveConnection != this.Connection.GoogleDrive)
					this._googleDrive = new GoogleDriveConnectionModel(this.Connection.GoogleDrive);
				return this._googleDrive;
			}
		}

		private GoogleDriveConnectionModel _googleDrive;

		[Export("Group")]
		[Export("group")]
		public string Group
		{
			get { return this.Connection.Group; }
			set { this.Change("Group", () => this.Connection.Group = value); }
		}

		[Export("GroupDetails")]
		[Export("groupDetails")]
		public GroupDetailsConnectionModel GroupDetails
		{
			get
			{
				if (this._groupDetails == null || this._groupDetails.GroupDetailsConnection != this.Connection.GroupDetails)
					this._groupDetails = new GroupDetailsConnectionModel(this.Connection.GroupDetails);
				return this._groupDetails;
			}
		}

		private GroupDetailsConnectionModel _groupDetails;

		[Export("HyperV")]
		[Export("hyperV")]
		public HyperVConnectionModel HyperV
		{
			get
			{
				if (this._hyperV == null || this._hyperV.HyperVConnection != this.Connection.HyperV)
					this._hyperV = new HyperVConnectionModel(this.Connection.HyperV);
				return this._hyperV;
			}
		}

		private HyperVConnectionModel _hyperV;

		[Export("IDrac")]
		[Export("iDrac")]
		public IDracConnectionModel IDrac
		{
			get
			{
				if (this._iDrac == null || this._iDrac.IDracConnection != this.Connection.IDrac)
					this._iDrac = new IDracConnectionModel(this.Connection.IDrac);
				return this._iDrac;
			}
		}

		private IDracConnectionModel _iDrac;

		[Export("ITerm")]
		[Export("iTerm")]
		public ITermConnectionModel ITerm
		{
			get
			{
				if (this._iTerm == null || this._iTerm.ITermConnection != this.Connection.ITerm)
					this._iTerm = new ITermConnectionModel(this.Connection.ITerm);
				return this._iTerm;
			}
		}

		private ITermConnectionModel _iTerm;

		[Export("InventoryReport")]
		[Export("inventoryReport")]
		public InventoryReportConnectionModel InventoryReport
		{
			get
			{
				if (this._inventoryReport == null || this._inventoryReport.InventoryReportConnection != this.Connection.InventoryReport)
					this._inventoryReport = new InventoryReportConnectionModel(this.Connection.InventoryReport);
				return this._inventoryReport;
			}
		}

		private InventoryReportConnectionModel _inventoryReport;

		[Export("IsChild")]
		[Export("isChild")]
		public bool IsChild
		{
			get { return this.Connection.IsChild; }
			set { this.Change("IsChild", () => this.Connection.IsChild = value); }
		}

		[Export("IsTemplate")]
		[Export("isTemplate")]
		public bool IsTemplate
		{
			get { return this.Connection.IsTemplate; }
			set { this.Change("IsTemplate", () => this.Connection.IsTemplate = value); }
		}

		[Export("Jump")]
		[Export("jump")]
		public JumpConnectionModel Jump
		{
			get
			{
				if (this._jump == null || this._jump.JumpConnection != this.Connection.Jump)
					this._jump = new JumpConnectionModel(this.Connection.Jump);
				return this._jump;
			}
		}

		private JumpConnectionModel _jump;

		[Export("JumpDesktop")]
		[Export("jumpDesktop")]
		public JumpDesktopConnectionModel JumpDesktop
		{
			get
			{
				if (this._jumpDesktop == null || this._jumpDesktop.JumpDesktopConnection != this.Connection.JumpDesktop)
					this._jumpDesktop = new JumpDesktopConnectionModel(this.Connection.JumpDesktop);
				return this._jumpDesktop;
			}
		}

		private JumpDesktopConnectionModel _jumpDesktop;

		[Export("MetaInformation")]
		[Export("metaInformation")]
		public ConnectionMetaInformationModel MetaInformation
		{
			get
			{
				if (this._metaInformation == null || this._metaInformation.ConnectionMetaInformation != this.Connection.MetaInformation)
					this._metaInformation = new ConnectionMetaInformationModel(this.Connection.MetaInformation);
				return this._metaInformation;
			}
		}

		private ConnectionMetaInformationModel _metaInformation;

		[Export("Name")]
		[Export("name")]
		public string Name
		{
			get { return this.Connection.Name; }
			set { this.Change("Name", () => this.Connection.Name = value); }
		}

		[Export("NameExpanded")]
		[Export("nameExpanded")]
		public string NameExpanded
		{
			get { return this.Connection.NameExpanded; }
			set { this.Change("NameExpanded", () => this.Connection.NameExpanded = value); }
		}

		[Export("OpenEmbedded")]
		[Export("openEmbedded")]
		public bool OpenEmbedded
		{
			get { return this.Connection.OpenEmbedded; }
			set { this.Change("OpenEmbedded", () => this.Connection.OpenEmbedded = value); }
		}

		[Export("PamCredentialID")]
		[Export("pamCredentialID")]
		public string PamCredentialID
		{
			get { return this.Connection.PamCredentialID; }
			set { this.Change("PamCredentialID", () => this.Connection.PamCredentialID = value); }
		}

		[Export("PamCredentialName")]
		[Export("pamCredentialName")]
		public string PamCredentialName
		{
			get { return this.Connection.PamCredentialName; }
			set { this.Change("PamCredentialName", () => this.Connection.PamCredentialName = value); }
		}

		[Export("PersonalCredentialConnection")]
		[Export("personalCredentialConnection")]
		public ConnectionModel PersonalCredentialConnection
		{
			get { return this._personalCredentialConnection; }
			set { this.Change("PersonalCredentialConnection", () => this._personalCredentialConnection = value); }
		}

		private ConnectionModel _personalCredentialConnection;

		[Export("PinEmbeddedMode")]
		[Export("pinEmbeddedMode")]
		public bool PinEmbeddedMode
		{
			get { return this.Connection.PinEmbeddedMode == DefaultBoolean.True; }
			set { this.Change("PinEmbeddedMode", () => this.Connection.PinEmbeddedMode = value ? DefaultBoolean.True : DefaultBoolean.False); }
		}

		[Export("ProxyServer")]
		[Export("proxyServer")]
		public ProxyServerConnectionModel ProxyServer
		{
			get
			{
				if (this._proxyServer == null || this._proxyServer.ProxyServerConnection != this.Connection.ProxyServer)
					this._proxyServer = new ProxyServerConnectionModel(this.Connection.ProxyServer);
				return this._proxyServer;
			}
		}

		private ProxyServerConnectionModel _proxyServer;

		[Export("ProxyTunnel")]
		[Export("proxyTunnel")]
		public ProxyTunnelConnectionModel ProxyTunnel
		{
			get
			{
				if (this._proxyTunnel == null || this._proxyTunnel.ProxyTunnelConnection != this.Connection.ProxyTunnel)
					this._proxyTunnel = new ProxyTunnelConnectionModel(this.Connection.ProxyTunnel);
				return this._proxyTunnel;
			}
		}

		private ProxyTunnelConnectionModel _proxyTunnel;

		[Export("ScreenConnect")]
		[Export("screenConnect")]
		public ScreenConnectConnectionModel ScreenConnect
		{
			get
			{
				if (this._screenConnect == null || this._screenConnect.ScreenConnectConnection != this.Connection.ScreenConnect)
					this._screenConnect = new ScreenConnectConnectionModel(this.Connection.ScreenConnect);
				return this._screenConnect;
			}
		}

		private ScreenConnectConnectionModel _screenConnect;

		[Export("Security")]
		[Export("security")]
		public SecurityConnectionModel Security
		{
			get
			{
				if (this._security == null || this._security.SecurityConnection != this.Connection.Security)
					this._security = new SecurityConnectionModel(this.Connection.Security);
				return this._security;
			}
		}

		private SecurityConnectionModel _security;

		[Export("SkyDrive")]
		[Export("skyDrive")]
		public SkyDriveConnectionModel SkyDrive
		{
			get
			{
				if (this._skyDrive == null || this._skyDrive.SkyDriveConnection != this.Connection.SkyDrive)
					this._skyDrive = new SkyDriveConnectionModel(this.Connection.SkyDrive);
				return this._skyDrive;
			}
		}

		private SkyDriveConnectionModel _skyDrive;

		[Export("SortPriority")]
		[Export("sortPriority")]
		public int SortPriority
		{
			get { return this.Connection.SortPriority; }
			set { this.Change("SortPriority", () => this.Connection.SortPriority = value); }
		}

		[Export("SubMode")]
		[Export("subMode")]
		public int SubMode
		{
			get { return this.Connection.SubMode; }
			set { this.Change("SubMode", () => this.Connection.SubMode = value); }
		}

		[Export("TabTitle")]
		[Export("tabTitle")]
		public string TabTitle
		{
			get { return this.Connection.TabTitle; }
			set { this.Change("TabTitle", () => this.Connection.TabTitle = value); }
		}

		[Export("TemplateName")]
		[Export("templateName")]
		public string TemplateName
		{
			get { return this.Connection.TemplateName; }
			set { this.Change("TemplateName", () => this.Connection.TemplateName = value); }
		}

		[Export("Terminal")]
		[Export("terminal")]
		public TerminalConnectionModel Terminal
		{
			get
			{
				if (this._terminal == null || this._terminal.TerminalConnection != this.Connection.Terminal)
					this._terminal = new TerminalConnectionModel(this.Connection.Terminal);
				return this._terminal;
			}
		}

		private TerminalConnectionModel _terminal;

		[Export("VNC")]
		[Export("vNC")]
		public VNCConnectionModel VNC
		{
			get
			{
				if (this._vnc == null || this._vnc.VNCConnection != this.Connection.VNC)
					this._vnc = new VNCConnectionModel(this.Connection.VNC);
				return this._vnc;
			}
		}

		private VNCConnectionModel _vnc;

		[Export("VPN")]
		[Export("vPN")]
		public VPNConnectionModel VPN
		{
			get
			{
				if (this._vpn == null || this._vpn.VPNConnection != this.Connection.VPN)
					this._vpn = new VPNConnectionModel(this.Connection.VPN);
				return this._vpn;
			}
		}

		private VPNConnectionModel _vpn;

		[Export("Wayk")]
		[Export("wayk")]
		public WaykConnectionModel Wayk
		{
			get
			{
				if (this._wayk == null || this._wayk.WaykConnection != this.Connection.Wayk)
					this._wayk = new WaykConnectionModel(this.Connection.Wayk);
				return this._wayk;
			}
		}

		private WaykConnectionModel _wayk;
	}
}
