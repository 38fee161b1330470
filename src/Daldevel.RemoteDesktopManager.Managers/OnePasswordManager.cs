using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json.Linq;
using OnePassword;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class OnePasswordManager
	{
		private const string Tool = "op";

		private static string session;
		private static Account account;
		private static Vault[] vaults = new Vault[0];

		/// <summary>The vaults of the signed-in account.</summary>
		public static Vault[] Vaults
		{
			get { return vaults; }
		}

		/// <summary>The items of the vault of that name.</summary>
		public static Keychain GetKeyChain(string databaseName)
		{
			var keychain = new Keychain(databaseName);
			if (string.IsNullOrEmpty(databaseName))
			{
				return keychain;
			}

			var json = CommandLineTool.Run(Tool, "item list --vault " + Quote(databaseName) + " --format json" + SessionArgument());
			if (json == null)
			{
				return keychain;
			}

			foreach (var item in JArray.Parse(json))
			{
				keychain.Items.Add(new KeychainItem { Uuid = (string)item["id"], Title = (string)item["title"] });
			}

			return keychain;
		}

		/// <summary>The items of the vault, the account being signed in with the password first when it has no session.</summary>
		public static Keychain GetKeyChain(string databaseName, string password)
		{
			if (session == null && !string.IsNullOrEmpty(password))
			{
				session = Trim(CommandLineTool.Run(Tool, "signin --raw", password));
			}

			return GetKeyChain(databaseName);
		}

		public static Keychain GetKeyChain(CredentialsConnection credentialsConnection)
		{
			return credentialsConnection == null ? new Keychain(string.Empty) : GetKeyChain(credentialsConnection.OnePasswordDatabase, credentialsConnection.OnePasswordDatabasePassword);
		}

		/// <summary>The item the user picks for the credential entry; null when cancelled.</summary>
		public static KeychainItem SelectOnePasswordEntry(CredentialsConnection credentialConnection)
		{
			if (Kernel.UIService == null)
			{
				return null;
			}

			var result = Kernel.UIService.ShowSelectOnePasswordEntry(credentialConnection);
			return result == null || result.Canceled ? null : new KeychainItem { Uuid = result.UuId, Title = result.Name };
		}

		/// <summary>Signs in to the 1Password account at the address and reads its vaults; false when the sign-in fails.</summary>
		public static bool Initialize(string username, string password, string accountKey, string uuid, string url)
		{
			if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(url))
			{
				return false;
			}

			var address = new Uri(url.Contains("://") ? url : "https://" + url).Host;
			var token = Trim(CommandLineTool.Run(Tool, "account add --address " + Quote(address) + " --email " + Quote(username) + " --secret-key " + Quote(accountKey ?? string.Empty) + " --signin --raw", password));
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}

			session = token;
			account = new Account { Uuid = uuid, Name = username, Email = username, Url = url };

			var json = CommandLineTool.Run(Tool, "vault list --format json" + SessionArgument());
			vaults = json == null
				? new Vault[0]
				: JArray.Parse(json).Select(v => new Vault { Uuid = (string)v["id"], Name = (string)v["name"], Account = account }).ToArray();

			return true;
		}

		public static bool Initialize(string username, string password, string accountKey, string uuid, OnePasswordWebEndpoint endpoint)
		{
			return Initialize(username, password, accountKey, uuid, Address(endpoint));
		}

		private static string Address(OnePasswordWebEndpoint endpoint)
		{
			switch (endpoint)
			{
				case OnePasswordWebEndpoint.OnePasswordCa:
					return "https://my.1password.ca";
				case OnePasswordWebEndpoint.OnePasswordEu:
					return "https://my.1password.eu";
				default:
					return "https://my.1password.com";
			}
		}

		private static string SessionArgument()
		{
			return string.IsNullOrEmpty(session) ? string.Empty : " --session " + Quote(session);
		}

		private static string Trim(string value)
		{
			return value == null ? null : value.Trim();
		}

		private static string Quote(string value)
		{
			return "\"" + value.Replace("\"", "\\\"") + "\"";
		}
	}
}
