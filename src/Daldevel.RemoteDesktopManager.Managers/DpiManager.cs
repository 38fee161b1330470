using System;
using AppKit;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DpiManager
	{
		public static double Scale
		{
			get
			{
				var screen = NSScreen.MainScreen;
				return screen != null && screen.BackingScaleFactor > 0 ? (double)screen.BackingScaleFactor : 1d;
			}
		}

		/// <summary>
		/// The scale in percent (100, 200).
		/// </summary>
		public static int ScalePercent
		{
			get { return (int)Math.Round(Scale * 100); }
		}

		/// <summary>
		/// A size in points as pixels of the main screen.
		/// </summary>
		public static int ScaleSize(int size)
		{
			return (int)Math.Round(size * Scale);
		}
	}
}
