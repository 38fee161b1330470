using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class PleasantPasswordServerReader
	{
		private string _accessToken;

		/// <summary>The error of the last call that failed; null when it succeeded.</summary>
		public Exception LastError { get; private set; }

		/// <summary>Signs in to the server; false (and LastError set) when the address or the credentials are refused.</summary>
		public bool Validate()
		{
			_accessToken = null;
			return GetAccessToken() != null;
		}

		/// <summary>The credential with the given ID; null (and LastError set) when it cannot be read.</summary>
		public SCredential GetCredential(string credentialID)
		{
			if (string.IsNullOrEmpty(credentialID))
			{
				return null;
			}

			var token = GetAccessToken();
			if (token == null)
			{
				return null;
			}

			try
			{
				using (var client = CreateClient())
				{
					client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
					var json = JObject.Parse(client.DownloadString(new Uri(BaseUri, "api/v5/rest/credentials/" + Uri.EscapeDataString(credentialID))));
					LastError = null;

					return new SCredential
					{
						Id = (string)json["Id"] ?? credentialID,
						Name = (string)json["Name"] ?? string.Empty,
						Username = (string)json["Username"] ?? string.Empty
					};
				}
			}
			catch (Exception ex)
			{
				LastError = ex;
				return null;
			}
		}

		private string GetAccessToken()
		{
			if (_accessToken != null)
			{
				return _accessToken;
			}

			if (Uri == null)
			{
				LastError = new InvalidOperationException("The server URL is required.");
				return null;
			}

			try
			{
				using (var client = CreateClient())
				{
					var form = new NameValueCollection
					{
						{ "grant_type", "password" },
						{ "username", Credentials.PleasantPasswordServerUserName ?? string.Empty },
						{ "password", Credentials.PleasantPasswordServerPassword ?? string.Empty }
					};

					var response = Encoding.UTF8.GetString(client.UploadValues(new Uri(BaseUri, "OAuth2/Token"), "POST", form));
					_accessToken = (string)JObject.Parse(response)["access_token"];
					LastError = _accessToken == null ? new InvalidOperationException("The server gave no access token.") : null;

					return _accessToken;
				}
			}
			catch (Exception ex)
			{
				LastError = ex;
				return null;
			}
		}

		/// <summary>The server's address as a folder, so that the API paths are taken below it.</summary>
		private Uri BaseUri
		{
			get { return Uri.AbsoluteUri.EndsWith("/", StringComparison.Ordinal) ? Uri : new Uri(Uri.AbsoluteUri + "/"); }
		}

		private static WebClient CreateClient()
		{
			return new WebClient { Encoding = Encoding.UTF8 };
		}
	}
}
