// Stands in for Daldevel.Utils.PathUtils (the maker's path helpers).
namespace Daldevel.Utils
{
	public static class PathUtils
	{
		/// <summary>The printable characters that no name used as a file or folder may hold, on any system.</summary>
		public static readonly char[] InvalidPathChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
	}
}
