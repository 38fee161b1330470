using Foundation;

namespace Daldevel.FreeRDP
{
	[Register("ServerCredential")]
	public class ServerCredential : NSObject
	{
		public ServerCredential(string host, string domain, string username, string password)
		{
			Host = host;
			Domain = domain;
			Username = username;
			Password = password;
		}

		[Export("host")]
		public string Host { get; set; }

		[Export("domain")]
		public string Domain { get; set; }

		[Export("username")]
		public string Username { get; set; }

		[Export("password")]
		public string Password { get; set; }
	}
}
