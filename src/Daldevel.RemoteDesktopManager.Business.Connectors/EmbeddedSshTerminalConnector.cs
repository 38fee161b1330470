/*
 * Registers a connector for SSH terminal entries and for PuTTY entries in SSH mode, and copies a
 * stored connection's settings onto an embedded SSH terminal. SetTerminal is the single entry
 * point. It converts PuTTY entries first, then sets up the main private key, the SSH gateway (jump
 * host) credentials and key, the proxy, host and login, X11 forwarding, font, colors and logging,
 * in that order. It writes back into connection.Terminal along the way, so the stored entry's key
 * and gateway fields can change after a call. GetProxyDnsLookup and GetSSHGatewayCredentialInfo
 * serve the proxy and gateway steps, and CreateFrame supplies the view controller that hosts the
 * session.
 */
using System;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Protocols;
using RemoteDesktopManager;
using Daldevel.Hub.Interoperability;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(SshTerminalConnectionTypeDescriptor))]
    [ConnectorForConnectionTypeDescriptor(typeof(PuttyConnectionTypeDescriptor), PuttyMode.SSH)]
    public class EmbeddedSshTerminalConnector : EmbeddedConnector
    {
        /// <summary>
        /// Fills the terminal from the entry and may show modal sheets for a key passphrase, a
        /// gateway key passphrase or the login password. A null terminal returns at once with
        /// nothing changed. connection must be non-null, and connection.Terminal must be set unless
        /// the PuTTY branch below creates it.
        /// </summary>
        public static void SetTerminal(SshTerminal terminal, Connection connection)
        {
            if (terminal == null) return;
            // Copy mode is a static flag shared by all VT100 terminals, so each call resets it
            // from the global option.
            VT100Terminal.CopyAsPlainText = OptionManager.Options.TerminalCopyMode == TerminalCopyMode.PlainText;

            // PuTTY entries in SSH mode get their Terminal settings rebuilt from the PuTTY
            // settings, replacing what was stored, so every later step reads the converted values;
            // PuTTY entries in other modes keep their existing Terminal object.
            if (connection.ConnectionType == ConnectionType.Putty)
            {
                if (connection.SubMode == (int)PuttyMode.SSH)
                {
                    connection.Terminal = NativeSshManager.FromPuttyConnection(connection.Putty);
                }
            }

            // When the agent is tried, the whole stored-key block is skipped, and no key path, key
            // data or key password is assigned for the main login.
            terminal.UseAgent = connection.Terminal.TryAgent;

            if (!connection.Terminal.TryAgent)
            {
                // A null result skips the block, so the terminal's key fields are left as they
                // were.
                var key = PrivateKeyManager.ResolvePrivateKey(connection);
                if (key != null)
                {
                    // The resolved key's passphrase and prompt flag overwrite the entry's own
                    // values, so these fields on connection.Terminal change as a side effect of
                    // this call.
                    connection.Terminal.PrivateKeyPassPhrase = key.PrivateKeyPassPhrase;
                    connection.Terminal.PrivateKeyPromptForPassPhrase = key.PrivateKeyPromptForPassPhrase;

                    if (!string.IsNullOrEmpty(key.PrivateKeyOverrideUsername))
                        connection.Terminal.Username = key.PrivateKeyOverrideUsername;
                    // A stored passphrase switches prompting off, so the sheet below only appears
                    // when the key has no passphrase but asks to prompt. Example: passphrase empty
                    // and prompt true shows the sheet; passphrase set and prompt true uses the
                    // stored value without asking.
                    if (!string.IsNullOrEmpty(key.PrivateKeyPassPhrase))
                        connection.Terminal.PrivateKeyPromptForPassPhrase = false;

                    // One of the path and data fields is filled and the other is set to empty, so
                    // this step never hands the terminal both a key file and inline key data.
                    if (key.PrivateKeyType == PrivateKeyType.DataFile)
                    {
                        terminal.KeyFilePath = string.Empty;
                        terminal.KeyData = key.PrivateKeyData;
                    }
                    else
                    {
                        terminal.KeyFilePath = key.PrivateKeyFileName;
                        terminal.KeyData = string.Empty;
                    }

                    // Passphrase handling is skipped when the chosen source is empty, for example
                    // a DataFile key whose data is empty.
                    if (!string.IsNullOrEmpty(terminal.KeyFilePath) || !string.IsNullOrEmpty(terminal.KeyData))
                    {
                        if (!string.IsNullOrEmpty(connection.Terminal.PrivateKeyPassPhrase) || connection.Terminal.PrivateKeyPromptForPassPhrase)
                        {
                            var passphrase = connection.Terminal.PrivateKeyPassPhrase;
                            // The sheet's answer replaces the stored passphrase; if it comes back
                            // empty, KeyFilePassword is left unset.
                            if (connection.Terminal.PrivateKeyPromptForPassPhrase)
                            {
                                var privateKeyPassphraseViewController = new PrivateKeyPassphraseViewController();
                                DialogHelper.RunSheetForController(privateKeyPassphraseViewController);
                                passphrase = privateKeyPassphraseViewController.Passphrase;
                            }

                            if (!string.IsNullOrEmpty(passphrase))
                                terminal.KeyFilePassword = passphrase.ToSecretString();
                        }
                    }
                }
            }

            // Jump host settings; none of the Jump fields are touched when the gateway is off.
            if (connection.Terminal.UseSSHGateway)
            {
                terminal.JumpHost = connection.Terminal.SSHGatewayHost;
                // A port of zero or below falls back to 22 before the cast to ushort.
                terminal.JumpPort = (ushort)(connection.Terminal.SSHGatewayPort > 0 ? connection.Terminal.SSHGatewayPort : 22);

                // Username and password from the gateway credential source are applied only when
                // non-empty, and a key resolved below can still override them.
                var userInfo = GetSSHGatewayCredentialInfo(connection);
                if (!string.IsNullOrEmpty(userInfo.UserName))
                    terminal.JumpUser = userInfo.UserName;
                if (!string.IsNullOrEmpty(userInfo.Password))
                    terminal.JumpPassword = userInfo.Password.ToSecretString();


                // A gateway key linked to another entry is looked up in the shared connection list
                // (RDMConnection) or the private list (DeviceConnection); any other type leaves
                // the lookup null and so key null.
                Connection privateKeyConnection = null;
                if (connection.Terminal.SSHGatewayPrivateKeyType == PrivateKeyType.RDMConnection)
                {
                    privateKeyConnection = ConnectionManager.FindConnection(connection.Terminal.SSHGatewayPrivateKeyConnectionID);
                }
                if (connection.Terminal.SSHGatewayPrivateKeyType == PrivateKeyType.DeviceConnection)
                {
                    privateKeyConnection = PrivateConnectionManager.FindConnection(connection.Terminal.SSHGatewayPrivateKeyConnectionID);
                }
                var key = privateKeyConnection != null ? PrivateKeyManager.ResolvePrivateKey(privateKeyConnection) : null;
                if (key != null)
                {
                    // The linked key is copied inline into the gateway fields, with variables
                    // expanded in its file name, the link ID cleared and the type replaced by the
                    // resolved key's type, so ToSSHGatewayPrivateKey below reads these copied
                    // values.
                    connection.Terminal.SSHGatewayPrivateKeyConnectionID = string.Empty;
                    connection.Terminal.SSHGatewayPrivateKeyType = key.PrivateKeyType;
                    connection.Terminal.SSHGatewayPrivateKeyFileName = VariableService.ExpandVariables(key.PrivateKeyFileName);
                    connection.Terminal.SSHGatewayPrivateKeyData = key.PrivateKeyData;
                    connection.Terminal.SSHGatewayPrivateKeyPassPhrase = key.PrivateKeyPassPhrase;
                    connection.Terminal.SSHGatewayPrivateKeyPromptForPassPhrase = key.PrivateKeyPromptForPassPhrase;

                    // The key's override username and password win over the values from the
                    // gateway credential source set above.
                    if (!string.IsNullOrEmpty(key.PrivateKeyOverrideUsername))
                        terminal.JumpUser = key.PrivateKeyOverrideUsername;
                    if (!string.IsNullOrEmpty(key.PrivateKeyOverridePassword))
                        terminal.JumpPassword = key.PrivateKeyOverridePassword.ToSecretString();
                }

                // The Password type is replaced by the user's personal private key from the
                // template manager, whose type, data, file name and passphrase settings are copied
                // into the gateway fields the same way.
                if (connection.Terminal.SSHGatewayPrivateKeyType == PrivateKeyType.Password)
                {
                    var passwordPrivateKey = TemplateManager.CreateMyPersonalPrivateKey(false);
                    connection.Terminal.SSHGatewayPrivateKeyType = passwordPrivateKey.Credentials.PrivateKeyType;
                    connection.Terminal.SSHGatewayPrivateKeyData = passwordPrivateKey.Credentials.PrivateKeyData;
                    connection.Terminal.SSHGatewayPrivateKeyFileName = passwordPrivateKey.Credentials.PrivateKeyFileName;
                    connection.Terminal.SSHGatewayPrivateKeyPassPhrase = passwordPrivateKey.Credentials.PrivateKeyPassPhrase;
                    connection.Terminal.SSHGatewayPrivateKeyPromptForPassPhrase = passwordPrivateKey.Credentials.PrivateKeyPromptForPassPhrase;

                    if (!string.IsNullOrEmpty(passwordPrivateKey.Credentials.PrivateKeyOverrideUsername))
                        terminal.JumpUser = passwordPrivateKey.Credentials.PrivateKeyOverrideUsername;
                    if (!string.IsNullOrEmpty(passwordPrivateKey.Credentials.PrivateKeyOverridePassword))
                        terminal.JumpPassword = passwordPrivateKey.Credentials.PrivateKeyOverridePassword.ToSecretString();
                }

                // Builds the gateway key from the gateway fields as rewritten above; a null result
                // or NoKey leaves the jump key fields unset.
                var key1 = connection.Terminal.ToSSHGatewayPrivateKey();
                if (key1 != null)
                {
                    if (key1.PrivateKeyType != PrivateKeyType.NoKey)
                    {
                        // DataFile keys only set JumpKeyData when data exists; every other type
                        // uses the file name as the jump key path.
                        if (key1.PrivateKeyType == PrivateKeyType.DataFile)
                        {
                            if (!string.IsNullOrEmpty(key1.PrivateKeyData))
                                terminal.JumpKeyData = key1.PrivateKeyData;
                        }
                        else
                        {
                            terminal.JumpKeyFilePath = key1.PrivateKeyFileName;
                        }

                        if (!string.IsNullOrEmpty(terminal.JumpKeyFilePath) || !string.IsNullOrEmpty(terminal.JumpKeyData))
                        {
                            // A stored gateway passphrase is used as it is, and the sheet replaces
                            // it when prompting is on; an empty result leaves JumpKeyFilePassword
                            // unset. Unlike the main key, a stored passphrase does not switch
                            // prompting off here, so the sheet shows whenever the prompt flag is
                            // set.
                            if (!string.IsNullOrEmpty(connection.Terminal.SSHGatewayPrivateKeyPassPhrase) || connection.Terminal.SSHGatewayPrivateKeyPromptForPassPhrase)
                            {
                                var passphrase = connection.Terminal.SSHGatewayPrivateKeyPassPhrase;
                                if (connection.Terminal.SSHGatewayPrivateKeyPromptForPassPhrase)
                                {
                                    var privateKeyPassphraseViewController = new PrivateKeyPassphraseViewController();
                                    var dialogResult = DialogHelper.RunSheetForController(privateKeyPassphraseViewController);
                                    passphrase = privateKeyPassphraseViewController.Passphrase;
                                }

                                if (!string.IsNullOrEmpty(passphrase))
                                    terminal.JumpKeyFilePassword = passphrase.ToSecretString();
                            }
                        }
                    }
                }
            }

            // Entered when either a proxy type or a proxy mode is set, but only the two modes
            // below assign anything; any other mode leaves the terminal's proxy fields unchanged.
            if (connection.Terminal.ProxyType != TelnetTerminalProxyType.None || connection.Terminal.ProxyMode != ProxyMode.Off)
            {
                switch (connection.Terminal.ProxyMode)
                {
                    // The proxy comes from another entry's ProxyTunnel, and a missing entry or
                    // tunnel sets nothing. SOCKS4A is sent as SOCKS4. Tunnel types outside these
                    // four keep the terminal's current ProxyType, while host, port and user are
                    // still copied.
                    case ProxyMode.UsePredefinedProxy:
                        var proxyConnection = ConnectionManager.FindConnection(connection.Terminal.LinkedProxyID);
                        if (proxyConnection != null)
                        {
                            if (proxyConnection.ProxyTunnel != null)
                            {
                                var proxy = proxyConnection.ProxyTunnel;
                                switch (proxy.ProxyType)
                                {
                                    case ProxyTunnelType.HTTP:
                                        terminal.ProxyType = ProxyType.HTTP;
                                        break;
                                    case ProxyTunnelType.SOCKS4:
                                    case ProxyTunnelType.SOCKS4A:
                                        terminal.ProxyType = ProxyType.SOCKS4;
                                        break;
                                    case ProxyTunnelType.SOCKS5:
                                        terminal.ProxyType = ProxyType.SOCKS5;
                                        break;
                                }
                                terminal.ProxyHost = proxy.ProxyHost;
                                terminal.ProxyPort = proxy.ProxyPort;
                                terminal.ProxyUser = proxy.Username;
                                if (!string.IsNullOrEmpty(proxy.Password))
                                    terminal.ProxyPassword = SecretStringUtils.FromString(proxy.Password);
                            }
                        }
                        break;
                    // Inline proxy settings from the entry itself; types other than HTTP, SOCKS4
                    // and SOCKS5 leave ProxyType unchanged.
                    case ProxyMode.UseProxy:
                        switch (connection.Terminal.ProxyType)
                        {
                            case TelnetTerminalProxyType.HTTP:
                                terminal.ProxyType = ProxyType.HTTP;
                                break;
                            case TelnetTerminalProxyType.SOCKS4:
                                terminal.ProxyType = ProxyType.SOCKS4;
                                break;
                            case TelnetTerminalProxyType.SOCKS5:
                                terminal.ProxyType = ProxyType.SOCKS5;
   
                                break;
                        }
                        
                        terminal.ProxyHost = connection.Terminal.ProxyHost;
                        // A port of zero or below defaults to 80.
                        terminal.ProxyPort = connection.Terminal.ProxyHostPort > 0 ? connection.Terminal.ProxyHostPort : 80;
                        terminal.ProxyDnsLookup = GetProxyDnsLookup(connection);

                        // A linked credential entry takes precedence over the inline proxy
                        // username and password; if it resolves to null, neither user nor password
                        // is set.
                        if (!string.IsNullOrEmpty(connection.Terminal.ProxyCredentialConnectionID))
                        {
                            var proxyInfo = BusinessManager.ConnectionService.GetCredentialResolved(connection, connection.Terminal.ProxyCredentialConnectionID);
                            if (proxyInfo != null)
                            {
                                terminal.ProxyUser = proxyInfo.UserName;
                                if (!string.IsNullOrEmpty(proxyInfo.Password))
                                    terminal.ProxyPassword = SecretStringUtils.FromString(proxyInfo.Password);
                            }
                        }
                        else
                        {
                            terminal.ProxyUser = connection.Terminal.ProxyUsername;
                            if (!string.IsNullOrEmpty(connection.Terminal.ProxyPassword))
                                terminal.ProxyPassword = SecretStringUtils.FromString(connection.Terminal.ProxyPassword);
                        }
                        break;
                }
            }

            // A null or empty host is sent as an empty string.
            if (!string.IsNullOrEmpty(connection.Terminal.Host))
                terminal.Host = connection.Terminal.Host;
            else
                terminal.Host = string.Empty;

            // Only exactly zero falls back to 22; any other value is passed through unchanged.
            terminal.Port = connection.Terminal.HostPort == 0 ? 22 : connection.Terminal.HostPort;

            if (!string.IsNullOrEmpty(connection.Terminal.Username))
                terminal.User = connection.Terminal.Username;

            // With AlwaysAskForPassword on, the prompt's answer replaces the stored password; an
            // empty result leaves terminal.Password unassigned.
            string password = connection.Terminal.Password;
            if (connection.Terminal.AlwaysAskForPassword)
                password = UIService.ShowLoginPassword(null);
            if (!string.IsNullOrEmpty(password))
                terminal.Password = password.ToSecretString();

            // Removes any tunnels already on the terminal; this method adds none back.
            terminal.ClearAllTunnels();

            terminal.InternetProtocol = connection.Terminal.InternetProtocol.ToNetworkFamilyHint();

            terminal.X11Forwarding = connection.Terminal.UseX11Forwarding;
            if (connection.Terminal.UseX11Forwarding)
            {
                // Default maps to the MIT cookie protocol; any other value leaves
                // X11Authentication as it was.
                switch (connection.Terminal.X11Protocol)
                {
                    case X11AuthenticationProtocol.Default:
                    case X11AuthenticationProtocol.MITMAGICCOOKIE1:
                        terminal.X11Authentication = "MIT-MAGIC-COOKIE-1";
                        break;
                    case X11AuthenticationProtocol.XDM_AUTHORIZATION_1:
                        terminal.X11Authentication = "XDM-AUTHORIZATION-1";
                        break;
                }
                terminal.X11AuthorityFile = connection.Terminal.X11AuthorityFilePath;
                // The display is only assigned when a location is given.
                if (!string.IsNullOrEmpty(connection.Terminal.X11DisplayLocation))
                    terminal.X11Display = connection.Terminal.X11DisplayLocation;
            }

            // The entry's font is used only if it resolves and is monospaced; otherwise Courier is
            // used at the same size. Example: a proportional font at size 12 gives Courier 12.
            var font = FontHelper.GetFont(connection.Terminal.FontMac, (nfloat)connection.Terminal.FontSizeMac);
            if (font != null && font.HasTraits(AppKit.NSFontSymbolicTraits.MonoSpaceTrait))
                terminal.TerminalControl.SetFont(connection.Terminal.FontMac, (float)connection.Terminal.FontSizeMac);
            else
                terminal.TerminalControl.SetFont("Courier", (float)connection.Terminal.FontSizeMac);

            // Verbosity is only set when Verbose is on, and the logging step at the end may raise
            // it further.
            if (connection.Terminal.Verbose)
                terminal.VerboseLevel = (short)connection.Terminal.VerbosityLevelMac;

            terminal.AgentForwarding = connection.Terminal.AllowAgentForwarding;
            terminal.TcpKeepAlive = connection.Terminal.EnableTCPKeepalives;
            // The ping interval is only set when the keepalive is managed locally, while
            // TcpKeepAlive above is set in every case.
            if (connection.Terminal.LocallyManagedTCPKeepalive)
                terminal.PingInterval = connection.Terminal.TCPKeepaliveInterval;

            TerminalColorList colorSet = null;
            // A custom palette comes from the entry; otherwise the global SSH palette is used.
            if (connection.Terminal.ColorMode == TerminalColorMode.CreateCustomPalette)
                colorSet = connection.Terminal.GetColorList();
            else
                colorSet = OptionManager.Options.GetSSHTerminalColorList();

            terminal.TerminalControl.DefaultBackground = colorSet.ColorDefaultBackground.ToNSColor();
            terminal.TerminalControl.DefaultForeground = colorSet.ColorDefaultForeground.ToNSColor();

            terminal.TerminalControl.CursorBackground = colorSet.ColorCursorColor.ToNSColor();
            terminal.TerminalControl.CursorForeground = colorSet.ColorCursorText.ToNSColor();

            // Fills the sixteen ANSI slots: the eight normal colors, then the eight bright ones
            // taken from the palette's Bold colors.
            terminal.TerminalControl.SetColor(SSHTerminalColor.Black, colorSet.ColorANSIBlack.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.Red, colorSet.ColorANSIRed.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.Green, colorSet.ColorANSIGreen.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.Yellow, colorSet.ColorANSIYellow.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.Blue, colorSet.ColorANSIBlue.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.Magenta, colorSet.ColorANSIMagenta.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.Cyan, colorSet.ColorANSICyan.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.White, colorSet.ColorANSIWhite.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightBlack, colorSet.ColorANSIBlackBold.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightRed, colorSet.ColorANSIRedBold.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightGreen, colorSet.ColorANSIGreenBold.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightYellow, colorSet.ColorANSIYellowBold.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightBlue, colorSet.ColorANSIBlueBold.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightMagenta, colorSet.ColorANSIMagentaBold.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightCyan, colorSet.ColorANSICyanBold.ToNSColor());
            terminal.TerminalControl.SetColor(SSHTerminalColor.BrightWhite, colorSet.ColorANSIWhiteBold.ToNSColor());

            terminal.TerminalControl.BackscrollMax = connection.Terminal.MaxScrollbackLines;
            terminal.ExpectedPasswordPrompt = connection.Terminal.ExpectedPasswordPrompt;

            bool interactiveAuthOnTerminal;
            // Default defers to the global option, and only True turns the feature on. Example:
            // entry Default with global True gives true; entry False gives false whatever the
            // global value.
            if (connection.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.Default)
                 interactiveAuthOnTerminal = OptionManager.Options.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.True;
            else
                 interactiveAuthOnTerminal = connection.Terminal.InteractiveAuthOnTerminal == DefaultBoolean.True;
            terminal.InteractiveAuthOnTerminal = interactiveAuthOnTerminal;

            terminal.TerminalControl.ResetScrollOnDisplay = NativeSshManager.GetResetScrollOnDisplay(connection);

            // Logging is on if either the global option or the entry asks for it. Log output is
            // then kept off the terminal screen, and a verbosity below 1 is raised to Normal,
            // while a higher level set above is kept.
            if (OptionManager.Options.EnableSessionLogging || connection.Terminal.EnableLogging)
            {
                terminal.LogToTerminal = false;
                if (terminal.VerboseLevel < 1)
                    terminal.VerboseLevel = (short)LogLevel.Normal;
            }
        }

        public EmbeddedSshTerminalConnector()
        {
        }

        /// <summary>
        /// Wraps the connection result in the SSH terminal view controller that hosts the session.
        /// </summary>
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            return new EmbeddedSshTerminalViewController(result);
        }

        /// <summary>
        /// Maps the entry's proxy DNS setting: On resolves at the proxy (Remote), Off resolves
        /// locally, and Auto or any unknown value uses the default.
        /// </summary>
        private static ProxyResolveHint GetProxyDnsLookup(Connection connection)
        {
            switch (connection.Terminal.ProxyDnsLookupType)
            {
                case TelnetTerminalDnsLookupType.On:
                    return ProxyResolveHint.Remote;
                case TelnetTerminalDnsLookupType.Auto:
                    return ProxyResolveHint.Default;
                case TelnetTerminalDnsLookupType.Off:
                    return ProxyResolveHint.Local;
                default:
                    return ProxyResolveHint.Default;
            }
        }

        /// <summary>
        /// Returns the gateway username and password. Specify copies them straight from the gateway
        /// settings, and Vault resolves them through a temporary clone. Any other source returns an
        /// empty info, so the caller sets neither JumpUser nor JumpPassword.
        /// </summary>
        private static CredentialModeInfo GetSSHGatewayCredentialInfo(Connection connection)
        {
            var info = new CredentialModeInfo();
            var sshgatewayCredentialInfo = connection.Terminal.GetSSHGatewayCredentialModeInfo();
            switch (sshgatewayCredentialInfo.CredentialSource)
            {
                case CredentialSourceMode.Specify:
                    info.UserName = sshgatewayCredentialInfo.UserName;
                    info.Password = sshgatewayCredentialInfo.Password;
                    break;
                case CredentialSourceMode.Vault:
                    // The clone is turned into a credential entry that points at the gateway's
                    // credential, so the credential service can fill HostUserName and HostPassword
                    // on it without validating the entry.
                    var tempCon = connection.Clone(false);
                    tempCon.ConnectionType = ConnectionType.CredentialEntry;
                    tempCon.ConnectionSubType = null;
                    tempCon.CredentialDynamicDescription = sshgatewayCredentialInfo.CredentialDynamicDescription;
                    tempCon.CredentialDynamicValue = sshgatewayCredentialInfo.CredentialDynamicValue;
                    tempCon.CredentialConnectionID = sshgatewayCredentialInfo.CredentialConnectionID;
                    tempCon.CredentialConnectionGroup = sshgatewayCredentialInfo.CredentialConnectionGroup;
                    CredentialTypeService.PrepareCredentials(tempCon, sshgatewayCredentialInfo.CredentialConnectionID,
                        CredentialRepositoryDestination.ExternalSource, null, CredentialResolveMode.DoNotValidateCredentialEntry);
                    info.UserName = tempCon.HostUserName;
                    info.Password = tempCon.HostPassword;
                    break;
            }
            return info;
        }
    }
}
