using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class PMProManager
	{
		/// <summary>The name of the entry's resource on the server; empty when the server no longer has it.</summary>
		public static string GetResourceName(CredentialsConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			if (string.IsNullOrEmpty(connection.PMProResourceID))
			{
				return string.Empty;
			}

			var token = ResolveLocalToken(connection.PMProAuthToken) ?? connection.PMProAuthToken;
			var resource = Details(Get(GetServerUrl(connection) + "/restapi/json/v1/resources", token))
				.OfType<JObject>()
				.FirstOrDefault(r => string.Equals((string)r["RESOURCE ID"], connection.PMProResourceID, StringComparison.OrdinalIgnoreCase));

			return resource == null ? string.Empty : (string)resource["RESOURCE NAME"] ?? string.Empty;
		}

		/// <summary>The name of the entry's account within its resource; empty when the server no longer has it.</summary>
		public static string GetAccountName(CredentialsConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			if (string.IsNullOrEmpty(connection.PMProResourceID) || string.IsNullOrEmpty(connection.PMProAccountID))
			{
				return string.Empty;
			}

			var token = ResolveLocalToken(connection.PMProAuthToken) ?? connection.PMProAuthToken;
			var accounts = Get(GetServerUrl(connection) + "/restapi/json/v1/resources/" + Uri.EscapeDataString(connection.PMProResourceID) + "/accounts", token)
				.SelectToken("operation.Details.['ACCOUNT LIST']") as JArray;
			var account = (accounts ?? new JArray())
				.OfType<JObject>()
				.FirstOrDefault(a => string.Equals((string)a["ACCOUNT ID"], connection.PMProAccountID, StringComparison.OrdinalIgnoreCase));

			return account == null ? string.Empty : (string)account["ACCOUNT NAME"] ?? string.Empty;
		}
	}
}
