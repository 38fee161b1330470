using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class OfflineManager
	{
		/// <summary>Goes offline without telling the user (the entry asked for it as it opened).</summary>
		public static void GoOffline(BaseConnectionDataSource connectionDataSource)
		{
			GoOffline(connectionDataSource, false);
		}

		/// <summary>The data source is loaded online: its cache takes what was just read, for the next offline use.</summary>
		public static void ProcessOfflineData()
		{
			if (Current != null && !Current.IsOffline)
			{
				Save(Current);
			}
		}

		/// <summary>The folders of the offline cache that a security group protects.</summary>
		public static Connection[] GetSecureConnectionGroups()
		{
			if (Current == null)
			{
				return new Connection[0];
			}

			var engine = GetOfflineEngine(Current);
			if (engine == null || engine.Cache == null || engine.Cache.Connections == null)
			{
				return new Connection[0];
			}

			return engine.Cache.Connections.Where(c => c != null && c.ConnectionType == ConnectionType.Group && c.SecurityGroup != System.Guid.Empty).ToArray();
		}

		public static void LogConnectionClosed(LogConnectionClosedInfo logConnectionClosedInfo)
		{
			if (logConnectionClosedInfo != null)
			{
				LogManager.LogConnectionClosedManual(logConnectionClosedInfo.Connection != null ? logConnectionClosedInfo.Connection.ID : logConnectionClosedInfo.SessionID);
			}
		}

		public static void LogCredentialsSentToPlugin(LogCredentialsSentToPluginInfo logCredentialsSentToPluginInfo)
		{
			if (logCredentialsSentToPluginInfo != null && logCredentialsSentToPluginInfo.Connection != null)
			{
				LogManager.LogConnectionInformation(logCredentialsSentToPluginInfo.Connection, logCredentialsSentToPluginInfo.ToString());
			}
		}

		public static void LogMacroScriptToolExecution(LogMacroScriptToolExecutionInfo logMacroScriptToolExecutionInfo)
		{
			if (logMacroScriptToolExecutionInfo != null)
			{
				LogManager.LogMacroScriptToolExecution(logMacroScriptToolExecutionInfo.Connection, logMacroScriptToolExecutionInfo.SessionTool);
			}
		}

		public static void LogVPNClosed(LogVPNClosedInfo logVpnClosedInfo)
		{
			if (logVpnClosedInfo != null && logVpnClosedInfo.Connection != null)
			{
				LogManager.LogConnectionInformation(logVpnClosedInfo.Connection, "VPN closed");
			}
		}

		public static void LogVPNOpened(LogVPNOpenedInfo logVpnOpenedInfo)
		{
			if (logVpnOpenedInfo != null && logVpnOpenedInfo.Connection != null)
			{
				LogManager.LogConnectionInformation(logVpnOpenedInfo.Connection, "VPN opened");
			}
		}
	}
}
