using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ILogService : IService
	{
		bool LogDebug(string message, DebugLevel level = DebugLevel.Debug);
		bool LogDebug(Exception exception, DebugLevel level = DebugLevel.Debug);
		bool LogInfo(params string[] messages);
		bool LogSilentError(string message);
		bool LogSilentError(Exception exception);
		bool LogError(string message);
		bool LogError(Exception exception);
		void LogToFile(string fileName, string message);
		void LogConnectionInformation(Connection connection, string message);
		void LogConnectionShortcutAdded(Connection connection);
		void LogConnectionViewed(Connection connection, string uiName, string message, ConnectionLogMessage logMessage);
		void LogMacroScriptToolExecution(Connection connection, Connection sessionTool);
	}
}
