using AppKit;

namespace Foundation
{
	public static partial class Extensions
	{
		public static void switchToDarkMode(NSView view)
		{
			if (view != null)
			{
				view.Appearance = NSAppearance.GetAppearance(NSAppearance.NameDarkAqua);
			}
		}
	}
}
