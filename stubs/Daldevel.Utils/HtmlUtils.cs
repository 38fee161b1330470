// Stands in for Daldevel.Utils.HtmlUtils (the maker's HTML and URL helpers).
using System.Net;

namespace Daldevel.Utils
{
	public static class HtmlUtils
	{
		public static string UrlDecode(string value)
		{
			return WebUtility.UrlDecode(value);
		}

		public static string HtmlEncode(string value)
		{
			return WebUtility.HtmlEncode(value);
		}
	}
}
