using System;
using System.IO;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class LogManager
	{
		private static readonly object sync = new object();

		private static void Write(string fileName, string kind, string message)
		{
			var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, kind, message, Environment.NewLine);

			try
			{
				lock (sync)
				{
					File.AppendAllText(fileName, line, Encoding.UTF8);
				}
			}
			catch (IOException)
			{
				Console.Error.Write(line);
			}
			catch (UnauthorizedAccessException)
			{
				Console.Error.Write(line);
			}
		}

		private static bool IsDebugLevel(DebugLevel level)
		{
			var options = OptionManager.Options;
			return options != null && options.IsDebugLevel(level);
		}

		public static bool LogDebug(string message, DebugLevel level = DebugLevel.Debug)
		{
			if (!IsDebugLevel(level))
				return false;

			Write(FileManager.LogFileName, "Debug", message);
			return true;
		}

		public static bool LogDebug(Exception exception, DebugLevel level = DebugLevel.Debug)
		{
			return exception != null && LogDebug(exception.ToString(), level);
		}

		/// <summary>A debug line that carries, when asked, the stack where it was written.</summary>
		public static bool LogDebug(string message, DebugLevel level, bool includeStackTrace)
		{
			return LogDebug(includeStackTrace ? message + Environment.NewLine + Environment.StackTrace : message, level);
		}

		/// <summary>An exception as a debug line: its message, or all of it with the stack trace.</summary>
		public static bool LogDebug(Exception exception, bool includeStackTrace)
		{
			return exception != null && LogDebug(includeStackTrace ? exception.ToString() : exception.GetType().Name + ": " + exception.Message, DebugLevel.Debug);
		}

		public static bool LogInfo(params string[] messages)
		{
			Write(FileManager.LogFileName, "Info", string.Join(" ", messages));
			return true;
		}

		public static bool LogSilentError(string message)
		{
			Write(FileManager.LogFileName, "Error", message);
			return true;
		}

		public static bool LogSilentError(this Exception exception)
		{
			return exception != null && LogSilentError(exception.ToString());
		}

		public static bool LogSilentErrorWithoutErrorHandling(Exception exception)
		{
			return LogSilentError(exception);
		}

		public static bool LogError(string message)
		{
			return LogSilentError(message);
		}

		// Returns true when the error is handled and the user need not see it.
		public static bool LogError(Exception exception)
		{
			if (exception == null)
				return true;

			LogSilentError(exception);
			return ErrorManager.HandleError(exception);
		}

		// An error that no handler knows is shown to the user.
		public static bool HandleException(Exception exception)
		{
			if (ErrorManager.HandleError(exception))
				return true;

			Kernel.UIService?.ShowErrorMessage(exception.Message);
			return true;
		}

		public static void LogToFile(string fileName, string message)
		{
			if (string.IsNullOrEmpty(fileName))
				return;

			Write(fileName, "Info", message);
		}

		private static void LogConnection(Connection connection, string action, string message = null)
		{
			var name = connection == null ? string.Empty : string.Format("{0} ({1})", connection.Name, connection.ID);
			Write(FileManager.ConnectionLogFileName, action, string.IsNullOrEmpty(message) ? name : name + ": " + message);
		}

		public static void LogConnectionInformation(Connection connection, string message)
		{
			LogConnection(connection, "Information", message);
		}

		public static void LogConnectionOpened(LogConnectionOpenedInfo info)
		{
			Write(FileManager.ConnectionLogFileName, "Opened", Convert.ToString(info));
		}

		public static void LogConnectionClosedManual(Guid connectionID)
		{
			Write(FileManager.ConnectionLogFileName, "Closed", connectionID.ToString());
		}

		public static void LogConnectionDeleted(Connection connection)
		{
			LogConnection(connection, "Deleted");
		}

		public static void LogConnectionCheckedIn(Connection connection)
		{
			LogConnection(connection, "CheckedIn");
		}

		public static void LogConnectionCheckedOut(Connection connection, string comment, DateTime? expirationDate)
		{
			LogConnection(connection, "CheckedOut", expirationDate.HasValue ? string.Format("{0} (until {1:u})", comment, expirationDate.Value) : comment);
		}

		public static void LogConnectionPropertiesViewed(Connection connection)
		{
			LogConnection(connection, "PropertiesViewed");
		}

		public static void LogConnectionShortcutAdded(Connection connection)
		{
			LogConnection(connection, "ShortcutAdded");
		}

		public static void LogConnectionShortcutDeleted(Connection connection)
		{
			LogConnection(connection, "ShortcutDeleted");
		}

		public static void LogDocumentUpdated(Connection connection)
		{
			LogConnection(connection, "DocumentUpdated");
		}

		public static void LogConnectionViewed(Connection connection, string uiName, string message, ConnectionLogMessage logMessage)
		{
			LogConnection(connection, "Viewed " + logMessage, string.IsNullOrEmpty(message) ? uiName : uiName + " " + message);
		}

		public static void LogMacroScriptToolExecution(Connection connection, Connection sessionTool)
		{
			LogConnection(connection, "MacroScriptTool", sessionTool == null ? null : sessionTool.Name);
		}
	}
}
