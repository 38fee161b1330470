using System;

namespace Daldevel.RemoteDesktopManager
{
	public class TokenRetrievalFailedException : Exception
	{
		public TokenRetrievalFailedException()
			: base("Unable to retrieve the OneDrive access token")
		{
		}

		public TokenRetrievalFailedException(string message)
			: base(message)
		{
		}
	}
}
