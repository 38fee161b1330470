namespace Daldevel.RemoteDesktopManager
{
	using System;

	public enum AutoUpdateType
	{
		SearchForBetaOnly,
	}

	public enum BatchActionDaldevelTerminalConnectionType
	{
		Other,
		Ssh,
	}

	public enum ConnectionEditMode
	{
		Add,
		AddNew,
		AllowAddNew,
		Basic,
		Connection,
		ConnectionHost,
		Create,
		CreateVirtualFromRdp,
		Default,
		Edit,
		Export,
		GroupMemberConnection,
		LimitedEdit,
		ManualConnection,
		New,
		NewConnection,
		NewTemplate,
		Normal,
		ReadOnly,
		Readonly,
		Shared,
		Template,
	}

	public enum ConnectionOverrideMode
	{
		ConnectionsAndLocalCredentials,
		Credentials,
		Default,
		Directories,
		HideConnection,
		Merge,
		NoOverride,
		UserName,
	}

	public enum CredentialRepositoryDestination
	{
		None,
		Default,
		CopyElement,
		DataEntry,
		ExternalSource,
		Gateway,
		OriginalDataSource,
		Proxy,
		SendKey,
		VPN,
	}

	public enum CredentialResolveMode
	{
		Ask,
		Default,
		DoNotValidateCredentialEntry,
		Dynamic,
		Force,
		FullHost,
		UserCredentialIfRequired,
		ViewPassword,
	}

	public enum DataSourceType
	{
		DVLS,
		DaldevelOnlineDrive,
		DataSourceHub,
		Dropbox,
		Json,
		MariaDB,
		MySQL,
		RDMO,
		RDMOnline,
		RDMSGeneric,
		RemoteDesktopManagerOnline,
		SQLServer,
		SQLite,
		SingleHeadlessDataBase,
		Unknown,
	}

	public enum ExecuteMacroScriptMode
	{
		Configuration,
		Normal,
		Open,
	}

	public enum FileMovingAction
	{
		Keep,
		Skip,
		Stop,
	}

	public enum MainWindowCloseButtonBehavior
	{
		Close,
		Hide,
	}

	public enum ProxySettingType
	{
		CustomProxy,
		NoProxy,
		SystemProxy,
	}

	public enum SearchItemType
	{
		ConnectionType,
		ConnectionType_Between,
		ContactRef,
		Creation,
		CreationDate,
		CustomFields,
		Description,
		Domain,
		Email,
		HasCustomFields,
		Host,
		Id,
		MetaDataTag,
		ModificationDate,
		Name,
		None,
		OperatingSystem,
		PasswordStrength,
		Platform,
		ServerRole,
		Status,
		Tag,
		Update,
		UserName,
	}

	public enum SecurityRoleRight
	{
		Full,
		ReadConnection,
		ShowHandbook,
		Update,
		UseModifyAttachment,
		UseViewAttachment,
		ViewHandbooks,
	}

	public enum StartupFormState
	{
		FullScreen,
		Maximized,
	}

	public enum TodoStatus
	{
		Completed,
		NotSpecified,
		NotStarted,
	}

	public enum VNCAuthentificationType
	{
		AppleRemoteAuth1,
		AppleRemoteDesktop,
		MSLogon2,
		None,
		VNC,
		VeNCrypt,
	}

	public enum VNCSelectDisplayMode
	{
		Default,
		Preselect,
		Previous,
	}

	// The browser a web entry opens in: the entry's default, the system's, or a named one.
	public enum WebBrowserApplication
	{
		Default,
		ApplicationDefault,
		Undefined,
		Firefox,
		GoogleChrome,
		Opera,
		Safari,
	}
}
