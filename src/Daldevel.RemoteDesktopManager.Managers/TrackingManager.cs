using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TrackingManager
	{
		private const string Source = "RDMMacFree";
		private const string Medium = "application";

		public const string CampaignCheckUpdate = "RDMMacFreeCheckUpdate";
		public const string CampaignHelp = "RDMMacFreeHelp";
		public const string CampaignRegistration = "RDMMacFreeRegistration";

		public static void OpenUrl(string url)
		{
			OpenUrl(url, null);
		}

		public static void OpenUrl(string url, string campaign)
		{
			if (string.IsNullOrWhiteSpace(url))
			{
				return;
			}

			Kernel.WebBrowserService.OpenBrowser(GetTrackedUrl(url.Trim(), campaign));
		}

		/// <summary>
		/// Adds the source, medium and campaign parameters to the query of the address, before its fragment;
		/// the address is left as it is when no campaign is given.
		/// </summary>
		public static string GetTrackedUrl(string url, string campaign)
		{
			if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(campaign))
			{
				return url;
			}

			var fragment = string.Empty;
			var hash = url.IndexOf('#');
			if (hash >= 0)
			{
				fragment = url.Substring(hash);
				url = url.Substring(0, hash);
			}

			var separator = url.IndexOf('?') < 0 ? "?" : (url.EndsWith("?", StringComparison.Ordinal) || url.EndsWith("&", StringComparison.Ordinal) ? string.Empty : "&");

			return string.Format("{0}{1}utm_source={2}&utm_medium={3}&utm_campaign={4}{5}", url, separator, Uri.EscapeDataString(Source), Uri.EscapeDataString(Medium), Uri.EscapeDataString(campaign), fragment);
		}
	}
}
