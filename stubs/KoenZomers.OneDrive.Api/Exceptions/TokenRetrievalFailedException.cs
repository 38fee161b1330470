// No OneDrive token could be had (no refresh token kept, or the sign-in was refused): the account must be signed in again.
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
