using AppKit;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>
		/// Copies the password from a background task (the credential manager may ask the user first): the pasteboard is
		/// written on the main thread.
		/// </summary>
		public static void CopyPasswordAsync(Connection connection)
		{
			NSApplication.SharedApplication.InvokeOnMainThread(() => CopyPassword(connection));
		}

		public static void CopyUserNameAsync(Connection connection)
		{
			NSApplication.SharedApplication.InvokeOnMainThread(() => CopyUserName(connection));
		}

		public static void CopyUserNameAndPasswordAsync(Connection connection)
		{
			NSApplication.SharedApplication.InvokeOnMainThread(() => CopyUserNameAndPassword(connection));
		}

		/// <summary>
		/// The password generator opened from the Tools menu, without a button to choose the password for a field.
		/// </summary>
		public static string ShowPasswordGenerator()
		{
			return ShowPasswordGenerator(false);
		}

		public static void ExecuteMacroScript(Connection currentConnection, Connection sessionTool)
		{
			ExecuteMacroScript(currentConnection, sessionTool, ExecuteMacroScriptMode.Normal);
		}

		public static void ExecuteMacroScriptBatch(Connection[] currentConnections, Connection sessionTool)
		{
			ExecuteMacroScriptBatch(currentConnections, sessionTool, ExecuteMacroScriptMode.Normal);
		}
	}
}
