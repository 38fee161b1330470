using System.IO;
using AppKit;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class GeneralManager
	{
		private static int disableWindowFocusCount;
		private static NSWindow focusedWindow;

		/// <summary>Remembers the window that has the focus, to give it back when the reconnection ends.</summary>
		public static void DisableWindowFocus()
		{
			if (disableWindowFocusCount++ == 0)
			{
				focusedWindow = NSApplication.SharedApplication.KeyWindow;
			}
		}

		/// <summary>Ends a DisableWindowFocus; the last one gives the focus back to the remembered window when asked.</summary>
		public static void ResetWindowFocus(bool restoreFocus)
		{
			if (disableWindowFocusCount > 0)
			{
				disableWindowFocusCount--;
			}

			if (disableWindowFocusCount > 0)
			{
				return;
			}

			var window = focusedWindow;
			focusedWindow = null;
			if (restoreFocus && window != null)
			{
				window.MakeKeyAndOrderFront(null);
			}
		}

		/// <summary>Shows the folder in the file browser of the desktop.</summary>
		public static bool OpenFolderInFileExplorer(string folder)
		{
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
			{
				return false;
			}

			return NSWorkspace.SharedWorkspace.OpenFile(folder);
		}
	}
}
