// Stands in for Daldevel.Utils.RegistryUtils (the maker's Windows registry helpers).
using Microsoft.Win32;

namespace Daldevel.Utils
{
	public static class RegistryUtils
	{
		/// <summary>The names of the sub keys of key\subKeyName (empty when the key is missing).</summary>
		public static string[] GetKeyNames(RegistryKey key, string subKeyName)
		{
			if (key == null)
			{
				return new string[0];
			}

			using (var subKey = key.OpenSubKey(subKeyName))
			{
				return subKey == null ? new string[0] : subKey.GetSubKeyNames();
			}
		}

		/// <summary>A string value of key\subKeyName, or null.</summary>
		public static string GetStringValue(RegistryKey key, string subKeyName, string valueName)
		{
			if (key == null)
			{
				return null;
			}

			using (var subKey = key.OpenSubKey(subKeyName))
			{
				return subKey == null ? null : subKey.GetValue(valueName) as string;
			}
		}
	}
}
