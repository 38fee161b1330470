using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class PassPortalHelper
	{
		private const string TokenHeader = "x-access-token";

		public static PassPortalRequestUserResult RequestUser(string url, string username, string password, string passphrase)
		{
			var result = new PassPortalRequestUserResult();
			var json = Send(url, HttpMethod.Post, "api/v2/auth/request_user", null, new JObject
			{
				["username"] = username,
				["password"] = password,
				["passphrase"] = passphrase,
			}, out var message);

			result.Response = IsSuccess(json);
			result.Message = ReadMessage(json, message);
			if (result.Response)
			{
				result.Key = (string)json["key"];
				result.Secret = (string)json["secret"];
			}

			return result;
		}

		public static PassPortalAuthenticationResult GetAuthenticationToken(string url, string key, string secret)
		{
			var result = new PassPortalAuthenticationResult();
			var json = Send(url, HttpMethod.Post, "api/v2/auth/client_token", null, new JObject
			{
				["key"] = key,
				["secret"] = secret,
			}, out var message);

			result.Response = IsSuccess(json) && json["access_token"] != null;
			result.Message = ReadMessage(json, message);
			if (result.Response)
			{
				result.Token = (string)json["access_token"];
				result.UserId = (int?)json["user_id"] ?? 0;
			}

			return result;
		}

		public static PassPortalClientsResult GetClients(string url, string token, int userId)
		{
			var result = new PassPortalClientsResult();
			var json = Send(url, HttpMethod.Get, "api/v2/users/" + userId + "/clients", token, null, out var message);

			result.Response = IsSuccess(json);
			result.Message = ReadMessage(json, message);
			if (result.Response)
			{
				result.Clients = ReadResults(json).Select(c => new PassPortalClient
				{
					Id = (int?)c["id"] ?? 0,
					Name = (string)c["name"],
				}).ToArray();
			}

			return result;
		}

		public static PassPortalFoldersResult GetFolders(string url, string token)
		{
			var result = new PassPortalFoldersResult();
			var json = Send(url, HttpMethod.Get, "api/v2/documents/folders", token, null, out var message);

			result.Response = IsSuccess(json);
			result.Message = ReadMessage(json, message);
			if (result.Response)
			{
				result.Folders = ReadResults(json).Select(f => new PassPortalFolder
				{
					Id = (int?)f["id"] ?? 0,
					ParentId = (int?)f["parent_id"] ?? -1,
					ClientId = (int?)f["client_id"] ?? 0,
					Name = (string)f["name"],
				}).ToArray();
			}
			else
			{
				result.Folders = new PassPortalFolder[0];
			}

			return result;
		}

		/// <summary>
		/// The password entries of the client; only those of the folder when <paramref name="folderId"/> is not 0.
		/// </summary>
		public static PassPortalPasswordsResult GetClientsPasswords(string url, string token, int clientId, string clientName, int folderId)
		{
			var result = new PassPortalPasswordsResult();
			var path = "api/v2/clients/" + clientId + "/passwords";
			if (folderId != 0)
			{
				path += "?folder_id=" + folderId;
			}

			var json = Send(url, HttpMethod.Get, path, token, null, out var message);

			result.Response = IsSuccess(json);
			result.Message = ReadMessage(json, message);
			if (result.Response)
			{
				result.Passwords = ReadResults(json).Select(p => new PassPortalPassword
				{
					Id = (int?)p["id"] ?? 0,
					ClientId = clientId,
					ClientName = clientName,
					CredentialName = (string)p["credential"] ?? string.Empty,
					Description = (string)p["description"] ?? string.Empty,
					Username = (string)p["username"] ?? string.Empty,
				}).ToArray();
			}

			return result;
		}

		private static JObject Send(string url, HttpMethod method, string path, string token, JObject body, out string error)
		{
			error = null;
			if (string.IsNullOrWhiteSpace(url))
			{
				error = "The Passportal server address is empty.";
				return null;
			}

			var baseUrl = url.Trim();
			if (!baseUrl.Contains("://"))
			{
				baseUrl = "https://" + baseUrl;
			}

			try
			{
				using (var client = new HttpClient())
				using (var request = new HttpRequestMessage(method, baseUrl.TrimEnd('/') + "/" + path))
				{
					if (!string.IsNullOrEmpty(token))
					{
						request.Headers.Add(TokenHeader, token);
					}

					if (body != null)
					{
						request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
					}

					using (var response = client.SendAsync(request).GetAwaiter().GetResult())
					{
						var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
						if (!response.IsSuccessStatusCode && string.IsNullOrEmpty(text))
						{
							error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
							return null;
						}

						return JObject.Parse(text);
					}
				}
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return null;
			}
		}

		private static bool IsSuccess(JObject json)
		{
			return json != null && ((bool?)json["success"] ?? false);
		}

		private static string ReadMessage(JObject json, string error)
		{
			return error ?? (json == null ? null : (string)json["message"]);
		}

		private static JObject[] ReadResults(JObject json)
		{
			var results = json["results"] as JArray;
			return results == null ? new JObject[0] : results.OfType<JObject>().ToArray();
		}
	}
}
