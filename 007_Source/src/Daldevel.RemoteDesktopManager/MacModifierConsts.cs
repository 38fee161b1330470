// Prefixes of the names given to the main menu's items, by menu (application, edit, view).
namespace Daldevel.RemoteDesktopManager
{
	public static class MacModifierConsts
	{
		public const string ApplicationMenuCommandTagPrefix = "ApplicationMenuCommand.";

		public const string MacEditMenuCommandTagPrefix = "EditMenuCommand.";

		public const string ViewMenuCommandTagPrefix = "ViewMenuCommand.";
	}
}
