namespace Daldevel.FreeRDP
{
	public class ServerCertificate
	{
		public ServerCertificate(string subject, string issuer, string fingerprint)
		{
			Subject = subject;
			Issuer = issuer;
			Fingerprint = fingerprint;
		}

		public string Subject { get; private set; }

		public string Issuer { get; private set; }

		public string Fingerprint { get; private set; }
	}
}
