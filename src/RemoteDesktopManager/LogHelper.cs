using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager
{
    public static class LogHelper
    {
        public static void LogException(Exception exception)
        {
            LogManager.LogSilentError(exception);
        }
    }
}
