using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class Log
	{
		public static void Error(Exception exception)
		{
			LogManager.LogError(exception);
		}

		public static void Error(string message)
		{
			LogManager.LogError(message);
		}
	}
}
