using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public static class MessageManager
	{
		public static void ShowDialog(string message)
		{
			ThreadManager.Invoke(() => MessageHelper.ShowMessage(message), false);
		}
	}
}
