using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PwnedManager
	{
		private const string RangeUrl = "https://api.pwnedpasswords.com/range/";

		/// <summary>True when the service lists the password; false when it does not, or cannot be reached (the failure is logged).</summary>
		public static bool IsPasswordPwned(string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return false;
			}

			string hash;
			using (var sha1 = SHA1.Create())
			{
				hash = string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("X2")));
			}

			var prefix = hash.Substring(0, 5);
			var suffix = hash.Substring(5);

			try
			{
				string response;
				using (var client = new WebClient())
				{
					client.Headers[HttpRequestHeader.UserAgent] = "RemoteDesktopManager";
					response = client.DownloadString(RangeUrl + prefix);
				}

				return response
					.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(line => line.Split(':')[0].Trim())
					.Any(candidate => string.Equals(candidate, suffix, StringComparison.OrdinalIgnoreCase));
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogSilentError(ex);
				return false;
			}
		}
	}
}
