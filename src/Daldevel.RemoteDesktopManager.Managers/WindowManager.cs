using System.Collections.Generic;
using System.Linq;
using AppKit;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class WindowManager
	{
		public class WindowInfo
		{
			public WindowInfo(NSWindow window)
			{
				Window = window;
				Title = window.Title ?? string.Empty;
				IsVisible = window.IsVisible;
			}

			public bool IsVisible { get; private set; }

			public string Title { get; private set; }

			public NSWindow Window { get; private set; }
		}

		private static List<WindowInfo> _list = new List<WindowInfo>();

		/// <summary>
		/// The windows found by the last Refresh.
		/// </summary>
		public static WindowInfo[] List
		{
			get { return _list.ToArray(); }
		}

		/// <summary>
		/// Hides the program so that the keyboard goes back to the application that had it before.
		/// </summary>
		public static bool EscapeKeyboardFocus()
		{
			NSApplication.SharedApplication.Hide(null);
			return true;
		}

		/// <summary>
		/// Brings the window to the front and gives it the keyboard.
		/// </summary>
		public static bool ForceForegroundWindow(WindowInfo window)
		{
			if (window == null || window.Window == null)
				return false;

			NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
			window.Window.MakeKeyAndOrderFront(null);
			return true;
		}

		public static void Refresh()
		{
			_list = NSApplication.SharedApplication.Windows.Select(w => new WindowInfo(w)).ToList();
		}
	}
}
