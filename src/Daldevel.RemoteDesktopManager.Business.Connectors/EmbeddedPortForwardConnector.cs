/*
 * Prepares an embedded SSH terminal for a port-forward connection and supplies the view that hosts
 * it. SetTerminal copies key or agent authentication, host, port, password, tunnels, address
 * family and logging settings from the connection's terminal settings onto a
 * Protocols.SshTerminal, asking the user for a passphrase or password where those settings request
 * it. It also writes the resolved key's passphrase, prompt flag and username back into
 * connection.Terminal. CreateFrame wraps an EmbeddedConnectionResult in an
 * EmbeddedPortForwardViewController.
 */
using Client;
using Daldevel.Protocols;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

// ReSharper disable once CheckNamespace
namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(PortForwardConnectionTypeDescriptor), true)]
    public class EmbeddedPortForwardConnector : EmbeddedConnector
    {
        public EmbeddedPortForwardConnector()
        {
        }

        /// <summary>
        /// Does nothing when terminal is null; otherwise every later step reads
        /// connection.Terminal, including values written into it by the key step.
        /// </summary>
        public static void SetTerminal(Protocols.SshTerminal terminal, Connection connection)
        {
            if (terminal == null)
                return;

			terminal.UseAgent = connection.Terminal.TryAgent;

			// With the agent enabled no private key is resolved, so key path, key data and key
			// password are left as they are.
			if (!connection.Terminal.TryAgent)
			{
				var privateKey = Managers.PrivateKeyManager.ResolvePrivateKey(connection);
				if (privateKey != null)
				{
					connection.Terminal.PrivateKeyPassPhrase = privateKey.PrivateKeyPassPhrase;

                    connection.Terminal.PrivateKeyPromptForPassPhrase = privateKey.PrivateKeyPromptForPassPhrase;

					if (!string.IsNullOrEmpty(privateKey.PrivateKeyOverrideUsername))
						connection.Terminal.Username = privateKey.PrivateKeyOverrideUsername;

					// A stored passphrase turns off prompting, so the dialog below runs only when
					// the key has no passphrase but asks for one.
					if (!string.IsNullOrEmpty(privateKey.PrivateKeyPassPhrase))
					{
						connection.Terminal.PrivateKeyPromptForPassPhrase = false;
					}

                    // Exactly one of KeyFilePath and KeyData is filled and the other is cleared,
                    // so a value from an earlier call cannot remain.
                    if (privateKey.PrivateKeyType == PrivateKeyType.PrivateKeyContent)
                    {
                        terminal.KeyFilePath = string.Empty;
                        terminal.KeyData = privateKey.PrivateKeyData;
                    }
                    else
                    {
                        terminal.KeyFilePath = privateKey.PrivateKeyFileName;
                        terminal.KeyData = string.Empty;
                    }

                    if (!string.IsNullOrEmpty(terminal.KeyFilePath) || !string.IsNullOrEmpty(terminal.KeyData))
					{						
                        if (!string.IsNullOrEmpty(connection.Terminal.PrivateKeyPassPhrase) || connection.Terminal.PrivateKeyPromptForPassPhrase)
						{
							var password = connection.Terminal.PrivateKeyPassPhrase;

							if (connection.Terminal.PrivateKeyPromptForPassPhrase)
							{
								var ask = new PrivateKeyPassphraseViewController();
                                // The passphrase is read from the controller after the sheet has
                                // run.
                                var result = DialogHelper.RunSheetForController(ask);
								password = ask.Passphrase;
							}

							// An empty passphrase, typed or stored, leaves KeyFilePassword
							// unchanged.
							if (!string.IsNullOrEmpty(password))
							{
								terminal.KeyFilePassword = password.ToSecretString();
							}
						}
					}
				}
			}            

            if (!string.IsNullOrEmpty(connection.Terminal.Host))
                terminal.Host = connection.Terminal.Host;
            else
                terminal.Host = string.Empty;

            // A port of 0 counts as unset and becomes 22.
            terminal.Port = (connection.Terminal.HostPort == 0 ? 22 : connection.Terminal.HostPort);

            if (!string.IsNullOrEmpty(connection.Terminal.Username))
                terminal.User = connection.Terminal.Username;

            var pass = connection.Terminal.Password;
            
            // When this flag is set the prompt result replaces the stored password, and an empty
            // result leaves terminal.Password unchanged.
            if (connection.Terminal.AlwaysAskForPassword)
                pass = UIService.ShowLoginPassword();
   
            if (!string.IsNullOrEmpty(pass))
                terminal.Password = pass.ToSecretString();

            // Existing tunnels are removed first, so calling this again on the same terminal does
            // not stack duplicate forwards.
            terminal.ClearAllTunnels();

            NativeSshManager.ResolvePortForwards(connection.Terminal);

			foreach (var pf in connection.Terminal.PortForwards)
			{
				switch (pf.Mode)
				{
					case PortForwardMode.Local:

						terminal.AddForwardTunnel(pf.SourcePort == 0 ? 3390 : pf.SourcePort, VariableService.ExpandVariables(string.IsNullOrEmpty(pf.Source) ? "127.0.0.1" : pf.Source),
												  pf.DestinationPort == 0 ? 3389 : pf.DestinationPort, VariableService.ExpandVariables(pf.Destination));
						break;
					case PortForwardMode.Reverse:
						// Uses the same defaults as the local case, but a null destination is
						// replaced with an empty string before expansion.
						terminal.AddReverseTunnel(pf.SourcePort == 0 ? 3390 : pf.SourcePort, VariableService.ExpandVariables(string.IsNullOrEmpty(pf.Source) ? "127.0.0.1" : pf.Source),
												  pf.DestinationPort == 0 ? 3389 : pf.DestinationPort, VariableService.ExpandVariables(pf.Destination ?? string.Empty));
						break;
					case PortForwardMode.Dynamic:
						terminal.AddDynamicTunnel(pf.SourcePort == 0 ? 3390 : pf.SourcePort, VariableService.ExpandVariables(string.IsNullOrEmpty(pf.Source) ? "127.0.0.1" : pf.Source));
						break;
				}
			}

            terminal.InternetProtocol = connection.Terminal.InternetProtocol.ToNetworkFamilyHint();

            terminal.ExpectedPasswordPrompt = connection.Terminal.ExpectedPasswordPrompt;

            // Default falls back to the global option, and only an explicit True turns interactive
            // authentication on.
            if (connection.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.Default)
				terminal.InteractiveAuthOnTerminal = OptionManager.Options.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.True;
			else
				terminal.InteractiveAuthOnTerminal = connection.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.True;

            // When Verbose is off, VerboseLevel is not written here.
            if (connection.Terminal.Verbose)
			{
				terminal.VerboseLevel = (short)connection.Terminal.VerbosityLevelMac;                
            }

            terminal.AgentForwarding = connection.Terminal.AllowAgentForwarding;

			// Session logging keeps output out of the terminal and raises verbosity to 4 when it
			// is below 1. For example, level 0 becomes 4 and level 2 stays 2.
			if (OptionManager.Options.EnableSessionLogging)
			{
				terminal.LogToTerminal = false;
				if (terminal.VerboseLevel < 1)
					terminal.VerboseLevel = 4;
			}

        }

        /// <summary>
        /// Hands the connection result to the port-forward view controller that hosts the embedded
        /// session.
        /// </summary>
        protected override Managers.IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedPortForwardViewController(result);
        }
    }
}
