namespace Daldevel.RemoteDesktopManager.Services
{
	public static class ShortcutAction
	{
		public const string Bluetooth = "Bluetooth";
		public const string Settings = "Settings";
	}
}
