/*
 * Builds a native FTP client from a connection's Ftp settings and hands it to an embedded view
 * controller. CreateFrame copies the transfer, logging, host and credential options and maps the
 * stored security mode onto the client. It applies the TLS/SSL channel flags only when a secure
 * mode was chosen. It then configures either an SSH tunnel or a plain proxy through the client's
 * Proxy* properties, taking key material from PrivateKeyManager. Any exception while building the
 * client is logged and yields a null view instead of propagating.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using Daldevel.Protocols;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(NativeFtpConnectionTypeDescriptor), true)]
    [ConnectorForConnectionTypeDescriptor(typeof(NativeFtpConnectionTypeDescriptor), false)]
    public class EmbeddedNativeFtpConnector : EmbeddedConnector
    {
        public EmbeddedNativeFtpConnector() : base()
        {
        }

        /// <summary>
        /// Returns null rather than throwing when any setting fails to apply, so callers must
        /// handle a missing view.
        /// </summary>
        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult connectionResult)
        {
            try
            {
                FtpClient ftpClient = new FtpClient();
                // The transfer buffer size is fixed here rather than taken from the connection
                // settings.
                ftpClient.TransferBufferSize = 20000;
                ftpClient.IsPassive = connectionResult.Connection.Ftp.PassiveMode;
                ftpClient.VerboseLevel = (short)connectionResult.Connection.Ftp.VerboseLevel;
                ftpClient.IsCommandReplyLogEnabled = connectionResult.Connection.Ftp.CommandReplyLogEnabled;
                ftpClient.Host = connectionResult.Connection.Ftp.Host;
                ftpClient.Port = connectionResult.Connection.Ftp.Port;
                ftpClient.User = connectionResult.Connection.Ftp.UserName;
                // When the password must be asked for each time, no stored password is copied, so
                // Password is never assigned.
                if (!connectionResult.Connection.Ftp.AlwaysAskForPassword)
                {
                    ftpClient.Password = connectionResult.Connection.Ftp.Password.ToSecretString();
                }
                // Only the three listed modes are mapped; any other stored value leaves Security
                // at the client's initial value.
                switch (connectionResult.Connection.Ftp.SecurityType)
                {
                    case FtpSecurityType.None:
                        ftpClient.Security = FtpClient.SecurityType.None;
                        break;
                    case FtpSecurityType.ExplicitWithFallback:
                        ftpClient.Security = FtpClient.SecurityType.ExplicitWithFallback;
                        break;
                    case FtpSecurityType.Explicit:
                        ftpClient.Security = FtpClient.SecurityType.Explicit;
                        break;
                }
                // The TLS, SSL and channel flags are skipped for plain FTP, so for example
                // SecurityType.None with TLS checked leaves IsTlsEnabled untouched.
                if (ftpClient.Security != FtpClient.SecurityType.None)
                {
                    ftpClient.IsTlsEnabled = connectionResult.Connection.Ftp.TLS;
                    ftpClient.IsSslEnabled = connectionResult.Connection.Ftp.SSL;
                    ftpClient.IsControlChannelClear = connectionResult.Connection.Ftp.ClearCommandChannel;
                    ftpClient.IsDataChannelSecure = connectionResult.Connection.Ftp.SecureTransfers;
                }
                // The SSH tunnel takes precedence: because the proxy branch is an else-if,
                // UseProxy and its settings are ignored whenever UseFtpOverSsh is set.
                if (connectionResult.Connection.Ftp.UseFtpOverSsh)
                {
                    DataPrivateKey dataPrivateKey = PrivateKeyManager.ResolvePrivateKey(connectionResult.Connection);
                    string ftpSshUserName = connectionResult.Connection.Ftp.FtpSshUserName;
                    // With no resolved key, only the SSH password set below is supplied for the
                    // tunnel login.
                    if (dataPrivateKey != null)
                    {
                        // A non-empty override name on the key replaces the configured SSH user
                        // name for the tunnel login.
                        if (!string.IsNullOrEmpty(dataPrivateKey.PrivateKeyOverrideUsername))
                        {
                            ftpSshUserName = dataPrivateKey.PrivateKeyOverrideUsername;
                        }
                        // Only one source is used: an embedded key passes its data and clears the
                        // path, and any other key type passes the file name and clears the data.
                        if (dataPrivateKey.PrivateKeyType == PrivateKeyType.Embedded)
                        {
                            ftpClient.SshKeyPath = string.Empty;
                            ftpClient.SshKeyData = dataPrivateKey.PrivateKeyData;
                        }
                        else
                        {
                            ftpClient.SshKeyPath = dataPrivateKey.PrivateKeyFileName;
                            ftpClient.SshKeyData = string.Empty;
                        }
                        // The stored passphrase is passed only when the user is not prompted for
                        // it.
                        if (!connectionResult.Connection.Ftp.PrivateKeyPromptForPassPhrase)
                        {
                            ftpClient.SshKeyPassword = connectionResult.Connection.Ftp.PrivateKeyPassPhrase.ToSecretString();
                        }
                    }
                    // The SSH endpoint reuses the client's proxy fields and is marked by
                    // ProxyType.SSH.
                    ftpClient.ProxyHost = connectionResult.Connection.Ftp.FtpSshHost;
                    ftpClient.ProxyUser = ftpSshUserName;
                    ftpClient.ProxyPassword = connectionResult.Connection.Ftp.FtpSshPassword.ToSecretString();
                    ftpClient.ProxyPort = connectionResult.Connection.Ftp.FtpSshPort;
                    ftpClient.ProxyType = ProxyType.SSH;
                }
                else if (connectionResult.Connection.Ftp.UseProxy)
                {
                    ftpClient.ProxyHost = connectionResult.Connection.Ftp.ProxyUrl;
                    ftpClient.ProxyUser = connectionResult.Connection.Ftp.ProxyUserName;
                    ftpClient.ProxyPassword = connectionResult.Connection.Ftp.ProxyPassword.ToSecretString();
                    ftpClient.ProxyPort = connectionResult.Connection.Ftp.ProxyPort;
                    // An unrecognised proxy type maps to ProxyType.None, so the host and
                    // credentials above are set while the type says none.
                    switch (connectionResult.Connection.Ftp.ProxyType)
                    {
                        case FtpProxyType.Http:
                            ftpClient.ProxyType = ProxyType.Http;
                            break;
                        case FtpProxyType.Socks4:
                            ftpClient.ProxyType = ProxyType.Socks4;
                            break;
                        case FtpProxyType.Socks5:
                            ftpClient.ProxyType = ProxyType.Socks5;
                            break;
                        default:
                            ftpClient.ProxyType = ProxyType.None;
                            break;
                    }
                }
                // The view controller receives the configured client together with the local
                // folder and the reply-log and file-log options.
                return new EmbeddedFtpNativeViewController(connectionResult, ftpClient, connectionResult.Connection.Ftp.LocalPath, connectionResult.Connection.Ftp.CommandReplyLogEnabled, connectionResult.Connection.Ftp.LogToFile, connectionResult.Connection.Ftp.LogPath);
            }
            catch (Exception ex)
            {
                LogService.LogError(ex);
                return null;
            }
        }
    }
}
