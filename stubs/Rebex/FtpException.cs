// Stands in for Rebex (a paid library, not used here): Rebex.Net.FtpException, the error of an FTP transfer.
using System;

namespace Rebex.Net
{
	public class FtpException : Exception
	{
		public FtpException(string message)
			: base(message)
		{
		}

		public FtpException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
