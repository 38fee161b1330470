using System;
using System.IO;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class PMProManager
	{
		/// <summary>The password of the account, as the server gives it; null when it gives none.</summary>
		public static string GetPassword(CredentialsConnection connection)
		{
			var details = Get(connection, "/password");
			return details != null ? (string)details["PASSWORD"] : null;
		}

		// The "Details" of the answer to a GET of the account (or of one of its parts); null when the server refuses.
		private static JToken Get(CredentialsConnection connection, string part)
		{
			if (connection == null || string.IsNullOrWhiteSpace(connection.PMProWebUrl) || string.IsNullOrEmpty(connection.PMProResourceID) || string.IsNullOrEmpty(connection.PMProAccountID))
			{
				return null;
			}

			var token = ResolveLocalToken(connection.PMProAuthToken) ?? connection.PMProAuthToken;

			try
			{
				var url = string.Format("{0}/restapi/json/v1/resources/{1}/accounts/{2}{3}?AUTHTOKEN={4}", GetServerUrl(connection), Uri.EscapeDataString(connection.PMProResourceID), Uri.EscapeDataString(connection.PMProAccountID), part, Uri.EscapeDataString(token ?? string.Empty));
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "GET";

				using (var response = request.GetResponse())
				using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					var operation = JObject.Parse(reader.ReadToEnd())["operation"];
					if (operation == null || !string.Equals((string)operation["result"]?["status"], "Success", StringComparison.OrdinalIgnoreCase))
					{
						LogManager.LogInfo("Password Manager Pro: " + (string)operation?["result"]?["message"]);
						return null;
					}

					return operation["Details"];
				}
			}
			catch (WebException ex)
			{
				LogManager.LogError(ex);
				return null;
			}
			catch (UriFormatException ex)
			{
				LogManager.LogError(ex);
				return null;
			}
		}
	}
}
