using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class DashlaneHelper
	{
		private const string LatestBackupUrl = "https://ws1.dashlane.com/12/backup/latest";
		private const string SendTokenUrl = "https://ws1.dashlane.com/6/authentication/sendtoken";
		private const string RegisterUkiUrl = "https://ws1.dashlane.com/6/authentication/registeruki";
		private const int KeyIterations = 10204;

		private static readonly object CacheLock = new object();
		private static DashlaneAccount[] cachedAccounts = new DashlaneAccount[0];

		#region UKI

		/// <summary>
		/// The UKI the Dashlane application of this computer registered for the account, read from its local settings
		/// (decrypted with the master password); null when there is none or it cannot be read.
		/// </summary>
		public static string GetUKIFromSettings(string username, string password)
		{
			foreach (var path in GetLocalSettingsPaths(username))
			{
				if (!File.Exists(path))
				{
					continue;
				}

				try
				{
					var xml = DecryptBlob(File.ReadAllBytes(path), password);
					var uki = FindDataItem(xml, "uki");
					if (!string.IsNullOrEmpty(uki))
					{
						return uki;
					}
				}
				catch (Exception)
				{
					// a wrong master password or another format: try the next place
				}
			}

			return null;
		}

		/// <summary>
		/// Registers this computer with Dashlane: Dashlane emails a code to the account, the user types it, and the new
		/// UKI is registered with it. The UKI, or null when canceled or refused.
		/// </summary>
		public static string GenerateNewUKI(string username)
		{
			if (string.IsNullOrEmpty(username))
			{
				return null;
			}

			try
			{
				if (!IsSuccess(Post(SendTokenUrl, new NameValueCollection { { "login", username } })))
				{
					return null;
				}

				var code = Kernel.UIService.ShowDashlaneUKIValidationCodeView();
				if (string.IsNullOrEmpty(code))
				{
					return null;
				}

				var uki = CreateUki();
				var registered = Post(RegisterUkiUrl, new NameValueCollection
				{
					{ "devicename", Environment.MachineName },
					{ "login", username },
					{ "platform", "webaccess" },
					{ "temporary", "0" },
					{ "token", code.Trim() },
					{ "uki", uki }
				});

				return IsSuccess(registered) ? uki : null;
			}
			catch (WebException ex)
			{
				Kernel.LogService.LogSilentError(ex);
				return null;
			}
		}

		private static string CreateUki()
		{
			var bytes = new byte[16];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(bytes);
			}

			var unixTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant() + "-webaccess-" + unixTime;
		}

		private static IEnumerable<string> GetLocalSettingsPaths(string username)
		{
			var home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var roots = new[]
			{
				Path.Combine(home, "Library", "Application Support", "Dashlane", "profiles"),
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dashlane", "profiles")
			};

			foreach (var root in roots)
			{
				yield return Path.Combine(root, username, "Settings", "localSettings.aes");
				yield return Path.Combine(root, username, "Data", "localSettings.aes");
			}
		}

		#endregion

		#region Vault

		/// <summary>Lets the user pick an entry of the vault; null when canceled.</summary>
		public static DashlaneAccount BrowseVault(string username, string password, string uki)
		{
			return Kernel.UIService.SelectDashlaneEntry(username, password, uki);
		}

		/// <summary>Downloads and decrypts the vault; its accounts replace those of the cache.</summary>
		public static void RefreshAccounts(string username, string password, string uki)
		{
			var response = Post(LatestBackupUrl, new NameValueCollection
			{
				{ "login", username },
				{ "lock", "nolock" },
				{ "timestamp", "1" },
				{ "sharingTimestamp", "0" },
				{ "uki", uki }
			});

			var json = JObject.Parse(response);
			var error = json["error"];
			if (error != null)
			{
				throw new InvalidOperationException((string)error["message"] ?? error.ToString());
			}

			var accounts = new Dictionary<string, DashlaneAccount>();
			var ordered = new List<string>();

			var fullBackup = (string)json["fullBackupFile"];
			if (!string.IsNullOrEmpty(fullBackup))
			{
				foreach (var account in ParseAccounts(DecryptBlob(Convert.FromBase64String(fullBackup), password)))
				{
					Put(accounts, ordered, account);
				}
			}

			foreach (var transaction in (json["transactionList"] as JArray ?? new JArray()).OfType<JObject>())
			{
				if (!string.Equals((string)transaction["type"], "AUTHENTIFIANT", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}

				var action = (string)transaction["action"];
				if (string.Equals(action, "BACKUP_EDIT", StringComparison.OrdinalIgnoreCase))
				{
					var content = (string)transaction["content"];
					if (!string.IsNullOrEmpty(content))
					{
						foreach (var account in ParseAccounts(DecryptBlob(Convert.FromBase64String(content), password)))
						{
							Put(accounts, ordered, account);
						}
					}
				}
				else if (string.Equals(action, "BACKUP_REMOVE", StringComparison.OrdinalIgnoreCase))
				{
					var id = (string)transaction["identifier"];
					if (id != null && accounts.Remove(id))
					{
						ordered.Remove(id);
					}
				}
			}

			lock (CacheLock)
			{
				cachedAccounts = ordered.Select(id => accounts[id]).ToArray();
			}
		}

		/// <summary>The accounts read by the last RefreshAccounts.</summary>
		public static DashlaneAccount[] GetAccountsFromCache()
		{
			lock (CacheLock)
			{
				return cachedAccounts.ToArray();
			}
		}

		private static void Put(Dictionary<string, DashlaneAccount> accounts, List<string> ordered, DashlaneAccount account)
		{
			var id = string.IsNullOrEmpty(account.Id) ? Guid.NewGuid().ToString() : account.Id;
			if (!accounts.ContainsKey(id))
			{
				ordered.Add(id);
			}

			accounts[id] = account;
		}

		private static IEnumerable<DashlaneAccount> ParseAccounts(string xml)
		{
			var document = new XmlDocument();
			document.LoadXml(xml);

			foreach (XmlElement item in document.GetElementsByTagName("KWAuthentifiant"))
			{
				yield return new DashlaneAccount
				{
					Id = GetDataItem(item, "Id"),
					Name = GetDataItem(item, "Title"),
					Login = GetDataItem(item, "Login"),
					Password = GetDataItem(item, "Password"),
					Url = GetDataItem(item, "Url"),
					Note = GetDataItem(item, "Note")
				};
			}
		}

		private static string GetDataItem(XmlElement item, string key)
		{
			foreach (XmlElement data in item.GetElementsByTagName("KWDataItem"))
			{
				if (string.Equals(data.GetAttribute("key"), key, StringComparison.OrdinalIgnoreCase))
				{
					return data.InnerText ?? string.Empty;
				}
			}

			return string.Empty;
		}

		private static string FindDataItem(string xml, string key)
		{
			var document = new XmlDocument();
			document.LoadXml(xml);

			foreach (XmlElement data in document.GetElementsByTagName("KWDataItem"))
			{
				if (string.Equals(data.GetAttribute("key"), key, StringComparison.OrdinalIgnoreCase))
				{
					return data.InnerText;
				}
			}

			return null;
		}

		#endregion

		#region Decryption

		/// <summary>
		/// A Dashlane blob: 32 bytes of salt, then either "KWC3" and the compressed data encrypted with the key itself,
		/// or the data encrypted with a key derived from it (5 rounds). The key is PBKDF2-SHA1 of the master password.
		/// </summary>
		private static string DecryptBlob(byte[] blob, string password)
		{
			if (blob == null || blob.Length < 33)
			{
				throw new InvalidDataException("The Dashlane data is too short.");
			}

			var salt = blob.Take(32).ToArray();
			var isKwc3 = blob.Length >= 36 && Encoding.ASCII.GetString(blob, 32, 4) == "KWC3";
			var cipherText = blob.Skip(isKwc3 ? 36 : 32).ToArray();

			byte[] key;
			using (var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, KeyIterations))
			{
				key = pbkdf2.GetBytes(32);
			}

			byte[] derivedKey;
			byte[] iv;
			DeriveKeyAndIv(key, salt, isKwc3 ? 1 : 5, out derivedKey, out iv);

			byte[] plain;
			using (var aes = Aes.Create())
			{
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.Key = isKwc3 ? key : derivedKey;
				aes.IV = iv;

				using (var decryptor = aes.CreateDecryptor())
				{
					plain = decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length);
				}
			}

			if (isKwc3)
			{
				// 4 bytes of length, then a zlib stream: its 2 header bytes, then raw deflate
				using (var input = new MemoryStream(plain, 6, plain.Length - 6))
				using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
				using (var output = new MemoryStream())
				{
					deflate.CopyTo(output);
					plain = output.ToArray();
				}
			}

			return Encoding.UTF8.GetString(plain);
		}

		/// <summary>OpenSSL's EVP_BytesToKey with SHA-1: the AES key and IV from the key and the first 8 bytes of the salt.</summary>
		private static void DeriveKeyAndIv(byte[] key, byte[] salt, int iterations, out byte[] derivedKey, out byte[] iv)
		{
			var saltyKey = key.Concat(salt.Take(8)).ToArray();
			var last = new byte[0];
			var joined = new List<byte>();

			using (var sha = SHA1.Create())
			{
				for (var i = 0; i < 3; i++)
				{
					var bytes = sha.ComputeHash(last.Concat(saltyKey).ToArray());
					for (var j = 1; j < iterations; j++)
					{
						bytes = sha.ComputeHash(bytes);
					}

					last = bytes;
					joined.AddRange(bytes);
				}
			}

			derivedKey = joined.Take(32).ToArray();
			iv = joined.Skip(32).Take(16).ToArray();
		}

		#endregion

		#region Web service

		private static string Post(string url, NameValueCollection values)
		{
			using (var client = new WebClient { Encoding = Encoding.UTF8 })
			{
				return Encoding.UTF8.GetString(client.UploadValues(url, "POST", values));
			}
		}

		private static bool IsSuccess(string response)
		{
			return response != null && response.Trim().Trim('"').Equals("SUCCESS", StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}
}
