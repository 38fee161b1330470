using System;
using Security;

namespace Daldevel.FreeRDP
{
	public class OnX509CertificateValidateEventArgs : EventArgs
	{
		public OnX509CertificateValidateEventArgs(string sessionHost, int port, SecTrust certificateTrust)
		{
			SessionHost = sessionHost;
			Port = port;
			CertificateTrust = certificateTrust;
		}

		public string SessionHost { get; private set; }

		public int Port { get; private set; }

		public SecTrust CertificateTrust { get; private set; }

		/// <summary>The handler trusts the certificate.</summary>
		public bool IsValid { get; set; }
	}
}
