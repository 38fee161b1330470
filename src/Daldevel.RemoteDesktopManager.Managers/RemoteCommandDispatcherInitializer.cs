using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RemoteCommandDispatcherInitializer
	{
		public static void Initialize()
		{
			if (ServiceContainer.Resolve<IRemoteCommandService>() == null)
			{
				ServiceContainer.Register(typeof(IRemoteCommandService), new RemoteCommandService());
			}
		}
	}
}
