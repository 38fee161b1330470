using System.Drawing;

namespace Daldevel.RemoteDesktopManager
{
	public class DestinationScreen
	{
		public DestinationScreen(Rectangle bounds, Rectangle workingArea)
		{
			Bounds = bounds;
			WorkingArea = workingArea;
		}

		/// <summary>The whole screen, in points.</summary>
		public Rectangle Bounds { get; private set; }

		/// <summary>The screen without the menu bar and the Dock, in points.</summary>
		public Rectangle WorkingArea { get; private set; }
	}
}
