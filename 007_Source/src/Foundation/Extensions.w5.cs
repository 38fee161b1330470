// Extensions: a view drawn in the dark appearance whatever the system's, as the dashboards show their action box.
using AppKit;

namespace Foundation
{
	public static partial class Extensions
	{
		/// <summary>Draws <paramref name="view"/> (and what it holds) in the dark appearance.</summary>
		public static void switchToDarkMode(NSView view)
		{
			if (view == null)
			{
				return;
			}

			view.Appearance = NSAppearance.GetAppearance(NSAppearance.NameDarkAqua);
		}
	}
}
