using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class CyberArkManager
	{
		/// <summary>The session token of the user; null when the vault refuses the sign-in.</summary>
		public static string Login(string url, string path, CyberArkApiVersion apiVersion, CyberArkAuthenticationMode authenticationMode, string username, string password)
		{
			var body = new JObject { ["username"] = username ?? string.Empty, ["password"] = password ?? string.Empty };

			try
			{
				if (apiVersion == CyberArkApiVersion.Api11)
				{
					var response = Post(BuildUrl(url, path, "API/auth/" + GetMethodName(authenticationMode) + "/Logon"), null, body);
					// the API answers with the token as a JSON string
					return string.IsNullOrEmpty(response) ? null : response.Trim().StartsWith("\"", StringComparison.Ordinal) ? JsonConvert.DeserializeObject<string>(response) : response.Trim();
				}

				var legacy = Post(BuildUrl(url, path, "WebServices/auth/Cyberark/CyberArkAuthenticationService.svc/Logon"), null, body);
				return string.IsNullOrEmpty(legacy) ? null : (string)JObject.Parse(legacy)["CyberArkLogonResult"];
			}
			catch (WebException)
			{
				// refused (wrong credentials, no such service) or unreachable
				return null;
			}
		}

		/// <summary>The safes the signed-in user sees; null when the vault does not give them.</summary>
		public static CyberArkSafe[] GetSafes(string url, string path, string token)
		{
			string response;
			try
			{
				response = Get(BuildUrl(url, path, "API/Safes"), token);
			}
			catch (WebException)
			{
				// a vault without the REST API: the legacy service
				try
				{
					response = Get(BuildUrl(url, path, "WebServices/PIMServices.svc/Safes"), token);
				}
				catch (WebException)
				{
					return null;
				}
			}

			if (string.IsNullOrEmpty(response))
			{
				return null;
			}

			var json = JObject.Parse(response);
			var list = (json["value"] ?? json["Safes"] ?? json["GetSafesResult"]) as JArray;
			if (list == null)
			{
				return null;
			}

			var safes = new List<CyberArkSafe>();
			foreach (var item in list.OfType<JObject>())
			{
				var name = (string)(item["safeName"] ?? item["SafeName"]);
				if (string.IsNullOrEmpty(name))
				{
					continue;
				}

				safes.Add(new CyberArkSafe { SafeName = name, Description = (string)(item["description"] ?? item["Description"]) ?? string.Empty });
			}

			return safes.ToArray();
		}

		/// <summary>Ends the session of the token.</summary>
		public static void Logoff(string url, string path, CyberArkApiVersion apiVersion, string token)
		{
			var service = apiVersion == CyberArkApiVersion.Api11
				? "API/Auth/Logoff"
				: "WebServices/auth/Cyberark/CyberArkAuthenticationService.svc/Logoff";

			try
			{
				Post(BuildUrl(url, path, service), token, new JObject());
			}
			catch (WebException)
			{
				// the session ends on the server's timeout anyway
			}
		}

		private static string GetMethodName(CyberArkAuthenticationMode authenticationMode)
		{
			switch (authenticationMode)
			{
				case CyberArkAuthenticationMode.LDAP:
					return "LDAP";
				case CyberArkAuthenticationMode.RADIUS:
					return "RADIUS";
				case CyberArkAuthenticationMode.Windows:
					return "Windows";
				default:
					return "CyberArk";
			}
		}

		private static string BuildUrl(string url, string path, string service)
		{
			var server = (url ?? string.Empty).Trim().TrimEnd('/');
			if (!server.Contains("://"))
			{
				server = "https://" + server;
			}

			var folder = (path ?? string.Empty).Trim().Trim('/');
			return server + "/" + (folder.Length > 0 ? folder + "/" : string.Empty) + service;
		}

		private static string Post(string url, string token, JObject body)
		{
			using (var client = CreateClient(token))
			{
				client.Headers[HttpRequestHeader.ContentType] = "application/json";
				return client.UploadString(url, "POST", body.ToString(Formatting.None));
			}
		}

		private static string Get(string url, string token)
		{
			using (var client = CreateClient(token))
			{
				return client.DownloadString(url);
			}
		}

		private static WebClient CreateClient(string token)
		{
			var client = new WebClient { Encoding = Encoding.UTF8 };
			if (!string.IsNullOrEmpty(token))
			{
				client.Headers[HttpRequestHeader.Authorization] = token;
			}

			return client;
		}
	}
}
