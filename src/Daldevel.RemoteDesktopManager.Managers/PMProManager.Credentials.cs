using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class PMProManager
	{
		/// <summary>The accounts of every resource the entry's server and token give access to.</summary>
		public static PMProCredentialInfo[] GetCredentials(CredentialsConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			var token = ResolveLocalToken(connection.PMProAuthToken) ?? connection.PMProAuthToken;
			var baseUrl = GetServerUrl(connection);
			var result = new List<PMProCredentialInfo>();

			foreach (var resource in Details(Get(baseUrl + "/restapi/json/v1/resources", token)).OfType<JObject>())
			{
				var resourceID = (string)resource["RESOURCE ID"];
				var resourceName = (string)resource["RESOURCE NAME"];
				if (string.IsNullOrEmpty(resourceID))
				{
					continue;
				}

				var accounts = Get(baseUrl + "/restapi/json/v1/resources/" + Uri.EscapeDataString(resourceID) + "/accounts", token)
					.SelectToken("operation.Details.['ACCOUNT LIST']") as JArray;

				foreach (var account in (accounts ?? new JArray()).OfType<JObject>())
				{
					result.Add(new PMProCredentialInfo
					{
						ResourcesID = resourceID,
						ResourcesName = resourceName,
						AccountID = (string)account["ACCOUNT ID"],
						AccountName = (string)account["ACCOUNT NAME"]
					});
				}
			}

			return result.ToArray();
		}

		/// <summary>The server's address: its web URL (https:// when no scheme is given) with the entry's port when it names one.</summary>
		private static string GetServerUrl(CredentialsConnection connection)
		{
			var url = (connection.PMProWebUrl ?? string.Empty).Trim().TrimEnd('/');
			if (string.IsNullOrEmpty(url))
			{
				throw new InvalidOperationException("The Password Manager Pro server address is required.");
			}

			if (!url.Contains("://"))
			{
				url = "https://" + url;
			}

			int port;
			var builder = new UriBuilder(url);
			if (int.TryParse(connection.PMProPort, out port) && port > 0)
			{
				builder.Port = port;
			}

			return builder.Uri.GetLeftPart(UriPartial.Path).TrimEnd('/');
		}

		private static JObject Get(string url, string token)
		{
			using (var client = new WebClient())
			{
				var json = JObject.Parse(client.DownloadString(url + "?AUTHTOKEN=" + Uri.EscapeDataString(token ?? string.Empty)));
				var status = (string)json.SelectToken("operation.result.status");
				if (status != null && !string.Equals(status, "Success", StringComparison.OrdinalIgnoreCase))
				{
					throw new InvalidOperationException((string)json.SelectToken("operation.result.message") ?? status);
				}

				return json;
			}
		}

		private static IEnumerable<JToken> Details(JObject json)
		{
			return json.SelectToken("operation.Details") as JArray ?? new JArray();
		}
	}
}
