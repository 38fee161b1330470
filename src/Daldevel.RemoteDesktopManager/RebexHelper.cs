namespace Daldevel.RemoteDesktopManager
{
	public static class RebexHelper
	{
		public class SSHCredential
		{
			public string LoginName { get; set; }

			public string Password { get; set; }
		}

		/// <summary>
		/// The credential of an SSH entry; null when the user cancelled the password prompt.
		/// </summary>
		public static SSHCredential GetCredential(string loginName, string password, bool alwaysAskForPassword)
		{
			var credential = new SSHCredential
			{
				LoginName = loginName ?? string.Empty,
				Password = password ?? string.Empty
			};

			if (alwaysAskForPassword)
			{
				var typed = Kernel.UIService.ShowLoginPassword();
				if (typed == null)
				{
					return null;
				}

				credential.Password = typed;
			}

			return credential;
		}

		/// <summary>
		/// Whether a typing macro can be handed to the entry's Rebex terminal as a script; this client has no Rebex terminal,
		/// so macros are typed through the keyboard simulator.
		/// </summary>
		public static bool IsTerminalScriptSupported(Business.Connection connection)
		{
			return false;
		}

		/// <summary>
		/// Runs script lines in the entry's Rebex terminal; false, as there is none (see IsTerminalScriptSupported).
		/// </summary>
		public static bool ExecuteTerminalsScript(Business.Connection connection, string[] lines)
		{
			return false;
		}
	}
}
