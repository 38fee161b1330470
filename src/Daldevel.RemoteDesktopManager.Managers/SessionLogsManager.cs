using System.IO;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SessionLogsManager
	{
		private const string LogExtension = ".log";
		private const string RecordingExtension = ".rec";

		/// <summary>The name of the log file of the entry's sessions (its ID); empty for no entry.</summary>
		public static string GetLogFileName(Connection connection)
		{
			return connection == null ? string.Empty : connection.ID.ToString("N") + LogExtension;
		}

		public static string GetLogFilePath(Connection connection)
		{
			var name = GetLogFileName(connection);
			return string.IsNullOrEmpty(name) ? string.Empty : Path.Combine(FileManager.CurrentDataSourceSessionLogsDirectory, name);
		}

		public static string GetRecordingFilePath(Connection connection)
		{
			return connection == null ? string.Empty : Path.Combine(FileManager.CurrentDataSourceSessionLogsDirectory, connection.ID.ToString("N") + RecordingExtension);
		}

		/// <summary>Removes the log of the entry's last session, before a new one starts.</summary>
		public static void DeleteLogFile(Connection connection)
		{
			DeleteFile(GetLogFilePath(connection));
		}

		/// <summary>Removes the recording of the entry's last session, before a new one starts.</summary>
		public static void DeleteRecordingFile(Connection connection)
		{
			DeleteFile(GetRecordingFilePath(connection));
		}

		/// <summary>Shows the folder of the session logs in the file browser.</summary>
		public static void ShowSessionLogsWindow()
		{
			var directory = FileManager.CurrentDataSourceSessionLogsDirectory;
			if (!NSWorkspace.SharedWorkspace.OpenFile(directory))
			{
				Kernel.UIService.ShowMessage(directory);
			}
		}

		private static void DeleteFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return;
			}

			try
			{
				File.Delete(path);
			}
			catch (IOException ex)
			{
				LogManager.LogSilentError(ex);
			}
			catch (System.UnauthorizedAccessException ex)
			{
				LogManager.LogSilentError(ex);
			}
		}
	}
}
