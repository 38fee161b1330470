/*
 * Starts native logging from the configured log path, filter and level, and defines a small
 * serializable pair of a data source ID and a serial. InitLog keeps a static flag so that calls
 * after a successful start return early. It converts each string to UTF-8 memory, and that memory
 * is freed as soon as the native init call returns.
 */
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Tie.Shared;

namespace Daldevel.RemoteDesktopManager.Services
{
    [Serializable]
    public class SerialToken
    {
        public SerialToken()
        {
        }

        public Guid DataSourceID { get; set; }

        public String Serial { get; set; }
    }

    public class WaykManager
    {
        #region Fields

        private static bool _isNowLogInitialized;

        #endregion

        #region Public Constructors

        public WaykManager()
        {
        }

        #endregion

        #region Public Methods

        public static void InitLog()
        {
            // Skips when logging is already initialized or no log path is set. A blank path leaves
            // the flag false, so a later call can still start logging.
            if (_isNowLogInitialized || string.IsNullOrWhiteSpace(OptionManager.Options.WaykNowLogPath))
                return;

            if (!System.IO.File.Exists(OptionManager.Options.WaykNowLogPath))
            {
                // Creates an empty log file if none exists, and disposing the returned stream
                // keeps the file from being left open.
                System.IO.File.Create(OptionManager.Options.WaykNowLogPath).Dispose();
            }

            // The path is split into its directory and its file name because the native call takes
            // them separately.
            using (Utf8StringContainer logFilter = OptionManager.Options.WaykNowLogFilter)
            using (Utf8StringContainer logPath = System.IO.Path.GetDirectoryName(OptionManager.Options.WaykNowLogPath))
            using (Utf8StringContainer logFilename = System.IO.Path.GetFileName(OptionManager.Options.WaykNowLogPath))
            {
                NativeNowLog.NowLog_Init((int)OptionManager.Options.WaykNowLogLevel, logFilter, logPath, logFilename);
                // The flag is set only after the native call returns, so if that call throws, the
                // next call tries again.
                _isNowLogInitialized = true;
            }
        }

        #endregion
    }
}
