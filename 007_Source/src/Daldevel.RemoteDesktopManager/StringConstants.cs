// StringConstants: the separator of the folder levels in an entry's group path ("Servers\Paris").
namespace Daldevel.RemoteDesktopManager
{
	public static class StringConstants
	{
		public const string GroupSeparator = "\\";
	}
}
