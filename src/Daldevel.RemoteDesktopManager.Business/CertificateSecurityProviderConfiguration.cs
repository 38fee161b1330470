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
