using System;
using Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class KeychainManager
	{
		private const char SaltSeparator = '\n';

		public static byte[] LoadByteArrayFromKeychain(string serviceName, string accountName)
		{
			byte[] bytes;
			return SecKeyChain.FindGenericPassword(serviceName, accountName, out bytes) == SecStatusCode.Success ? bytes : null;
		}

		/// <summary>Writes the bytes under the service and account, replacing what was there.</summary>
		public static bool SaveByteArrayToKeychain(string serviceName, string accountName, byte[] bytes)
		{
			SecKeyChain.Remove(new SecRecord(SecKind.GenericPassword) { Service = serviceName, Account = accountName });
			if (bytes == null)
			{
				return true;
			}

			return SecKeyChain.AddGenericPassword(serviceName, accountName, bytes) == SecStatusCode.Success;
		}

		/// <summary>The object saved by SaveObjectToEncryptedKeychainPassword; default when there is none or it can't be read.</summary>
		public static T LoadObjectFromEncryptedKeychainPassword<T>(string serviceName, string accountName, string machineName = null)
		{
			var bytes = LoadByteArrayFromKeychain(serviceName, accountName);
			if (bytes == null)
			{
				return default(T);
			}

			try
			{
				var stored = System.Text.Encoding.UTF8.GetString(bytes);
				int separator = stored.IndexOf(SaltSeparator);
				var salt = separator >= 0 ? stored.Substring(0, separator) : string.Empty;
				var cipherText = separator >= 0 ? stored.Substring(separator + 1) : stored;
				var text = EncryptionManager.DecryptWithSalt(cipherText, PassPhrase(serviceName, accountName, machineName), salt);
				return SerializationManager.LoadObjectFromString<T>(text);
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
				return default(T);
			}
		}

		public static bool SaveObjectToEncryptedKeychainPassword(string serviceName, string accountName, object value, string salt)
		{
			salt = salt ?? string.Empty;
			var text = SerializationManager.SaveObjectToString(value);
			var stored = salt + SaltSeparator + EncryptionManager.EncryptWithSalt(text, PassPhrase(serviceName, accountName, null), salt);
			return SaveByteArrayToKeychain(serviceName, accountName, System.Text.Encoding.UTF8.GetBytes(stored));
		}

		private static string PassPhrase(string serviceName, string accountName, string machineName)
		{
			return (machineName ?? Environment.MachineName) + "|" + serviceName + "|" + accountName;
		}
	}
}
