// Writes to the application's log the errors that a view catches and goes on from.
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
