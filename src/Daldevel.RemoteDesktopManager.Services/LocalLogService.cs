/*
 * Implements ILocalLogService by passing the log type and message straight to the static
 * LocalLogManager.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LocalLogService : ILocalLogService
    {
        public LocalLogService()
        {            
        }

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public void InsertLog(LocalLogType logType, string logMessage)
		{
            LocalLogManager.InsertLog(logType, logMessage);
        }
    }
}
