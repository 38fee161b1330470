// Stands in for KoenZomers.OneDrive.Api's OneDriveApi: sign-in and the drive's files by path, on the Microsoft Graph drive API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using KoenZomers.OneDrive.Api.Entities;
using KoenZomers.OneDrive.Api.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace KoenZomers.OneDrive.Api
{
	public abstract class OneDriveApi
	{
		private const string GraphDriveUri = "https://graph.microsoft.com/v1.0/me/drive";

		// Files up to this size go in one request; larger ones through an upload session, by fragments of this size.
		private const int UploadFragmentSize = 4 * 1024 * 1024;

		private static readonly HttpClient Http = new HttpClient();

		protected OneDriveApi(string clientId, string clientSecret)
		{
			ClientId = clientId;
			ClientSecret = clientSecret;
		}

		private string ClientId { get; }

		private string ClientSecret { get; }

		/// <summary>Where the sign-in page sends the browser back with the authorization code.</summary>
		private string AuthenticationRedirectUrl => "https://login.microsoftonline.com/common/oauth2/nativeclient";

		/// <summary>The tokens of the signed-in account; null until a sign-in succeeds.</summary>
		public OneDriveAccessToken AccessToken { get; protected set; }

		/// <summary>The identity platform's tenant of the account's kind ("consumers", "organizations").</summary>
		protected abstract string Tenant { get; }

		protected virtual string Scopes => "offline_access Files.ReadWrite.All User.Read";

		private string AuthorizeEndpoint => $"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/authorize";

		private string TokenEndpoint => $"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0/token";

		#region Sign-in

		/// <summary>The page where the user signs in and allows the program; it sends back to AuthenticationRedirectUrl with the code.</summary>
		public Uri GetAuthenticationUri()
		{
			var query = string.Join("&", new Dictionary<string, string>
			{
				{ "client_id", ClientId },
				{ "response_type", "code" },
				{ "redirect_uri", AuthenticationRedirectUrl },
				{ "response_mode", "query" },
				{ "scope", Scopes },
			}.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));

			return new Uri(AuthorizeEndpoint + "?" + query);
		}

		/// <summary>The authorization code in the address the sign-in page sent back to, or null.</summary>
		public static string GetAuthorizationCode(string redirectUrl)
		{
			if (string.IsNullOrEmpty(redirectUrl))
			{
				return null;
			}

			var index = redirectUrl.IndexOf('?');
			var query = index >= 0 ? redirectUrl.Substring(index + 1) : redirectUrl;
			foreach (var pair in query.Split('&'))
			{
				var parts = pair.Split(new[] { '=' }, 2);
				if (parts.Length == 2 && parts[0] == "code")
				{
					return Uri.UnescapeDataString(parts[1]);
				}
			}

			return null;
		}

		/// <summary>Signs in with the authorization code the sign-in page gave.</summary>
		public Task<OneDriveAccessToken> GetAccessToken(string authorizationCode)
		{
			return RequestToken(new Dictionary<string, string>
			{
				{ "grant_type", "authorization_code" },
				{ "code", authorizationCode },
				{ "redirect_uri", AuthenticationRedirectUrl },
			});
		}

		/// <summary>Signs in again with the refresh token kept from an earlier sign-in.</summary>
		public Task<OneDriveAccessToken> AuthenticateUsingRefreshToken(string refreshToken)
		{
			if (string.IsNullOrEmpty(refreshToken))
			{
				throw new TokenRetrievalFailedException();
			}

			return RequestToken(new Dictionary<string, string>
			{
				{ "grant_type", "refresh_token" },
				{ "refresh_token", refreshToken },
			});
		}

		private async Task<OneDriveAccessToken> RequestToken(Dictionary<string, string> parameters)
		{
			parameters["client_id"] = ClientId;
			parameters["scope"] = Scopes;
			if (!string.IsNullOrEmpty(ClientSecret))
			{
				parameters["client_secret"] = ClientSecret;
			}

			using (var response = await Http.PostAsync(TokenEndpoint, new FormUrlEncodedContent(parameters)).ConfigureAwait(false))
			{
				var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					throw new TokenRetrievalFailedException(body);
				}

				var token = JsonConvert.DeserializeObject<OneDriveAccessToken>(body);
				if (token == null || string.IsNullOrEmpty(token.AccessToken))
				{
					throw new TokenRetrievalFailedException(body);
				}

				token.ExpiresAt = DateTime.UtcNow.AddSeconds(token.AccessTokenExpirationDuration);
				AccessToken = token;
				return token;
			}
		}

		private async Task EnsureAccessToken()
		{
			if (AccessToken == null)
			{
				throw new TokenRetrievalFailedException();
			}

			if (DateTime.UtcNow.AddMinutes(1) >= AccessToken.ExpiresAt && !string.IsNullOrEmpty(AccessToken.RefreshToken))
			{
				await AuthenticateUsingRefreshToken(AccessToken.RefreshToken).ConfigureAwait(false);
			}
		}

		#endregion

		#region Items

		public Task<OneDriveItem> GetDriveRoot()
		{
			return GetData<OneDriveItem>(GraphDriveUri + "/root");
		}

		/// <summary>The item at the path, or null when there is none.</summary>
		public Task<OneDriveItem> GetItem(string path)
		{
			return GetData<OneDriveItem>(ItemUri(path));
		}

		public Task<OneDriveCollectionResponse<OneDriveItem>> GetChildrenByParentItem(OneDriveItem parentItem)
		{
			return GetChildrenByFolderId(parentItem?.Id);
		}

		/// <summary>All the children of the folder (every page of the list).</summary>
		public async Task<OneDriveCollectionResponse<OneDriveItem>> GetChildrenByFolderId(string folderId)
		{
			var items = new List<OneDriveItem>();
			var uri = string.IsNullOrEmpty(folderId) ? GraphDriveUri + "/root/children" : $"{GraphDriveUri}/items/{Uri.EscapeDataString(folderId)}/children";
			while (!string.IsNullOrEmpty(uri))
			{
				var page = await GetData<OneDriveCollectionResponse<OneDriveItem>>(uri).ConfigureAwait(false);
				if (page == null)
				{
					break;
				}

				if (page.Collection != null)
				{
					items.AddRange(page.Collection);
				}

				uri = page.NextLink;
			}

			return new OneDriveCollectionResponse<OneDriveItem> { Collection = items.ToArray() };
		}

		/// <summary>Creates the folder in the parent folder; the new folder, or null when it fails.</summary>
		public Task<OneDriveItem> CreateFolder(string parentPath, string folderName)
		{
			var body = new JObject
			{
				["name"] = folderName,
				["folder"] = new JObject(),
				["@microsoft.graph.conflictBehavior"] = "fail",
			};

			return SendData<OneDriveItem>(HttpMethod.Post, ItemUri(parentPath, "children"), body);
		}

		/// <summary>Copies the item into the destination folder under the name (the drive finishes the copy on its own).</summary>
		public Task<bool> Copy(string itemPath, string destinationPath, string destinationName)
		{
			var body = new JObject
			{
				["parentReference"] = new JObject { ["path"] = DrivePath(destinationPath) },
				["name"] = destinationName,
			};

			return Send(HttpMethod.Post, ItemUri(itemPath, "copy"), body);
		}

		/// <summary>Moves the item into the destination folder.</summary>
		public Task<bool> Move(string itemPath, string destinationPath)
		{
			var body = new JObject
			{
				["parentReference"] = new JObject { ["path"] = DrivePath(destinationPath) },
			};

			return Send(new HttpMethod("PATCH"), ItemUri(itemPath), body);
		}

		public Task<bool> Rename(string itemPath, string name)
		{
			return Send(new HttpMethod("PATCH"), ItemUri(itemPath), new JObject { ["name"] = name });
		}

		public Task<bool> Delete(string itemPath)
		{
			return Send(HttpMethod.Delete, ItemUri(itemPath), null);
		}

		/// <summary>Uploads the local file into the folder, replacing a file of the same name; the new item, or null when it fails.</summary>
		public async Task<OneDriveItem> UploadFile(string filePath, string oneDriveFolderPath)
		{
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
			{
				return null;
			}

			var targetPath = CombinePath(oneDriveFolderPath, Path.GetFileName(filePath));
			var length = new FileInfo(filePath).Length;

			if (length <= UploadFragmentSize)
			{
				await EnsureAccessToken().ConfigureAwait(false);
				using (var request = new HttpRequestMessage(HttpMethod.Put, ItemUri(targetPath, "content")))
				{
					request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken.AccessToken);
					request.Content = new ByteArrayContent(File.ReadAllBytes(filePath));
					using (var response = await Http.SendAsync(request).ConfigureAwait(false))
					{
						if (!response.IsSuccessStatusCode)
						{
							return null;
						}

						return JsonConvert.DeserializeObject<OneDriveItem>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
					}
				}
			}

			var session = await SendData<JObject>(HttpMethod.Post, ItemUri(targetPath, "createUploadSession"),
				new JObject { ["item"] = new JObject { ["@microsoft.graph.conflictBehavior"] = "replace" } }).ConfigureAwait(false);
			var uploadUrl = session?["uploadUrl"]?.ToString();
			if (string.IsNullOrEmpty(uploadUrl))
			{
				return null;
			}

			using (var stream = File.OpenRead(filePath))
			{
				var buffer = new byte[UploadFragmentSize];
				long sent = 0;
				while (sent < length)
				{
					var read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false);
					if (read <= 0)
					{
						return null;
					}

					using (var request = new HttpRequestMessage(HttpMethod.Put, uploadUrl))
					{
						request.Content = new ByteArrayContent(buffer, 0, read);
						request.Content.Headers.ContentRange = new ContentRangeHeaderValue(sent, sent + read - 1, length);
						using (var response = await Http.SendAsync(request).ConfigureAwait(false))
						{
							if (!response.IsSuccessStatusCode)
							{
								return null;
							}

							sent += read;
							if (sent >= length)
							{
								return JsonConvert.DeserializeObject<OneDriveItem>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>Downloads the file into the local file, replacing it.</summary>
		public async Task<bool> DownloadItemAndSaveAs(string itemPath, string saveAs)
		{
			await EnsureAccessToken().ConfigureAwait(false);
			using (var request = new HttpRequestMessage(HttpMethod.Get, ItemUri(itemPath, "content")))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken.AccessToken);
				using (var response = await Http.SendAsync(request).ConfigureAwait(false))
				{
					if (!response.IsSuccessStatusCode)
					{
						return false;
					}

					using (var file = File.Create(saveAs))
					{
						await response.Content.CopyToAsync(file).ConfigureAwait(false);
					}

					return true;
				}
			}
		}

		#endregion

		#region Requests

		private async Task<T> GetData<T>(string uri) where T : class
		{
			await EnsureAccessToken().ConfigureAwait(false);
			using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken.AccessToken);
				using (var response = await Http.SendAsync(request).ConfigureAwait(false))
				{
					if (response.StatusCode == HttpStatusCode.NotFound || !response.IsSuccessStatusCode)
					{
						return null;
					}

					return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
				}
			}
		}

		private async Task<T> SendData<T>(HttpMethod method, string uri, JObject body) where T : class
		{
			await EnsureAccessToken().ConfigureAwait(false);
			using (var request = CreateRequest(method, uri, body))
			using (var response = await Http.SendAsync(request).ConfigureAwait(false))
			{
				if (!response.IsSuccessStatusCode)
				{
					return null;
				}

				return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
			}
		}

		private async Task<bool> Send(HttpMethod method, string uri, JObject body)
		{
			await EnsureAccessToken().ConfigureAwait(false);
			using (var request = CreateRequest(method, uri, body))
			using (var response = await Http.SendAsync(request).ConfigureAwait(false))
			{
				return response.IsSuccessStatusCode;
			}
		}

		private HttpRequestMessage CreateRequest(HttpMethod method, string uri, JObject body)
		{
			var request = new HttpRequestMessage(method, uri);
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken.AccessToken);
			if (body != null)
			{
				request.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
			}

			return request;
		}

		/// <summary>The address of the item at the path from the drive's root, or of one of its sub-resources ("children", "content").</summary>
		private static string ItemUri(string path, string resource = null)
		{
			var normalized = NormalizePath(path);
			if (normalized == "/")
			{
				return GraphDriveUri + "/root" + (resource == null ? string.Empty : "/" + resource);
			}

			var escaped = string.Join("/", normalized.Split('/').Select(Uri.EscapeDataString));
			return GraphDriveUri + "/root:" + escaped + (resource == null ? string.Empty : ":/" + resource);
		}

		/// <summary>The path as a parent reference names it ("/drive/root:/Documents").</summary>
		private static string DrivePath(string path)
		{
			var normalized = NormalizePath(path);
			return normalized == "/" ? "/drive/root:" : "/drive/root:" + normalized;
		}

		private static string NormalizePath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return "/";
			}

			if (path.StartsWith("/drive/root:", StringComparison.Ordinal))
			{
				path = path.Substring("/drive/root:".Length);
			}

			path = "/" + path.Trim('/');
			return path;
		}

		private static string CombinePath(string folder, string name)
		{
			var normalized = NormalizePath(folder);
			return normalized == "/" ? "/" + name : normalized + "/" + name;
		}

		#endregion
	}
}
