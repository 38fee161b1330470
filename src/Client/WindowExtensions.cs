using AppKit;

namespace Client
{
	public static class WindowExtensions
	{
		/// <summary>Brings the window to the front and makes it key (takes the keyboard focus).</summary>
		public static void Focus(this NSWindow window)
		{
			if (window != null)
			{
				window.MakeKeyAndOrderFront(null);
			}
		}
	}
}
