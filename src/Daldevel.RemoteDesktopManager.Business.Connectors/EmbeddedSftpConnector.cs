/*
 * Builds an SFTP client from a connection's Ftp settings and wraps it in the same embedded view
 * controller that the native FTP connector uses. CreateFrame copies the host, credentials and
 * verbosity. It applies a resolved private key directly to the SSH login. It can also route the
 * connection through an HTTP or SOCKS proxy. Failures are logged and produce a null view.
 */
using System;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(SFTPConnectionTypeDescriptor), true)]
    [ConnectorForConnectionTypeDescriptor(typeof(SFTPConnectionTypeDescriptor), false)]
    public class EmbeddedSftpConnector : EmbeddedConnector
    {
        public EmbeddedSftpConnector()
            : base()
        {
        }

		/// <summary>
		/// Unlike the FTP connector, this has no security-mode or passive setting; the SSH key and
		/// the proxy are the only optional layers.
		/// </summary>
		protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult connectionResult)
		{
            try
            {
                SftpClient sftpClient = new SftpClient();
                sftpClient.TransferBufferSize = 20000;
                sftpClient.VerboseLevel = (short)connectionResult.Connection.Ftp.VerboseLevel;
                // An empty or missing server command is not assigned, so the client's own default
                // stays in place.
                if (!string.IsNullOrEmpty(connectionResult.Connection.Ftp.ServerCommand))
                {
                    sftpClient.ServerCommand = connectionResult.Connection.Ftp.ServerCommand;
                }
                sftpClient.Host = connectionResult.Connection.Ftp.Host;
                sftpClient.Port = connectionResult.Connection.Ftp.Port;
                sftpClient.User = connectionResult.Connection.Ftp.UserName;
                // When AlwaysAskForPassword is set, the stored password is skipped and Password is
                // not assigned.
                if (!connectionResult.Connection.Ftp.AlwaysAskForPassword)
                {
                    sftpClient.Password = connectionResult.Connection.Ftp.Password.ToSecretString();
                }
                // The key's override user name is not consulted here, so User stays the configured
                // UserName.
                DataPrivateKey dataPrivateKey = PrivateKeyManager.ResolvePrivateKey(connectionResult.Connection);
                if (dataPrivateKey != null)
                {
                    // Embedded keys pass their data with an empty path, while file-based keys pass
                    // the path with empty data.
                    if (dataPrivateKey.PrivateKeyType == PrivateKeyType.Embedded)
                    {
                        sftpClient.SshKeyPath = string.Empty;
                        sftpClient.SshKeyData = dataPrivateKey.PrivateKeyData;
                    }
                    else
                    {
                        sftpClient.SshKeyPath = dataPrivateKey.PrivateKeyFileName;
                        sftpClient.SshKeyData = string.Empty;
                    }
                    // The stored passphrase is applied only when no prompt is configured.
                    if (!connectionResult.Connection.Ftp.PrivateKeyPromptForPassPhrase)
                    {
                        sftpClient.SshKeyPassword = connectionResult.Connection.Ftp.PrivateKeyPassPhrase.ToSecretString();
                    }
                }
                // Proxy settings apply only when UseProxy is set; otherwise the Proxy* properties
                // keep their initial values.
                if (connectionResult.Connection.Ftp.UseProxy)
                {
                    sftpClient.ProxyHost = connectionResult.Connection.Ftp.ProxyUrl;
                    sftpClient.ProxyUser = connectionResult.Connection.Ftp.ProxyUserName;
                    sftpClient.ProxyPassword = connectionResult.Connection.Ftp.ProxyPassword.ToSecretString();
                    sftpClient.ProxyPort = connectionResult.Connection.Ftp.ProxyPort;
                    // Any proxy type other than HTTP, SOCKS4 or SOCKS5 maps to ProxyType.None even
                    // though the host and credentials were assigned.
                    switch (connectionResult.Connection.Ftp.ProxyType)
                    {
                        case FtpProxyType.Http:
                            sftpClient.ProxyType = ProxyType.Http;
                            break;
                        case FtpProxyType.Socks4:
                            sftpClient.ProxyType = ProxyType.Socks4;
                            break;
                        case FtpProxyType.Socks5:
                            sftpClient.ProxyType = ProxyType.Socks5;
                            break;
                        default:
                            sftpClient.ProxyType = ProxyType.None;
                            break;
                    }
                }
                // The SftpClient is passed where the FTP connector passes its FtpClient, with the
                // same local path and logging options.
                return new EmbeddedFtpNativeViewController(connectionResult, sftpClient, connectionResult.Connection.Ftp.LocalPath, connectionResult.Connection.Ftp.CommandReplyLogEnabled, connectionResult.Connection.Ftp.LogToFile, connectionResult.Connection.Ftp.LogPath);
            }
            catch (Exception ex)
            {
                // Any exception while configuring the client, including during key resolution, is
                // logged and turned into a null view.
                LogService.LogError(ex);
                return null;
            }
		}
    }
}
