// StringConstants: the separator of the folder levels in an entry's group path ("Servers\Paris"), and view names.
namespace Daldevel.RemoteDesktopManager
{
	public static class StringConstants
	{
		public const string GroupSeparator = "\\";

		/// <summary>The nib (view) name of the entry page of the import assistant.</summary>
		public const string ConnectionViewController = "ConnectionViewController";
	}
}
