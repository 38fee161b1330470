using System;
using Daldevel.NativeHelper;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class KeychainManager
	{
		/// <summary>The identity whose certificate has the thumbprint; null when there is none.</summary>
		public static KeychainCertificate FindCertificate(string thumbprint)
		{
			return KeychainCertificate.FromThumbprint(thumbprint);
		}

		public static bool IsCertificateHasPrivateKey(string thumbprint)
		{
			var certificate = FindCertificate(thumbprint);
			return certificate != null && certificate.PrivateKey != null;
		}

		/// <summary>The certificate is there and in its validity period.</summary>
		public static bool IsValidateCertificate(string thumbprint)
		{
			var certificate = FindCertificate(thumbprint);
			if (certificate == null || certificate.X509Certificate2 == null)
			{
				return false;
			}

			var now = DateTime.Now;
			return certificate.X509Certificate2.NotBefore <= now && now <= certificate.X509Certificate2.NotAfter;
		}
	}
}
