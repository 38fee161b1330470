// MessageManager: a message that the settings dialogs show when a value is missing or wrong, on the main thread.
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
