using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class LogService : ILogService, IService
	{
		public string ServiceName
		{
			get { return "Log Service"; }
		}

		public bool LogDebug(string message, DebugLevel level = DebugLevel.Debug)
		{
			return LogManager.LogDebug(message, level);
		}

		public bool LogDebug(Exception exception, DebugLevel level = DebugLevel.Debug)
		{
			return LogManager.LogDebug(exception, level);
		}

		public bool LogInfo(params string[] messages)
		{
			return LogManager.LogInfo(messages);
		}

		public bool LogSilentError(string message)
		{
			return LogManager.LogSilentError(message);
		}

		public bool LogSilentError(Exception exception)
		{
			return LogManager.LogSilentError(exception);
		}

		public bool LogError(string message)
		{
			return LogManager.LogError(message);
		}

		public bool LogError(Exception exception)
		{
			return LogManager.LogError(exception);
		}

		public void LogToFile(string fileName, string message)
		{
			LogManager.LogToFile(fileName, message);
		}

		public void LogConnectionInformation(Connection connection, string message)
		{
			LogManager.LogConnectionInformation(connection, message);
		}

		public void LogConnectionShortcutAdded(Connection connection)
		{
			LogManager.LogConnectionShortcutAdded(connection);
		}

		public void LogConnectionViewed(Connection connection, string uiName, string message, ConnectionLogMessage logMessage)
		{
			LogManager.LogConnectionViewed(connection, uiName, message, logMessage);
		}

		public void LogMacroScriptToolExecution(Connection connection, Connection sessionTool)
		{
			LogManager.LogMacroScriptToolExecution(connection, sessionTool);
		}
	}
}
