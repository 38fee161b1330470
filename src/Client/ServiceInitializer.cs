using Daldevel.RemoteDesktopManager;

namespace Client
{
	public static class ServiceInitializer
	{
		public static void Initialize()
		{
			ServiceContainer.Register(typeof(ICredentialService), new Daldevel.RemoteDesktopManager.Services.KeychainCredentialService());
			ServiceContainer.Register(typeof(IScreenHelperService), new Daldevel.RemoteDesktopManager.Services.ScreenHelperService());
			ServiceContainer.Register(typeof(IWindowService), new Daldevel.RemoteDesktopManager.Services.WindowService());
			ServiceContainer.Register(typeof(Core.Graphics.IImageFactory), new Daldevel.Graphics.ImageFactory());
			ServiceContainer.Register(typeof(Core.Graphics.IBitmapWrapperFactory), new Daldevel.Graphics.BitmapWrapperFactory());
			ServiceContainer.Register(typeof(IWebBrowserService), new Daldevel.RemoteDesktopManager.Services.MacWebBrowserService());
			ServiceContainer.Register(typeof(IImageUtilsService), new Daldevel.RemoteDesktopManager.Services.ImageUtilsService());
		}
	}
}
