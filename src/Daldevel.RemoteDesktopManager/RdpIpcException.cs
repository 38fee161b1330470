using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public class RdpIpcException : Exception
	{
		public RdpIpcException(NSException exception)
			: base(exception == null ? "The remote desktop helper did not answer." : (exception.Reason ?? exception.Name ?? "The remote desktop helper failed."))
		{
		}
	}
}
