// KeychainCertificate: an identity of the native helper library, its certificate and its private key. The identities
// of this system are the certificates of the user's store that come with their private key (see KeychainHelper).
using System;
using System.Security.Cryptography.X509Certificates;
using Foundation;
using ObjCRuntime;
using Security;

namespace Daldevel.NativeHelper {
	public class KeychainCertificate {
		KeychainCertificate (X509Certificate2 certificate)
		{
			X509Certificate2 = certificate;
			Certificate = new SecCertificate (certificate);
			var key = certificate.HasPrivateKey ? certificate.GetRSAPrivateKey () : null;
			PrivateKey = key != null ? NSObjectBox.Box (key) : null;
		}

		public SecCertificate Certificate { get; private set; }

		/// <summary>The private key; its handle is what KeychainHelper.DecryptData takes.</summary>
		public NSObject PrivateKey { get; private set; }

		public X509Certificate2 X509Certificate2 { get; private set; }

		/// <summary>The certificate of the identity (the handle of one of KeychainHelper.AllIdentitites); null if it is none.</summary>
		public static KeychainCertificate FromIdentity (IntPtr identity)
		{
			var certificate = (Runtime.GetNSObject (identity) as NSObjectBox)?.Value as X509Certificate2;
			return certificate != null ? new KeychainCertificate (certificate) : null;
		}

		/// <summary>The identity whose certificate has the thumbprint; null when there is none.</summary>
		public static KeychainCertificate FromThumbprint (string thumbprint)
		{
			if (string.IsNullOrEmpty (thumbprint))
				return null;

			foreach (var identity in KeychainHelper.AllIdentitites) {
				var certificate = (identity as NSObjectBox)?.Value as X509Certificate2;
				if (certificate != null && string.Equals (certificate.Thumbprint, thumbprint.Replace (" ", string.Empty), StringComparison.OrdinalIgnoreCase))
					return new KeychainCertificate (certificate);
			}

			return null;
		}
	}
}
