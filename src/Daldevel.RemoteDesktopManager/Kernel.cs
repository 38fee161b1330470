namespace Daldevel.RemoteDesktopManager
{
	public static partial class Kernel
	{
		public static IActionService ActionService
		{
			get { return ServiceContainer.Resolve<IActionService>(); }
		}

		public static IAdvancedSearchService AdvancedSearchService
		{
			get { return ServiceContainer.Resolve<IAdvancedSearchService>(); }
		}

		public static IApplicationService ApplicationService
		{
			get { return ServiceContainer.Resolve<IApplicationService>(); }
		}

		public static Core.Graphics.IBitmapWrapperFactory BitmapWrapperFactory
		{
			get { return ServiceContainer.Resolve<Core.Graphics.IBitmapWrapperFactory>(); }
		}

		public static IClipboardService ClipboardService
		{
			get { return ServiceContainer.Resolve<IClipboardService>(); }
		}

		public static IConnectionOverrideService ConnectionOverrideService
		{
			get { return ServiceContainer.Resolve<IConnectionOverrideService>(); }
		}

		public static IConnectionService ConnectionService
		{
			get { return ServiceContainer.Resolve<IConnectionService>(); }
		}

		public static IConnectionTypeService ConnectionTypeService
		{
			get { return ServiceContainer.Resolve<IConnectionTypeService>(); }
		}

		public static ICredentialTypeService CredentialTypeService
		{
			get { return ServiceContainer.Resolve<ICredentialTypeService>(); }
		}

		public static IDataEntryConnectionTypeService DataEntryConnectionTypeService
		{
			get { return ServiceContainer.Resolve<IDataEntryConnectionTypeService>(); }
		}

		public static IDataSourceService DataSourceService
		{
			get { return ServiceContainer.Resolve<IDataSourceService>(); }
		}

		public static IDataSourceTypeService DataSourceTypeService
		{
			get { return ServiceContainer.Resolve<IDataSourceTypeService>(); }
		}

		public static IDiagnosticService DiagnosticService
		{
			get { return ServiceContainer.Resolve<IDiagnosticService>(); }
		}

		public static IDocumentTypeService DocumentTypeService
		{
			get { return ServiceContainer.Resolve<IDocumentTypeService>(); }
		}

		public static IDomainService DomainService
		{
			get { return ServiceContainer.Resolve<IDomainService>(); }
		}

		public static IEmbeddedViewService EmbeddedViewService
		{
			get { return ServiceContainer.Resolve<IEmbeddedViewService>(); }
		}

		public static IEncryptionService EncryptionService
		{
			get { return ServiceContainer.Resolve<IEncryptionService>(); }
		}

		public static IFileService FileService
		{
			get { return ServiceContainer.Resolve<IFileService>(); }
		}

		public static IGroupConnectionTypeService GroupConnectionTypeService
		{
			get { return ServiceContainer.Resolve<IGroupConnectionTypeService>(); }
		}

		public static IGroupInfoService GroupInfoService
		{
			get { return ServiceContainer.Resolve<IGroupInfoService>(); }
		}

		public static IImageService ImageService
		{
			get { return ServiceContainer.Resolve<IImageService>(); }
		}

		public static IImportExportService ImportExportService
		{
			get { return ServiceContainer.Resolve<IImportExportService>(); }
		}

		public static IInstallationPathService InstallationPathService
		{
			get { return ServiceContainer.Resolve<IInstallationPathService>(); }
		}

		public static ILocalizationService LocalizationService
		{
			get { return ServiceContainer.Resolve<ILocalizationService>(); }
		}

		public static ILockService LockService
		{
			get { return ServiceContainer.Resolve<ILockService>(); }
		}

		public static ILogService LogService
		{
			get { return ServiceContainer.Resolve<ILogService>(); }
		}

		public static IOfflineService OfflineService
		{
			get { return ServiceContainer.Resolve<IOfflineService>(); }
		}

		public static IOnePasswordService OnePasswordService
		{
			get { return ServiceContainer.Resolve<IOnePasswordService>(); }
		}

		public static IOptionService OptionService
		{
			get { return ServiceContainer.Resolve<IOptionService>(); }
		}

		public static IPlayListService PlayList
		{
			get { return ServiceContainer.Resolve<IPlayListService>(); }
		}

		public static IPrivateConnectionService PrivateConnectionService
		{
			get { return ServiceContainer.Resolve<IPrivateConnectionService>(); }
		}

		public static IPrivateKeyService PrivateKeyService
		{
			get { return ServiceContainer.Resolve<IPrivateKeyService>(); }
		}

		public static IProfileService ProfileService
		{
			get { return ServiceContainer.Resolve<IProfileService>(); }
		}

		public static IQuickConnectService QuickConnectService
		{
			get { return ServiceContainer.Resolve<IQuickConnectService>(); }
		}

		public static IRDPService RDPService
		{
			get { return ServiceContainer.Resolve<IRDPService>(); }
		}

		public static IRegistrationService RegistrationService
		{
			get { return ServiceContainer.Resolve<IRegistrationService>(); }
		}

		public static IRemoteCommandService RemoteCommandService
		{
			get { return ServiceContainer.Resolve<IRemoteCommandService>(); }
		}

		public static IRepositoryService RepositoryService
		{
			get { return ServiceContainer.Resolve<IRepositoryService>(); }
		}

		public static IRootConnectionService RootConnectionService
		{
			get { return ServiceContainer.Resolve<IRootConnectionService>(); }
		}

		public static ISecurityGroupService SecurityGroupService
		{
			get { return ServiceContainer.Resolve<ISecurityGroupService>(); }
		}

		public static ISecurityProviderService SecurityProviderService
		{
			get { return ServiceContainer.Resolve<ISecurityProviderService>(); }
		}

		public static ISecurityRoleService SecurityRoleService
		{
			get { return ServiceContainer.Resolve<ISecurityRoleService>(); }
		}

		public static ISecurityService SecurityService
		{
			get { return ServiceContainer.Resolve<ISecurityService>(); }
		}

		public static ISendKeyService SendKeyService
		{
			get { return ServiceContainer.Resolve<ISendKeyService>(); }
		}

		public static ISupportService SupportService
		{
			get { return ServiceContainer.Resolve<ISupportService>(); }
		}

		public static ISystemService SystemService
		{
			get { return ServiceContainer.Resolve<ISystemService>(); }
		}

		public static ITemplateService TemplateService
		{
			get { return ServiceContainer.Resolve<ITemplateService>(); }
		}

		public static ITrackingService TrackingService
		{
			get { return ServiceContainer.Resolve<ITrackingService>(); }
		}

		public static ITrayNotifierService TrayNotifierService
		{
			get { return ServiceContainer.Resolve<ITrayNotifierService>(); }
		}

		public static IUIService UIService
		{
			get { return ServiceContainer.Resolve<IUIService>(); }
		}

		public static IUpdateService UpdateService
		{
			get { return ServiceContainer.Resolve<IUpdateService>(); }
		}

		public static IUserNotificationService UserNotificationService
		{
			get { return ServiceContainer.Resolve<IUserNotificationService>(); }
		}

		public static IUserService UserService
		{
			get { return ServiceContainer.Resolve<IUserService>(); }
		}

		public static IVPNService VPNService
		{
			get { return ServiceContainer.Resolve<IVPNService>(); }
		}

		public static IVariableService VariableService
		{
			get { return ServiceContainer.Resolve<IVariableService>(); }
		}

		public static IWebBrowserService WebBrowserService
		{
			get { return ServiceContainer.Resolve<IWebBrowserService>(); }
		}
	}
}
