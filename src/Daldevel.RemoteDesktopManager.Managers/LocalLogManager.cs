using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager
{
	public enum LocalLogType
	{
		Information,
		Error,
	}
}

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class LocalLogManager
	{
		private static readonly object sync = new object();

		public static string LocalLogFileName
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "LocalLog.log"); }
		}

		public static void InsertLog(LocalLogType logType, string logMessage)
		{
			var line = string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}{3}", DateTime.Now, logType, logMessage, Environment.NewLine);

			lock (sync)
			{
				File.AppendAllText(LocalLogFileName, line);
			}
		}
	}
}
