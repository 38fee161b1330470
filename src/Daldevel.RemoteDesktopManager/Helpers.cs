using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	public static class Helpers
	{
		public static void ShowMessage(string message)
		{
			UIService.ShowMessage(message);
		}
	}
}
