using System;
using AppKit;
using Core;

namespace Daldevel.RemoteDesktopManager
{
	public static class WaitProgressWindow
	{
		/// <summary>
		/// Shows the wait window (over <paramref name="window"/> when given) with a bar of <paramref name="maxProgress"/> steps
		/// while <paramref name="action"/> runs; the action gets the window to report its steps. The window closes after it.
		/// </summary>
		public static void ShowToolWindow(string message, int maxProgress, Action<IWaitProgressWindow> action, NSWindow window)
		{
			WaitProgressWindowController.ShowWaitProgress(message, maxProgress, action, window);
		}
	}
}
