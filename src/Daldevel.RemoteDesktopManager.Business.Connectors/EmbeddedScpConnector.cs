/*
 * Builds an ScpClient from the connection's Scp settings and wraps it in an embedded native
 * transfer view. Private key settings come first, because they can replace the user name that is
 * copied to the client later. After that come host, port, user, an optional stored password and
 * optional proxy settings. Any exception is logged, and the method then returns null.
 */
namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    using Results;
    using Managers;
    using Business;
    using Daldevel;
    using System;
	using Daldevel.Protocols;
	using static Daldevel.RemoteDesktopManager.Kernel;

    [ConnectorForConnectionTypeDescriptor(typeof(ScpConnectionTypeDescriptor), false)]
    [ConnectorForConnectionTypeDescriptor(typeof(ScpConnectionTypeDescriptor), true)]
    public class EmbeddedScpConnector : EmbeddedConnector
    {
        #region Constructor

        public EmbeddedScpConnector()
        {
        }


	    #endregion

	    #region Connectors Method

	    protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult connectionResult)
	    {
		    try
		    {
				ScpClient client = new ScpClient();
				// Transfer buffer size is fixed at 20000 for every session.
				client.TransferBufferSize = 20000;

				var connection = connectionResult.Connection;

				var privateKey = connection.Scp.ToPrivateKey();

				if (privateKey != null)
				{
					// This overwrites connection.Scp.UserName, so it has to run before client.User
					// is set below.
					if (!String.IsNullOrEmpty(privateKey.PrivateKeyOverrideUsername))
						connection.Scp.UserName = privateKey.PrivateKeyOverrideUsername;

					// A stored passphrase clears the prompt flag, so the dialog below is skipped
					// and the stored value is used.
					if (!String.IsNullOrEmpty(privateKey.PrivateKeyPassPhrase))
						privateKey.PrivateKeyPromptForPassPhrase = false;

					// A key string type sends the key data and clears the path; any other type
					// sends the file name and clears the data.
					if (privateKey.PrivateKeyType == PrivateKeyType.RSA_PrivateKeyString)
					{
						client.SshKeyPath = String.Empty;
						client.SshKeyData = privateKey.PrivateKeyData;
					}
					else
					{
						client.SshKeyPath = privateKey.PrivateKeyFileName;
						client.SshKeyData = String.Empty;
					}

					// Passphrase handling only applies when either a key path or key data is
					// present.
					if (!string.IsNullOrEmpty(client.SshKeyPath) || !string.IsNullOrEmpty(client.SshKeyData))
					{
						if (!string.IsNullOrEmpty(privateKey.PrivateKeyPassPhrase) || privateKey.PrivateKeyPromptForPassPhrase)
						{
							string passphrase = privateKey.PrivateKeyPassPhrase;
							// When prompting, the dialog's answer replaces any stored passphrase,
							// and an empty answer leaves SshKeyPassword unset.
							if (privateKey.PrivateKeyPromptForPassPhrase)
							{
								var pkPassphrase = new PrivateKeyPassphraseViewController();
								DialogHelper.RunSheetForController(pkPassphrase);
								passphrase = pkPassphrase.Passphrase;
							}

							if (!string.IsNullOrEmpty(passphrase))
							{
								client.SshKeyPassword = passphrase.ToSecretString();
							}
						}
					}
				}

				client.VerboseLevel = (short)connection.Scp.VerboseLevel;
				client.Host = connection.Scp.Host;
				client.Port = connection.Scp.Port;
				client.User = connection.Scp.UserName;

				// With AlwaysAskForPassword set, no password is assigned to the client.
				if (!connection.Scp.AlwaysAskForPassword)
				{
					SecretString password = connection.Scp.Password.ToSecretString();
					client.Password = password;
				}

				if (connection.Scp.UseProxy)
				{
					client.ProxyHost = connection.Scp.ProxyHost;
					client.ProxyUser = connection.Scp.ProxyUserName;
					SecretString proxyPassword = connection.Scp.ProxyPassword.ToSecretString();
					client.ProxyPassword = proxyPassword;
					client.ProxyPort = connection.Scp.ProxyPort;

					// HTTP1_1 maps to Http, HTTP1_1_Credentials maps to Http10, and the digest
					// type maps to HttpDigest.
					switch (connection.Scp.ProxyType)
					{
						case ProxyTunnelType.HTTP1_1:
							client.ProxyType = ProxyType.Http;
							break;
						case ProxyTunnelType.HTTP1_1_Credentials:
							client.ProxyType = ProxyType.Http10;
							break;

						case ProxyTunnelType.HTTP1_1_AutenticationDigest:
							client.ProxyType = ProxyType.HttpDigest;
							break;
						// Any other tunnel type, including ones added later, falls back to Socks5.
						default:
							client.ProxyType = ProxyType.Socks5;
							break;
					}
				}

				// The local path and the three logging settings are passed straight through to the
				// view.
				return new EmbeddedFtpNativeViewController(connectionResult, client, connection.Scp.LocalPath, connection.Scp.ShowLogs, connection.Scp.LogToFile, connection.Scp.LogPath);
			}
			catch (Exception e)
		    {
				// The error is logged and not rethrown, so a failure while setting up the client
				// shows up as a null view.
				LogService.LogError(e);
			}

		    return null;
	    }

	    #endregion
    }
}
