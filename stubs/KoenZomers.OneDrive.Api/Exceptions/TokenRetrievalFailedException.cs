// Stands in for KoenZomers.OneDrive.Api's TokenRetrievalFailedException: no token could be had (none kept, or the sign-in was refused).
using System;

namespace KoenZomers.OneDrive.Api.Exceptions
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
