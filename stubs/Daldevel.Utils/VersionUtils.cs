// Stands in for Daldevel.Utils.VersionUtils (the maker's version helpers).
using System;

namespace Daldevel.Utils
{
	public static class VersionUtils
	{
		public static bool IsValid(string version)
		{
			Version parsed;
			return !string.IsNullOrWhiteSpace(version) && Version.TryParse(version.Trim(), out parsed);
		}
	}
}
