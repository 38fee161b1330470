namespace Daldevel.RemoteDesktopManager
{
	public static partial class Kernel
	{
		public static ICredentialService CredentialService
		{
			get { return ServiceContainer.Resolve<ICredentialService>(); }
		}

		public static IWindowService WindowService
		{
			get { return ServiceContainer.Resolve<IWindowService>(); }
		}

		public static IScreenHelperService ScreenHelperService
		{
			get { return ServiceContainer.Resolve<IScreenHelperService>(); }
		}
	}
}
