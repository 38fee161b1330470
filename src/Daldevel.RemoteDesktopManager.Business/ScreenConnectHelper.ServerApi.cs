using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static partial class ScreenConnectHelper
	{
		private const string PageService = "Services/PageService.ashx/";
		private const string AuthenticationService = "Services/AuthenticationService.ashx/";
		private const string AllMachinesGroup = "All Machines";
		private const int AccessSessionType = 2;

		/// <summary>
		/// Reaches the server with the account (asking for the one-time password when the entry's setting says so: "True");
		/// the server and its major version (0 when it does not tell it), or null when it cannot be reached or refuses the account.
		/// </summary>
		public static ScreenConnectServer ConnectServer(string host, string userName, string password, string useOneTimePassword, ScreenConnectVersion version)
		{
			if (string.IsNullOrWhiteSpace(host))
			{
				return null;
			}

			var server = new ScreenConnectServer { Host = NormalizeHost(host), UserName = userName, Password = password };

			try
			{
				if (bool.TryParse(useOneTimePassword, out var askOneTimePassword) && askOneTimePassword)
				{
					var oneTimePassword = Kernel.UIService.ShowTextFieldDialog("ScreenConnect - One-time password");
					if (string.IsNullOrWhiteSpace(oneTimePassword))
					{
						return null;
					}

					server.Cookies = new CookieContainer();
					var result = Post(server, AuthenticationService + "TryLogin", new object[] { userName, password, oneTimePassword.Trim(), false, null });
					if (result == null || result.Type == JTokenType.Null || (result.Type == JTokenType.Boolean && !result.Value<bool>()))
					{
						return null;
					}
				}

				var request = CreateRequest(server, server.Host + "/", "GET");
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					server.ServerVersion = ParseServerVersion(response.Headers["Server"]);
				}
			}
			catch (WebException ex)
			{
				var response = ex.Response as HttpWebResponse;
				if (response == null || response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
				{
					return null;
				}

				server.ServerVersion = ParseServerVersion(response.Headers["Server"]);
			}

			if (server.ServerVersion == 0 && version == ScreenConnectVersion.ForceVersion5Or6)
			{
				server.ServerVersion = 5;
			}

			return server;
		}

		/// <summary>The sessions of a group of a server before version 5 ("Default", "Custom Sessions", "Guest Sessions"); null when the server does not answer.</summary>
		public static List<ScreenConnectSession> GetSessionsList(ScreenConnectServer server, string groupName)
		{
			var result = PostOrNull(server, PageService + "GetSessionsForSessionGroup", new object[] { groupName });
			if (result == null)
			{
				return null;
			}

			return ReadSessions(result.Type == JTokenType.Object ? result["Sessions"] : result);
		}

		/// <summary>
		/// The access sessions of a server of version 5 or later in the group (all machines when none), whose name contains
		/// the filter (or equals it when exact); a $USERNAME in the group filter stands for the display name of the user.
		/// </summary>
		public static List<ScreenConnectSession> GetSessionsListV5(ScreenConnectServer server, string sessionFilter, string groupFilter, bool exactMatch, string userDisplayName)
		{
			var group = string.IsNullOrWhiteSpace(groupFilter) ? AllMachinesGroup : groupFilter.Replace("$USERNAME", userDisplayName ?? string.Empty);
			var result = PostOrNull(server, PageService + "GetHostSessionInfo", new object[] { AccessSessionType, new[] { group }, sessionFilter ?? string.Empty, null, 0 });
			var sessions = result == null ? new List<ScreenConnectSession>() : ReadSessions(result.Type == JTokenType.Object ? result["Sessions"] : result);

			if (!string.IsNullOrEmpty(sessionFilter))
			{
				sessions = sessions.Where(s => exactMatch
					? string.Equals(s.Name, sessionFilter, StringComparison.OrdinalIgnoreCase)
					: (s.Name ?? string.Empty).IndexOf(sessionFilter, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
			}

			return sessions;
		}

		/// <summary>The names of the session groups of a server of version 5 or later (none when it does not answer).</summary>
		public static List<string> GetGroupsListV5(ScreenConnectServer server)
		{
			var groups = new List<string>();
			var result = PostOrNull(server, PageService + "GetSessionGroups", new object[0]);
			if (result == null)
			{
				return groups;
			}

			var items = result.Type == JTokenType.Object ? result["SessionGroups"] ?? result["Groups"] : result;
			if (items is JArray array)
			{
				foreach (var item in array)
				{
					var name = item.Type == JTokenType.String ? item.Value<string>() : (string)item["Name"];
					if (!string.IsNullOrEmpty(name) && !groups.Contains(name))
					{
						groups.Add(name);
					}
				}
			}

			return groups;
		}

		/// <summary>The name the user shows under in the sessions: the one of the entry, else the user of this computer.</summary>
		public static string GetUserDisplayName(string userDisplayName)
		{
			return string.IsNullOrWhiteSpace(userDisplayName) ? Environment.UserName : userDisplayName.Trim();
		}

		private static string NormalizeHost(string host)
		{
			host = host.Trim().TrimEnd('/');
			if (!host.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !host.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				host = "https://" + host;
			}

			return host;
		}

		/// <summary>The major version in the Server header ("ScreenConnect/6.9.21415.7048-..."); 0 when absent.</summary>
		private static int ParseServerVersion(string serverHeader)
		{
			var match = Regex.Match(serverHeader ?? string.Empty, @"ScreenConnect/(\d+)", RegexOptions.IgnoreCase);
			return match.Success ? int.Parse(match.Groups[1].Value) : 0;
		}

		private static HttpWebRequest CreateRequest(ScreenConnectServer server, string url, string method)
		{
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			request.Timeout = 30000;
			if (server.Cookies != null)
			{
				request.CookieContainer = server.Cookies;
			}
			else if (!string.IsNullOrEmpty(server.UserName))
			{
				var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(server.UserName + ":" + (server.Password ?? string.Empty)));
				request.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;
			}

			return request;
		}

		private static JToken Post(ScreenConnectServer server, string service, object[] arguments)
		{
			var request = CreateRequest(server, server.Host + "/" + service, "POST");
			request.ContentType = "application/json";
			var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(arguments));
			request.ContentLength = body.Length;
			using (var stream = request.GetRequestStream())
			{
				stream.Write(body, 0, body.Length);
			}

			using (var response = request.GetResponse())
			using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				var text = reader.ReadToEnd();
				return string.IsNullOrWhiteSpace(text) ? JValue.CreateNull() : JToken.Parse(text);
			}
		}

		private static JToken PostOrNull(ScreenConnectServer server, string service, object[] arguments)
		{
			if (server == null)
			{
				return null;
			}

			try
			{
				return Post(server, service, arguments);
			}
			catch (Exception ex) when (ex is WebException || ex is JsonException || ex is IOException)
			{
				Kernel.LogService?.LogError(ex);
				return null;
			}
		}

		private static List<ScreenConnectSession> ReadSessions(JToken items)
		{
			var sessions = new List<ScreenConnectSession>();
			if (items is JArray array)
			{
				foreach (var item in array.OfType<JObject>())
				{
					sessions.Add(new ScreenConnectSession
					{
						SessionID = (string)item["SessionID"],
						Name = (string)item["Name"],
						GuestMachineName = (string)item["GuestMachineName"],
					});
				}
			}

			return sessions;
		}
	}
}
