using System;
using System.Security.Cryptography;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class SharedPasswordSecurityProviderLegacy : BaseSecurityProvider
	{
		public const string ProviderName = "SharedPasswordLegacy";

		public override string Name => ProviderName;

		/// <summary>
		/// The prepared passphrase (see PreparePassphrase) this provider encrypts with; when null, the one kept on this device.
		/// </summary>
		public string Passphrase { get; set; }

		/// <summary>
		/// The encryption key made from a passphrase as entered: the Base64 SHA-256 of its UTF-8 bytes.
		/// </summary>
		public static string PreparePassphrase(string passphrase)
		{
			using (var sha = SHA256.Create())
			{
				return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(passphrase ?? string.Empty)));
			}
		}

		/// <summary>
		/// The stamp stored in the data source's configuration: a salted hash of the prepared passphrase.
		/// </summary>
		public static string CreateStamp(string passphrase)
		{
			return AdvancedEncryptionManager.HashPassword(PreparePassphrase(passphrase));
		}

		/// <summary>
		/// True when the prepared passphrase is the one the stamp was made from.
		/// </summary>
		public static bool Validate(string stamp, string preparedPassphrase)
		{
			return AdvancedEncryptionManager.VerifyHashedPassword(stamp, preparedPassphrase);
		}

		/// <summary>
		/// Keeps the prepared passphrase of the data source on this device, for the current user.
		/// </summary>
		public static void SaveKeyData(IConnectionDataSource dataSource, string passphrase)
		{
			SecurityProviderKeyStore.Save(dataSource, ProviderName, PreparePassphrase(passphrase), false);
		}

		protected override string GetKey(BaseConnectionDataSource dataSource)
		{
			return Passphrase ?? SecurityProviderKeyStore.Load(dataSource, ProviderName);
		}
	}
}
