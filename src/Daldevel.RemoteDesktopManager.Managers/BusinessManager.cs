namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class BusinessManager
	{
		public static IApplicationService ApplicationService => Kernel.ApplicationService;

		public static IConnectionService ConnectionService => Kernel.ConnectionService;

		public static IEncryptionService EncryptionService => Kernel.EncryptionService;

		public static IImageService ImageService => Kernel.ImageService;

		public static IOptionService OptionService => Kernel.OptionService;

		// Set by the client at start: how a security provider is configured on this platform.
		public static IBusinessSecurityProviderService SecurityProviderService { get; set; }
	}
}
