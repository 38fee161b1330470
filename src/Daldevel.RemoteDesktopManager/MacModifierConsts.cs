namespace Daldevel.RemoteDesktopManager
{
	public static class MacModifierConsts
	{
		public const string ApplicationMenuCommandTagPrefix = "ApplicationMenuCommand.";

		public const string MacEditMenuCommandTagPrefix = "EditMenuCommand.";

		public const string ViewMenuCommandTagPrefix = "ViewMenuCommand.";
	}
}
