using System;

namespace Daldevel.FreeRDP
{
	public class OnCertificateValidateEventArgs : EventArgs
	{
		public OnCertificateValidateEventArgs(string subject, string issuer, string certificateFingerprint)
		{
			Subject = subject;
			Issuer = issuer;
			CertificateFingerprint = certificateFingerprint;
		}

		public string Subject { get; private set; }

		public string Issuer { get; private set; }

		public string CertificateFingerprint { get; private set; }

		/// <summary>The handler trusts the certificate.</summary>
		public bool IsValid { get; set; }
	}
}
