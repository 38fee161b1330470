namespace Daldevel.RemoteDesktopManager
{
	public static class StringConstants
	{
		public const string GroupSeparator = "\\";

		/// <summary>The nib (view) name of the entry page of the import assistant.</summary>
		public const string ConnectionViewController = "ConnectionViewController";
	}
}
