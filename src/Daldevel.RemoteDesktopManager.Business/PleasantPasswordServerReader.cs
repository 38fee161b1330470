using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class PleasantPasswordServerReader : IDisposable
	{
		public PleasantPasswordServerReader(CredentialsConnection credentials)
		{
			Credentials = credentials;
			Uri = BuildUri(credentials);
		}

		public CredentialsConnection Credentials { get; }

		/// <summary>The server's web address (https when no scheme is given, the entry's port when the address names none); null when there is none.</summary>
		public Uri Uri { get; }

		private static Uri BuildUri(CredentialsConnection credentials)
		{
			var url = credentials?.PleasantPasswordServerWebUrl?.Trim();
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}

			if (!url.Contains("://"))
			{
				url = "https://" + url;
			}

			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return null;
			}

			if (uri.IsDefaultPort && credentials.PleasantPasswordServerPort > 0)
			{
				var builder = new UriBuilder(uri) { Port = credentials.PleasantPasswordServerPort };
				uri = builder.Uri;
			}

			return uri;
		}

		public void Dispose()
		{
		}
	}
}
