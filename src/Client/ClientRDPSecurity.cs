namespace Client
{
	public static class ClientRDPSecurity
	{
		/// <summary>Connect without warning when the server cannot be authenticated.</summary>
		public const uint RDPAuthenticationNotDemanded = 0;

		/// <summary>Do not connect when the server cannot be authenticated.</summary>
		public const uint RDPAuthenticationDemanded = 1;

		/// <summary>Warn, then let the user connect, when the server cannot be authenticated.</summary>
		public const uint RDPAuthenticationAttempted = 2;
	}
}
