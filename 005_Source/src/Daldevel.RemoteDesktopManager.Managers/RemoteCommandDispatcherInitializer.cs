// RemoteCommandDispatcherInitializer: before the main window, makes sure the commands sent to hosts (over their SSH or
// Windows sessions) have the service that tells which entries take them, even where the start registered none.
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
