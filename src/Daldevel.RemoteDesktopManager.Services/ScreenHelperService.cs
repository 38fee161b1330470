using System.Drawing;
using AppKit;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ScreenHelperService : IScreenHelperService
	{
		public string ServiceName
		{
			get { return @"Screen Helper Service"; }
		}

		public DestinationScreen GetMainDestinationScreen()
		{
			NSWindow window = NSApplication.SharedApplication.KeyWindow ?? NSApplication.SharedApplication.MainWindow;
			NSScreen screen = (window != null ? window.Screen : null) ?? NSScreen.MainScreen;
			return new DestinationScreen(ToRectangle(screen.Frame), ToRectangle(screen.VisibleFrame));
		}

		private static Rectangle ToRectangle(CGRect rect)
		{
			return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
		}
	}
}
