using System.Threading;
using Core;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	public static class Tools
	{
		/// <summary>
		/// Shows an error message from any thread: the message box is shown on the main thread and this waits for it.
		/// Returns what the message box returned.
		/// </summary>
		public static bool ShowMessageForInvoke(string message, string informativeText, IWindow window)
		{
			bool result = false;
			UIService.Invoke(() => result = UIService.ShowErrorMessage(message, informativeText, window));
			return result;
		}

		/// <summary>Waits the given number of seconds (none when zero or less), as after starting an outside client.</summary>
		public static void WaitTime(int seconds)
		{
			if (seconds > 0)
			{
				Thread.Sleep(seconds * 1000);
			}
		}
	}
}
