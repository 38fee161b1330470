using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static partial class BusinessHelper
	{
		/// <summary>Opens a new mail to <paramref name="email"/> with this subject and body in the user's mail program.</summary>
		public static void MailTo(string email, string subject, string body)
		{
			if (string.IsNullOrWhiteSpace(email))
			{
				return;
			}

			var uri = "mailto:" + email.Trim();
			var query = string.Empty;
			if (!string.IsNullOrEmpty(subject))
			{
				query += "subject=" + Uri.EscapeDataString(subject);
			}

			if (!string.IsNullOrEmpty(body))
			{
				query += (query.Length > 0 ? "&" : string.Empty) + "body=" + Uri.EscapeDataString(body);
			}

			OpenLink(query.Length > 0 ? uri + "?" + query : uri);
		}

		/// <summary>Calls this Skype name in the Skype program.</summary>
		public static void Skype(string skypeName)
		{
			if (string.IsNullOrWhiteSpace(skypeName))
			{
				return;
			}

			OpenLink("skype:" + Uri.EscapeDataString(skypeName.Trim()) + "?call");
		}

		private static void OpenLink(string uri)
		{
			using (Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true }))
			{
			}
		}
	}
}
