// The configuration of the certificate security provider, saved with the data source: the thumbprint of the
// certificate (in the keychain) and the key of the data source encrypted with it.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class CertificateSecurityProviderConfiguration
	{
		public string Thumbprint { get; set; } = string.Empty;

		public string Hash { get; set; } = string.Empty;
	}
}
