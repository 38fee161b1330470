using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SessionToolTypeManager
	{
		public static MacroScriptToolVisibility GetDefaultVisibility(Connection sessionToolConnection)
		{
			return sessionToolConnection != null && sessionToolConnection.Tools != null ? sessionToolConnection.Tools.DefaultVisibility : MacroScriptToolVisibility.Contextual;
		}

		/// <summary>The confirmation to ask before the tool runs; null when the tool runs without one.</summary>
		public static QuickScriptMessage GetQuickScriptMessage(Connection connection)
		{
			if (connection == null || connection.Tools == null || !connection.Tools.PromptForConfirmation)
			{
				return null;
			}

			return new QuickScriptMessage(connection.Name, string.Format("Run \"{0}\" on the selected entries?", connection.Name));
		}
	}
}
