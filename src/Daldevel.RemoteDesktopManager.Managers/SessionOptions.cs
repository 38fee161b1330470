namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SessionOptions
	{
		/// <summary>The folder (under "Legacy\") where the entries of an older data source are saved; empty for none.</summary>
		public static string LegacyFolderLocation { get; set; } = string.Empty;
	}
}
