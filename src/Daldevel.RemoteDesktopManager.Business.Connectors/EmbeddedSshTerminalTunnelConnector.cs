/*
 * Copies an SSH connection's settings into an SshTerminal before an embedded tunnel session
 * starts, and supplies the view controller that hosts the session. SetTerminal first picks which
 * terminal settings object to read. Unless agent authentication is used, it resolves a private key
 * and its passphrase. It then fills in the host, port, user, password, tunnels, address family,
 * authentication and logging options. The user may be prompted for a passphrase or a password
 * during the call.
 */
using System.Windows.Forms;
using AppKit;
using CoreGraphics;
using Foundation;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using Core.Graphics;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	[ConnectorForConnectionTypeDescriptor(typeof(SshTerminalTunnelConnectionTypeDescriptor), true)]
	public class EmbeddedSshTerminalTunnelConnector : EmbeddedConnector
	{
		public EmbeddedSshTerminalTunnelConnector() : base() { }

		public static void SetTerminal(SshTerminal terminal, Connection connection)
		{
			// A null terminal leaves nothing to configure, so the method returns without reading
			// the connection.
			if (terminal == null)
			{
				return;
			}

			DataPrivateKey currentKey = null;

			TerminalConnection ssh;

			// When a unified VPN or any VPN mode is active, the shared Terminal settings are used;
			// otherwise the Mac-specific TerminalMac settings are. Host, port, credentials and
			// port forwards all come from the object picked here.
			if (connection.VPN.UseUnifiedVPN || connection.VPN.Mode != VPNMode.Nothing)
			{
				ssh = connection.Terminal;
			}

			else
			{
				ssh = connection.TerminalMac;
			}
			

			// Agent use, the password prompt text, interactive auth and agent forwarding are
			// always read from connection.Terminal, not from the chosen ssh object.
			terminal.UseAgent = connection.Terminal.TryAgent;
			
			if (!connection.Terminal.TryAgent)
			{
				// Mac settings carry their own key reference in PrivateKeyConnectionID, so the key
				// is resolved from that. Other settings resolve the key from the connection alone.
				if (ssh is TerminalConnectionMac)
				{
					currentKey = PrivateKeyManager.ResolvePrivateKey(connection, connection.TerminalMac.PrivateKeyConnectionID);
				}
				else
				{
					currentKey = PrivateKeyManager.ResolvePrivateKey(connection);
				}


				if (currentKey != null)
				{
					// Key properties are written back onto the ssh settings object, so they feed
					// the username and passphrase checks below. A non-empty override username
					// replaces ssh.Username, and a stored passphrase turns prompting off.
					ssh.PrivateKeyPassPhrase = currentKey.PrivateKeyPassPhrase;
					ssh.PrivateKeyPromptForPassPhrase = currentKey.PrivateKeyPromptForPassPhrase;

					if (!string.IsNullOrEmpty(currentKey.PrivateKeyOverrideUsername))
					{
						ssh.Username = currentKey.PrivateKeyOverrideUsername;
					}
					if (!string.IsNullOrEmpty(currentKey.PrivateKeyPassPhrase))
					{
						ssh.PrivateKeyPromptForPassPhrase = false;
					}

					// KeePass keys are passed as in-memory data with an empty file path. Any other
					// key type is passed as a file name with empty data.
					if (currentKey.PrivateKeyType == PrivateKeyType.KeePass)
					{
						terminal.KeyFilePath = string.Empty;
						terminal.KeyData = currentKey.PrivateKeyData;
					}
					else
					{
						terminal.KeyFilePath = currentKey.PrivateKeyFileName;
						terminal.KeyData = string.Empty;
					}


					// A passphrase is applied only when key material is present and either a
					// passphrase is stored or prompting is on. Example: a file key with no stored
					// passphrase and prompting on opens the passphrase sheet, and the typed value
					// becomes KeyFilePassword. An empty answer leaves KeyFilePassword untouched.
					if (!string.IsNullOrEmpty(terminal.KeyFilePath) || !string.IsNullOrEmpty(terminal.KeyData))
					{
						if (!string.IsNullOrEmpty(ssh.PrivateKeyPassPhrase) || ssh.PrivateKeyPromptForPassPhrase)
						{
							var passphrase = ssh.PrivateKeyPassPhrase;

							if (ssh.PrivateKeyPromptForPassPhrase)
							{
								var passphaseViewController = new PrivateKeyPassphraseViewController();
								var result = DialogHelper.RunSheetForController(passphaseViewController);
								passphrase = passphaseViewController.Passphrase;
							}

							if (!string.IsNullOrEmpty(passphrase))
							{
								terminal.KeyFilePassword = passphrase.ToSecretString();
							}
						}
					}
				}
			}

			// An empty host overwrites any previous host with an empty string, whereas an empty
			// username leaves terminal.User as it was.
			if (!string.IsNullOrEmpty(ssh.Host))
			{
				terminal.Host = ssh.Host;
			}
			else
			{
				terminal.Host = string.Empty;
			}
			// A port of 0 means unset and becomes 22, the standard SSH port; a HostPort of 2222
			// passes through unchanged.
			terminal.Port = ssh.HostPort == 0 ? 22 : ssh.HostPort;
			if (!string.IsNullOrEmpty(ssh.Username))
			{
				terminal.User = ssh.Username;
			}

			var pass = ssh.Password;

			// AlwaysAskForPassword replaces the stored password with whatever the login prompt
			// returns. An empty result sets no password.
			if (ssh.AlwaysAskForPassword)
			{
				pass = UIService.ShowLoginPassword(null, null);
			}

			if (!string.IsNullOrEmpty(pass))
			{
				terminal.Password = pass.ToSecretString();
			}

			// Existing tunnels are cleared first, so calling this again on the same terminal does
			// not stack up duplicate tunnels.
			terminal.ClearAllTunnels();

			if (ssh.PortForwards != null)
			{
				NativeSshManager.ResolvePortForwards(ssh);

				foreach (var portForward in ssh.PortForwards)
				{
					switch (portForward.Mode)
					{
						case PortForwardMode.Local:
							terminal.AddForwardTunnel(portForward.SourcePort == 0 ? 3390 : portForward.SourcePort,
									VariableService.ExpandVariables(string.IsNullOrEmpty(portForward.Source) ? "127.0.0.1" : portForward.Source),
									portForward.DestinationPort == 0 ? 3389 : portForward.DestinationPort,
									VariableService.ExpandVariables(portForward.Destination));
							break;
						case PortForwardMode.Remote:
							// Unlike the local case, a null destination is turned into an empty
							// string before expansion.
							terminal.AddReverseTunnel(portForward.SourcePort == 0 ? 3390 : portForward.SourcePort,
									VariableService.ExpandVariables(string.IsNullOrEmpty(portForward.Source) ? "127.0.0.1" : portForward.Source),
									portForward.DestinationPort == 0 ? 3389 : portForward.DestinationPort,
									VariableService.ExpandVariables(portForward.Destination ?? string.Empty));
							break;
						case PortForwardMode.Dynamic:
							// Dynamic tunnels take only a listening port and address, so no
							// destination is read.
							terminal.AddDynamicTunnel(portForward.SourcePort == 0 ? 3390 : portForward.SourcePort,
									VariableService.ExpandVariables(string.IsNullOrEmpty(portForward.Source) ? "127.0.0.1" : portForward.Source));
							break;
					}
				}
			}
			terminal.InternetProtocol = ssh.InternetProtocol.ToNetworkFamilyHint();

			terminal.ExpectedPasswordPrompt = connection.Terminal.ExpectedPasswordPrompt;



			// A connection value of Default defers to the global terminal option, which counts
			// only when it is True. An explicit True or False on the connection wins.
			terminal.InteractiveAuthOnTerminal = (connection.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.Default) ? (OptionManager.Options.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.True) :
				(connection.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.True);


			// Verbosity is set only when Verbose is on; otherwise the terminal keeps its current
			// level.
			if (ssh.Verbose)
				terminal.VerboseLevel = (short)ssh.VerbosityLevelMac;


			terminal.AgentForwarding = connection.Terminal.AllowAgentForwarding;


			// With session logging on, output is not logged to the terminal, and a verbosity below
			// 1 is raised to Info.
			if (OptionManager.Options.EnableSessionLogging)
			{
				terminal.LogToTerminal = false;
				if (terminal.VerboseLevel < 1)
					terminal.VerboseLevel = (short)ConsoleLogLevel.Info;
			}



		}
		
		/// <summary>
		/// Hosts the configured session in an EmbeddedSshTerminalTunnelViewController built from
		/// the connection result.
		/// </summary>
		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
		{
			return new EmbeddedSshTerminalTunnelViewController(result);
		}
	}
}
