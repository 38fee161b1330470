using System;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	public static class ValidationHelper
	{
		public static bool IsValidEmail(string email)
		{
			return ValidationUtils.IsValidEmailAddress(email);
		}

		/// <summary>
		/// An absolute http or https address.
		/// </summary>
		public static bool IsValidWebUrl(string url)
		{
			Uri uri;
			return !string.IsNullOrWhiteSpace(url)
				&& Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}
	}
}
