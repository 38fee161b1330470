using System;
using System.Globalization;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
	public static class NativeCrashReporter
	{
		private static bool enabled;

		private static string ReportDirectory
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "CrashReports"); }
		}

		public static void Enable()
		{
			if (enabled)
			{
				return;
			}

			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
			enabled = true;
		}

		public static void Disable()
		{
			if (!enabled)
			{
				return;
			}

			AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
			enabled = false;
		}

		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				Directory.CreateDirectory(ReportDirectory);
				var fileName = Path.Combine(ReportDirectory, "Crash-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + ".log");
				File.WriteAllText(fileName, string.Format(CultureInfo.InvariantCulture, "{0:o}{1}Terminating: {2}{1}{3}", DateTime.Now, Environment.NewLine, e.IsTerminating, e.ExceptionObject));
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}
	}
}
