using System;
using System.Net;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class HttpBrowserLinkerManager
	{
		private static HttpListener listener;

		public static bool IsStarted
		{
			get { return listener != null; }
		}

		public static void Stop()
		{
			var current = listener;
			listener = null;
			if (current == null)
				return;

			try
			{
				current.Close();
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
			}
		}
	}
}
