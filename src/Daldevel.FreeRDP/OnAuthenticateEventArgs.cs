using System;

namespace Daldevel.FreeRDP
{
	public class OnAuthenticateEventArgs : EventArgs
	{
		public OnAuthenticateEventArgs(string serverHostname, string username, string domain, bool authenticateGateway)
		{
			ServerHostname = serverHostname;
			Username = username;
			Domain = domain;
			AuthenticateGateway = authenticateGateway;
		}

		/// <summary>The host that asks: the server, or the gateway when <see cref="AuthenticateGateway"/>.</summary>
		public string ServerHostname { get; private set; }

		public bool AuthenticateGateway { get; private set; }

		public string Username { get; set; }

		public string Domain { get; set; }

		public string Password { get; set; }

		/// <summary>The handler gave credentials: the client connects with them; else it gives up.</summary>
		public bool Authenticate { get; set; }
	}
}
