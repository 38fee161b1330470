using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SessionToolManager
	{
		/// <summary>Where the tool with this ID is offered; in the context menu when the tool is not loaded.</summary>
		public static MacroScriptToolVisibility GetDefaultVisibility(string id)
		{
			var tool = ConnectionManager.FindConnection(id);
			return tool != null ? SessionToolTypeManager.GetDefaultVisibility(tool) : MacroScriptToolVisibility.Contextual;
		}

		/// <summary>A macro/script tool that only runs its script, without opening the target session first.</summary>
		public static bool IsMacroOrScriptOnly(Connection connection)
		{
			return IsMacroScriptTool(connection) && !connection.Tools.AutomaticallyOpenTargetConnection;
		}

		public static bool IsMacroScriptTool(Connection connection)
		{
			return connection != null && connection.ConnectionType == ConnectionType.SessionTool;
		}

		/// <summary>
		/// Resolves the credentials the tool runs with into the prepared fields of the entry; false when there are
		/// none and the source asks for credentials of the entry's own context.
		/// </summary>
		public static bool PrepareCredentials(Connection connection, ToolCredentialSource? source = default)
		{
			if (connection == null)
			{
				return false;
			}

			connection.Tools.PreparedUserName = ConnectionTypeManager.GetHostUserName(connection, true) ?? string.Empty;
			connection.Tools.PreparedDomain = ConnectionTypeManager.GetHostDomain(connection, true) ?? string.Empty;
			connection.Tools.PreparedPassword = ConnectionTypeManager.GetHostPassword(connection, true) ?? string.Empty;

			if (source == ToolCredentialSource.PromptForAuthentifyContext)
			{
				return !string.IsNullOrEmpty(connection.Tools.PreparedUserName);
			}

			return true;
		}
	}
}
