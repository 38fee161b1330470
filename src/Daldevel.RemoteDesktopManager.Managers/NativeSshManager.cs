using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class NativeSshManager
	{
		/// <summary>
		/// The terminal settings that open the host of a PuTTY (SSH) entry in the built-in terminal.
		/// </summary>
		public static TerminalConnection FromPuttyConnection(PuttyConnection putty)
		{
			var terminal = new TerminalConnection();
			if (putty == null)
			{
				return terminal;
			}

			terminal.Host = putty.Host;
			terminal.HostPort = putty.Port;
			terminal.Username = putty.LoginName;
			terminal.Password = putty.Password;
			terminal.AlwaysAskForPassword = putty.AlwaysAskForPassword;
			terminal.PrivateKeyFileName = putty.PrivateKeyFileName;
			terminal.PrivateKeyData = putty.PrivateKeyData;
			terminal.PrivateKeyPassPhrase = putty.PrivateKeyPassPhrase;

			return terminal;
		}

		/// <summary>
		/// Drops the empty port forwards and gives each kept one its listening address (loopback when none is set).
		/// </summary>
		public static void ResolvePortForwards(TerminalConnection terminal)
		{
			if (terminal == null)
			{
				return;
			}

			terminal.PortForwards = (terminal.PortForwards ?? new PortForward[0])
				.Where(pf => pf != null && (pf.SourcePort > 0 || pf.DestinationPort > 0 || !string.IsNullOrEmpty(pf.Destination)))
				.ToArray();

			foreach (var portForward in terminal.PortForwards)
			{
				if (string.IsNullOrWhiteSpace(portForward.Source))
				{
					portForward.Source = "127.0.0.1";
				}
			}
		}

		/// <summary>
		/// Whether a typing macro can be handed to the built-in terminal as a script instead of being typed; the built-in
		/// terminal takes its input from the keyboard only, so macros are typed through the keyboard simulator.
		/// </summary>
		public static bool IsTerminalScriptSupported(Connection connection)
		{
			return false;
		}

		/// <summary>
		/// Runs script lines in the built-in terminal of the entry; false, as it takes keyboard input only (see IsTerminalScriptSupported).
		/// </summary>
		public static bool ExecuteTerminalScript(Connection connection, string[] lines, int delay)
		{
			return false;
		}

		/// <summary>
		/// Whether the terminal goes back to the bottom of its output when new text is shown (PuTTY's "Reset scrollback
		/// on display activity"): on unless the entry turns it off.
		/// </summary>
		public static bool GetResetScrollOnDisplay(Connection connection)
		{
			if (connection == null || connection.Terminal == null)
			{
				return true;
			}

			return connection.Terminal.ResetScrollOnDisplay != DefaultBoolean.False;
		}
	}
}
