// ServerCertificate: what the sandboxed FreeRDP helper tells of a server certificate it could not verify.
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
