using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class CertificateSecurityProvider : BaseSecurityProvider
	{
		public const string ProviderName = "Certificate";

		public override string Name => ProviderName;

		public CertificateSecurityProviderConfiguration Configuration { get; set; }

		/// <summary>
		/// The key this provider encrypts with (Base64); when null, it is decrypted from the configuration's hash.
		/// </summary>
		public SecureString SecureKey { get; set; }

		/// <summary>
		/// The certificate the configuration names by thumbprint, in the current user's or the machine's personal store.
		/// </summary>
		public static X509Certificate2 FindCertificate(CertificateSecurityProviderConfiguration configuration)
		{
			if (configuration == null || string.IsNullOrEmpty(configuration.Thumbprint))
			{
				return null;
			}

			foreach (var location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
			{
				var store = new X509Store(StoreName.My, location);
				try
				{
					store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
					var found = store.Certificates.Find(X509FindType.FindByThumbprint, configuration.Thumbprint, false);
					if (found.Count > 0)
					{
						return found[0];
					}
				}
				catch (CryptographicException)
				{
				}
				finally
				{
					store.Close();
				}
			}

			return null;
		}

		/// <summary>
		/// The key encrypted with the certificate's public key (RSA, OAEP padding), in Base64.
		/// </summary>
		public static string EncryptHash(byte[] key, X509Certificate2 certificate)
		{
			using (var rsa = certificate.GetRSAPublicKey())
			{
				return Convert.ToBase64String(rsa.Encrypt(key, RSAEncryptionPadding.OaepSHA1));
			}
		}

		protected override string GetKey(BaseConnectionDataSource dataSource)
		{
			if (SecureKey != null)
			{
				return StringUtils.FromSecureString(SecureKey);
			}

			var certificate = FindCertificate(Configuration);
			if (certificate == null || !certificate.HasPrivateKey || string.IsNullOrEmpty(Configuration.Hash))
			{
				return null;
			}

			using (var rsa = certificate.GetRSAPrivateKey())
			{
				var key = rsa.Decrypt(Convert.FromBase64String(Configuration.Hash), RSAEncryptionPadding.OaepSHA1);
				SecureKey = StringUtils.ToSecureString(Convert.ToBase64String(key));
				return Convert.ToBase64String(key);
			}
		}
	}
}
