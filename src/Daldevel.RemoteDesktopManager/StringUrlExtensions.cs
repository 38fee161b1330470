using System;

namespace Daldevel.RemoteDesktopManager
{
	public static class StringUrlExtensions
	{
		public static string EncodeURL(this string value)
		{
			return string.IsNullOrEmpty(value) ? string.Empty : Uri.EscapeDataString(value);
		}
	}
}
