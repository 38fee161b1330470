namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Security;
	using System.Text;
	using System.Xml.Serialization;

	public enum ConnectionLogMessage
	{
		OpenSession,
		Closed,
	}

	[Serializable]
	public class AttachmentItem
	{
		public Guid ConnectionID { get; set; }

		public string CreatedBy { get; set; }

		public DateTime CreationDateTime { get; set; } = DateTime.Now;

		public ConnectionDisplayMode DisplayMode { get; set; }

		public DocumentConnection Document { get; set; } = new DocumentConnection();

		public string Filename { get; set; }

		public Guid? ID { get; set; } = Guid.NewGuid();

		public bool IsPrivate { get; set; }

		public string PrivateSubType { get; set; }

		public Guid SecurityGroup { get; set; }

		public int Size { get; set; }

		public string Title { get; set; }
	}

	// The values a user (or this computer) puts in place of an entry's own: host and credentials; empty ones leave the entry's.
	[Serializable]
	public class BaseConnectionOverride
	{
		public Guid ConnectionID { get; set; }

		public string Host { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		/// <summary>The password, encrypted with the entry's ID.</summary>
		public string SafePassword { get; set; } = string.Empty;

		public bool HasCredentials
		{
			get { return !string.IsNullOrEmpty(UserName) || !string.IsNullOrEmpty(Domain) || !string.IsNullOrEmpty(SafePassword); }
		}

		public BaseConnectionOverride Clone()
		{
			return (BaseConnectionOverride)MemberwiseClone();
		}
	}

	[Serializable]
	public class ConnectionCopyParameters
	{
		public bool ChangeID { get; set; }

		public bool IncludePasswordHistory { get; set; }

		public bool IncludeSubConnections { get; set; }

		public bool ResolveVariables { get; set; }
	}

	[Serializable]
	public class ConnectionStateInformation
	{
		/// <summary>The entry was checked out on opening it: closing it checks it in again.</summary>
		public bool AllowsAutomaticCheckIn { get; set; }

		public Guid ConnectionID { get; set; }

		/// <summary>The entry's ID (ConnectionID), as the check-in actions name it.</summary>
		[System.Xml.Serialization.XmlIgnore]
		public Guid ID
		{
			get { return ConnectionID; }
			set { ConnectionID = value; }
		}

		public DateTime? ExpirationDate { get; set; }

		public string MachineName { get; set; }

		public ConnectionStateType State { get; set; }

		public Guid UserID { get; set; }
	}

	[Serializable]
	public class ConnectionStateInformationDetail : ConnectionStateInformation
	{
		public string Comment { get; set; }

		public DateTime CreationDate { get; set; }

		public string CreationLoggedUserName { get; set; }

		public string CreationUsername { get; set; }

		public Guid RepositoryID { get; set; }
	}

	[Serializable]
	public class CredentialInfo
	{
		public string Description { get; set; }

		public string Domain { get; set; }

		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(this.UserName) && string.IsNullOrEmpty(this.Password) && string.IsNullOrEmpty(this.Domain); }
		}

		public string Password { get; set; }

		public string UserName { get; set; }
	}

	// The settings the SQL Server security provider keeps per user, stored as XML in the user's security entity.
	[Serializable]
	public partial class CustomSecurity : BaseCustomSecurity
	{
		public string AzureADFederation { get; set; }

		public bool ContainedDatabaseUser { get; set; }

		public bool IntegratedSecurity { get; set; }

		/// <summary>How the user may go offline; None: as the data source says.</summary>
		public OfflineMode OfflineMode { get; set; } = OfflineMode.None;
	}

	[Serializable]
	public class DataPrivateKey
	{
		public string PrivateKeyData { get; set; }

		public string PrivateKeyFileName { get; set; }

		public string PrivateKeyOverrideUsername { get; set; }

		public string PrivateKeyOverridePassword { get; set; }

		public string PrivateKeyPassPhrase { get; set; }

		public bool PrivateKeyPromptForPassPhrase { get; set; }

		public PrivateKeyType PrivateKeyType { get; set; }
	}

	[Serializable]
	public class DataSourceLicense
	{
		public int Count { get; set; }

		public Guid ID { get; set; }

		public bool IsInfinit { get; set; }

		// The vendor's serial format and its signing key are not part of this code: a serial can't be verified,
		// so no data source license is valid, none tells its product, and each counts as expired.
		[XmlIgnore]
		public bool IsExpired => !this.IsValid;

		// The status light the license screens show: unavailable while expired, available else.
		[XmlIgnore]
		public AppKit.NSImage IsExpiredImage => AppKit.NSImage.ImageNamed(this.IsExpired ? "NSStatusUnavailable" : "NSStatusAvailable");

		[XmlIgnore]
		public bool IsValid => false;

		public bool IsSubscription { get; set; }

		[XmlIgnore]
		public ProductLicense.LicenseInfo License => null;

		public string LicenseDescription { get; set; }

		public string ProductName { get; set; }

		public string Serial { get; set; }
	}

	// The settings shared by every user of a data source (stored in the data source).
	[Serializable]
	public partial class DataSourceSettings
	{
		public bool AllowAccessMacRDM { get; set; } = true;

		public bool AllowConnectionStates { get; set; } = true;

		public bool AllowLocalSpecificSettings { get; set; } = true;

		public bool AllowOfflineMode { get; set; } = true;

		public bool AllowUserSpecificSettings { get; set; } = true;

		public bool AllowVirtualGroups { get; set; } = true;

		public bool CheckMaximalVersionMac { get; set; }

		public bool CheckMinimalVersionMac { get; set; }

		public Guid ConnectionCacheID { get; set; }

		public DataSourceVariable[] DataSourceVariables { get; set; } = new DataSourceVariable[0];

		public bool DisableDragAndDrop { get; set; }

		public bool DisableLocalFavorites { get; set; }

		public bool DisableRdmAgentAndJump { get; set; }

		public bool DisableSharedPassword { get; set; }

		public bool EnableSynchronizationByNonAdministrators { get; set; }

		public string[] ExcludedTypes { get; set; } = new string[0];

		public Guid IntelligentCacheID { get; set; }

		[XmlIgnore]
		public DataSourceLicense[] Licenses { get; set; } = new DataSourceLicense[0];

		public string MaximalMacVersionMessage { get; set; }

		public string MinimalMacVersionMessage { get; set; }

		public OfflineMode OfflineMode { get; set; } = OfflineMode.ReadOnly;

		// Days an offline cache stays usable (0: no limit).
		public int OfflineModeExpiration { get; set; }

		public TimeBasedUsageDays TimeBasedUsageDays { get; set; }

		public TimeBasedUsageHours TimeBasedUsageHours { get; set; }

		public PasswordHistoryHandlingMode PasswordHistory { get; set; }

		public string RDMInstallerPathMac { get; set; }

		public string RDMMaximalVersionMac { get; set; }

		public string RDMMinimalVersionMac { get; set; }

		public string RDMInstallerPath { get; set; }

		public string RDMMaximalVersion { get; set; }

		public string RDMMinimalVersion { get; set; }

		public string PVMInstallerPath { get; set; }

		public string PVMInstallerPathMac { get; set; }

		public string PVMMaximalVersion { get; set; }

		public string PVMMaximalVersionMac { get; set; }

		public string PVMMinimalVersion { get; set; }

		public string PVMMinimalVersionMac { get; set; }

		// The tags (space separated) proposed for new entries.
		public string DefaultTags { get; set; }

		public bool AutoLockOnIdle { get; set; }

		// Minutes of inactivity before the data source locks (0: never).
		public int AutoLockTimeOut { get; set; }

		public string SecurityProviderName { get; set; }

		public string SecurityProviderSettings { get; set; }

		public string Serial { get; set; }

		// The message the administrator shows to every user who opens the data source.
		public string SystemMessage { get; set; }

		// A deep copy through the XML form the data sources store.
		public DataSourceSettings Clone()
		{
			var serializer = new XmlSerializer(typeof(DataSourceSettings));
			using (var stream = new MemoryStream())
			{
				serializer.Serialize(stream, this);
				stream.Position = 0;
				var copy = (DataSourceSettings)serializer.Deserialize(stream);
				copy.Licenses = this.Licenses;
				return copy;
			}
		}
	}

	[Serializable]
	public class DataSourceUserSettings
	{
		public string DPSPassword { get; set; }

		public string DPSUsername { get; set; }

		public string KeeperPassword { get; set; }

		public string KeeperUsername { get; set; }

		public string OnePasswordPassword { get; set; }

		public string OnePasswordSecretKey { get; set; }

		public string OnePasswordUsername { get; set; }

		public string CyberArkAimUsername { get; set; }

		public string CyberArkPassword { get; set; }

		public string CyberArkUsername { get; set; }

		public string GoogleDriveRefreshToken { get; set; }

		public string GoogleDriveUsername { get; set; }

		public string PleasantPasswordServerPassword { get; set; }

		public decimal PleasantPasswordServerPort { get; set; }

		public string PleasantPasswordServerUserName { get; set; }

		public string PleasantPasswordServerWebUrl { get; set; }

		public string SecretServerDomain { get; set; }

		public string SecretServerPassword { get; set; }

		public string SecretServerUsername { get; set; }

		public string TeamPassApiKey { get; set; }

		public string TeamPassUrl { get; set; }

		/// <summary>The user's Password Manager Pro account tokens.</summary>
		public PMProToken[] PMProTokenArray { get; set; } = new PMProToken[0];

		// The data source's system message the user has already seen (shown again when it changes).
		public string SeenSystemMessage { get; set; }
	}

	[Serializable]
	public class DataSourceVariable
	{
		public string Description { get; set; }

		public string Name { get; set; }

		public string Value { get; set; }
	}

	public class HtmlExportParameters
	{
		public bool AllowUnencryptedPassword { get; set; }

		public HtmlExportAppearance Appearance { get; set; }

		public HtmlExportMode Mode { get; set; }

		public SecureString Password { get; set; }

		public bool ShowState { get; set; }
	}

	// What the connection log keeps of an opened session.
	public class LogConnectionOpenedInfo
	{
		public LogConnectionOpenedInfo(Connection connection, string datasourceID, string repositoryID, string ip, string user, Guid sessionID, string additionalInformation)
		{
			this.Connection = connection;
			this.DataSourceID = datasourceID;
			this.RepositoryID = repositoryID;
			this.IP = ip;
			this.User = user;
			this.SessionID = sessionID;
			this.AdditionalInformation = additionalInformation;
		}

		public string AdditionalInformation { get; private set; }

		public Connection Connection { get; private set; }

		public string DataSourceID { get; private set; }

		public string IP { get; private set; }

		public bool IsEmbedded { get; set; }

		public OpenConnectionMode OpenConnectionMode { get; set; }

		public string Prompt { get; set; }

		public string RepositoryID { get; private set; }

		public Guid SessionID { get; private set; }

		public bool SupportClose { get; set; }

		public string User { get; private set; }

		public override string ToString()
		{
			var text = new StringBuilder();
			text.Append(this.Connection == null ? string.Empty : this.Connection.Name + " (" + this.Connection.ID + ")");
			text.Append(" session=").Append(this.SessionID);
			text.Append(" datasource=").Append(this.DataSourceID);
			text.Append(" repository=").Append(this.RepositoryID);
			text.Append(" user=").Append(this.User);
			text.Append(" mode=").Append(this.OpenConnectionMode);
			text.Append(" embedded=").Append(this.IsEmbedded);
			if (!string.IsNullOrEmpty(this.IP))
			{
				text.Append(' ').Append(this.IP);
			}

			if (!string.IsNullOrEmpty(this.Prompt))
			{
				text.Append(" prompt=").Append(this.Prompt);
			}

			if (!string.IsNullOrEmpty(this.AdditionalInformation))
			{
				text.Append(' ').Append(this.AdditionalInformation);
			}

			return text.ToString();
		}
	}

	// A key combination of the local keyboard sent to the remote host as another combination.
	[Serializable]
	public class MappedShortcut
	{
		public bool Enabled { get; set; } = true;

		public uint LocalKeyCode { get; set; }

		public uint LocalMasks { get; set; }

		public int RemoteKeyCode { get; set; }

		public uint RemoteMasks { get; set; }
	}

	public class MultiVaultSearchItemParameters
	{
		public List<MultiVaultSearchItemData> Data { get; set; } = new List<MultiVaultSearchItemData>();

		public bool IncludePrivateVault { get; set; }
	}

	[Flags]
	public enum SaveConnectionOptions
	{
		Default = 0,
	}

	public class SaveInfoItem
	{
		public Guid ID { get; set; }

		public SaveResult Result { get; set; }

		public SaveMode SaveMode { get; set; }

		/// <summary>The result as the error code shown to the user.</summary>
		public static explicit operator string(SaveInfoItem item)
		{
			return item == null ? null : item.Result.ToString();
		}
	}

	public class SecurityInfo
	{
		public string OfflineHash { get; set; }

		public string OfflineUser { get; set; }

		/// <summary>The user record of the offline user, kept to check its rights offline.</summary>
		public Entities.UserEntity OfflineUserEntity { get; set; }
	}

	[Serializable]
	public class TerminalColorList
	{
		public string ColorANSIBlack { get; set; } = "#000000";

		public string ColorANSIBlackBold { get; set; } = "#555555";

		public string ColorANSIBlue { get; set; } = "#0000BB";

		public string ColorANSIBlueBold { get; set; } = "#5555FF";

		public string ColorANSICyan { get; set; } = "#00BBBB";

		public string ColorANSICyanBold { get; set; } = "#55FFFF";

		public string ColorANSIGreen { get; set; } = "#00BB00";

		public string ColorANSIGreenBold { get; set; } = "#55FF55";

		public string ColorANSIMagenta { get; set; } = "#BB00BB";

		public string ColorANSIMagentaBold { get; set; } = "#FF55FF";

		public string ColorANSIRed { get; set; } = "#BB0000";

		public string ColorANSIRedBold { get; set; } = "#FF5555";

		public string ColorANSIWhite { get; set; } = "#BBBBBB";

		public string ColorANSIWhiteBold { get; set; } = "#FFFFFF";

		public string ColorANSIYellow { get; set; } = "#BBBB00";

		public string ColorANSIYellowBold { get; set; } = "#FFFF55";

		public string ColorCursorColor { get; set; } = "#BBBBBB";

		public string ColorCursorText { get; set; } = "#000000";

		public string ColorDefaultBackground { get; set; } = "#000000";

		public string ColorDefaultForeground { get; set; } = "#BBBBBB";
	}

	public class TodoFilter
	{
		public Guid? ConnectionID { get; set; }

		public DateTime? CreationEndDateTime { get; set; }

		public DateTime? CreationStartDateTime { get; set; }

		public DateTime? DueEndDateTime { get; set; }

		public DateTime? DueStartDateTime { get; set; }

		public TodoStatus[] Status { get; set; }

		public Guid? TodoID { get; set; }

		public Guid[] UserInfoID { get; set; }
	}

	public class TwoFactorInfo
	{
		public string AccountName { get; set; }

		public TwoFactorAuthenticationType AuthenticationType { get; set; }

		public string CountryCode { get; set; }

		public bool IsConfigured { get; set; }

		public bool IsPreConfigured { get; set; }

		public bool IsTwilio { get; set; }

		public string Key { get; set; }

		public string MfaMode { get; set; }

		public string Phone { get; set; }

		public string PhoneExt { get; set; }

		public string ValidationCode { get; set; }

		public void Reset()
		{
			this.AccountName = null;
			this.CountryCode = null;
			this.IsConfigured = false;
			this.IsPreConfigured = false;
			this.IsTwilio = false;
			this.Key = null;
			this.MfaMode = null;
			this.Phone = null;
			this.PhoneExt = null;
			this.ValidationCode = null;
		}
	}

	public class UserLoginData
	{
		public Entities.UserEntityPasswordFormat PasswordFormat { get; set; }

		public string PasswordHash { get; set; }

		public string Salt { get; set; }

		public ServerUserType ServerUserType { get; set; }

		public Guid UserID { get; set; }
	}
}
