/*
 * Registers a connector for Telnet terminal entries and for PuTTY entries in Telnet mode, and
 * copies a stored connection's settings onto an embedded Telnet terminal. SetTerminal converts
 * PuTTY entries first, then sets host, port and login, the proxy, the prompts, verbosity and
 * logging, in that order. CreateFrame supplies the view controller that hosts the session.
 */
using Client;
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;
using System.ComponentModel.Design;
using System.Runtime;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using System.Security.Cryptography.X509Certificates;
using Daldevel.Protocols;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(TelnetTerminalConnectionTypeDescriptor))]
    [ConnectorForConnectionTypeDescriptor(typeof(PuttyConnectionTypeDescriptor), PuttyMode.Telnet)]
    public class EmbeddedTelnetTerminalConnector : EmbeddedConnector
    {
        /// <summary>
        /// A null terminal returns with nothing changed; the login step may show a modal password
        /// prompt.
        /// </summary>
        public static void SetTerminal(TelnetTerminal terminal, Connection connection)
        {
            if (terminal == null) return;
            VT100Terminal.CopyAsPlainText = OptionManager.Options.TerminalCopyMode == TerminalCopyMode.PlainText;

            // PuTTY Telnet entries have their Terminal rebuilt from the PuTTY settings, and
            // password prompting is forced off so the converted entry never asks.
            if (connection.ConnectionType == ConnectionType.Putty)
            {
                if (connection.SubMode == (int)PuttyMode.Telnet)
                {
                    connection.Terminal = NativeSshManager.FromPuttyConnection(connection.Putty);
                    connection.Terminal.AlwaysAskForPassword = false;
                }
            }

            if (!string.IsNullOrEmpty(connection.Terminal.Host))
                terminal.Host = connection.Terminal.Host;
            else
                terminal.Host = string.Empty;

            // Zero falls back to the Telnet port 23.
            terminal.Port = connection.Terminal.HostPort == 0 ? 23 : connection.Terminal.HostPort;

            if (!string.IsNullOrEmpty(connection.Terminal.Username))
                terminal.User = connection.Terminal.Username;

            var password = connection.Terminal.Password;
            if (connection.Terminal.AlwaysAskForPassword)
                password = UIService.ShowLoginPassword(null);
            // An empty password is still assigned, as an empty secret, so any earlier password on
            // the terminal is replaced.
            if (!string.IsNullOrEmpty(password))
                terminal.Password = password.ToSecretString();
            else
                terminal.Password = string.Empty.ToSecretString();
            
            terminal.InternetProtocol = connection.Terminal.InternetProtocol.ToNetworkFamilyHint();

            // Proxy options
            terminal.ProxyType = (int)connection.Terminal.ProxyType;
            // Proxy details are copied only when a proxy type is set; the type and DNS lookup are
            // passed as raw enum integers rather than mapped as on the SSH path.
            if (connection.Terminal.ProxyType != TelnetTerminalProxyType.None)
            {
                terminal.ProxyHost = connection.Terminal.ProxyHost;
                terminal.ProxyPort = connection.Terminal.ProxyHostPort;
                terminal.ProxyUser = connection.Terminal.ProxyUsername;
                terminal.ProxyPassword = connection.Terminal.ProxyPassword.ToSecretString(); ;
                terminal.ProxyExclusion = connection.Terminal.ProxyExcludedHosts;
                terminal.ProxyIncludeLocal = connection.Terminal.ProxyLocalHostConnections;
                terminal.ProxyDnsLookup = (int)connection.Terminal.ProxyDnsLookupType;
                terminal.ProxyConnectCommand = connection.Terminal.ProxyTelnetCommand;
            }

            terminal.TerminalControl.BackscrollMax = connection.Terminal.MaxScrollbackLines;
            terminal.ExpectedUserPrompt = connection.Terminal.ExpectedUserPrompt;
            terminal.ExpectedPasswordPrompt = connection.Terminal.ExpectedPasswordPrompt;

            if (connection.Terminal.Verbose)
                terminal.VerboseLevel = (short)connection.Terminal.VerbosityLevelMac;

            // Session log
            if (OptionManager.Options.EnableSessionLogging)
            {
                // Only the global option enables logging here; log output stays off the screen,
                // and a verbosity below 1 is raised to Normal.
                terminal.LogToTerminal = false;
                if (terminal.VerboseLevel < 1)
                    terminal.VerboseLevel = (short)LogLevel.Normal;
            }
        }

        public EmbeddedTelnetTerminalConnector()
        {
        }

        /// <summary>
        /// Wraps the connection result in the Telnet terminal view controller.
        /// </summary>
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedTelnetTerminalViewController(result);
        }
    }
}
