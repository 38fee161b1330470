/*
 * Runs an SSH outgoing tunnel inside an embedded view whose content is a log view. Setup creates
 * the tunnel object, opens the SSH session and prepares the port forward. Connect starts the
 * forward, and Disconnecting stops it. Setup must run first, because it is the only place the
 * tunnel is created. Each step appends timestamped lines to the shared log. Server prompts for
 * keyboard-interactive login are sent to a UI dialog by SSHAuthenticationRequestHandler.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Rebex.Net;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedSshTunnelViewController : BaseEmbeddedViewController
    {
        /// <summary>
        /// Null until Setup assigns it, so Connect and Disconnecting depend on Setup having run.
        /// </summary>
        SshOutgoingTunnel _sshOutgoingTunnel;

        /// <summary>
        /// Its view becomes this controller's view, and LogData appends to its Log text.
        /// </summary>
        EmbeddedLogViewController _embeddedLogViewController = new EmbeddedLogViewController();

        public EmbeddedSshTunnelViewController(EmbeddedConnectionResult connectionResult)  : base(connectionResult, null)
        {
        }

        /// <summary>
        /// An exception is logged, written to the view and shown to the user before false is
        /// returned. A start that only returns false is written to the log, and true is still
        /// returned.
        /// </summary>
        public override bool Connect()
        {
            try
            {
                if (_sshOutgoingTunnel.StartTunnel())
                {
                    LogData(MsgResources.TunnelStarted);
                    return true;
                }
                LogData(MsgResources.UnableToStartTheTunnel);
                return true;
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogSilentError(ex);
                LogData(ex.Message);
                Kernel.UIService.ShowErrorMessage(MsgResources.UnableToConnectVerifyYourSettings + Environment.NewLine + Environment.NewLine + ex.Message, false);
                return false;
            }
        }

        public override void Disconnecting()
        {
            // The tunnel is stopped before the base class runs its own teardown.
            _sshOutgoingTunnel.StopTunnel();
            base.Disconnecting();
        }

        public override void LoadView()
        {
            View = _embeddedLogViewController.View;
        }


        public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
        {           
            _sshOutgoingTunnel = new SshOutgoingTunnel();

            // A port below 1, such as 0 when none is set, becomes the standard SSH port 22. A port
            // such as 2222 is kept as it is.
            int sshPort = connection.Putty.Port;
            if (sshPort < 1)
            {
                sshPort = 22;
            }

            LogData(UIResources.lblHost + ": " + connection.Putty.Host);
            LogData(UIResources.lblPort + ": " + sshPort);
            LogData(UIResources.lblLogin + ": " + connection.Putty.LoginName);

            Kernel.PrivateKeyService.ApplyPrivateKey(connection);

            // The key file name is logged only when there is no embedded key data. Embedded data
            // is logged just as "embedded", and its content is never written.
            if (!String.IsNullOrEmpty(connection.Putty.PrivateKeyFileName))
            {
                if (String.IsNullOrEmpty(connection.Putty.PrivateKeyData))
                {
                    LogData(UIResources.lblPrivateKey + ": " + connection.Putty.PrivateKeyFileName);
                }
            }
            if (!String.IsNullOrEmpty(connection.Putty.PrivateKeyData))
            {
                LogData(UIResources.lblPrivateKey + ": " + UIResources.lblEmbedded);
            }

            RebexHelper.SSHCredential credential = RebexHelper.GetCredential(connection.Putty.LoginName,
                connection.Putty.Password, connection.Putty.AlwaysAskForPassword);

            // A null credential ends setup with false before any session is attempted.
            if (credential == null)
                return false;

            // The auth handler and LogData are passed in so the session can prompt the user and
            // write to this log.
            if (!_sshOutgoingTunnel.CreateSshSession(connection.Putty.Host, sshPort, credential.LoginName,
                credential.Password, connection.Putty.PrivateKeyFileName, connection.Putty.PrivateKeyData,
                connection.Putty.PrivateKeyPassPhrase, SSHAuthenticationRequestHandler, LogData))
            {
                LogData(MsgResources.UnableToEstablishASSHSession);
                return true;
            }
            LogData(MsgResources.SSHSessionEstablish);

            LogData(UIResources.lblLocalIP + ": " + connection.Putty.SshLocalIp);
            LogData(UIResources.lblLocalPort + ": " + connection.Putty.SshLocalPort);
            LogData(UIResources.lblRemotePort + ": " + connection.Putty.SshRemotePort);
            // Forwards SshLocalIp:SshLocalPort to SshRemotePort on the same host that runs the SSH
            // server.
            if (!_sshOutgoingTunnel.PrepareOutgoingTunnel(connection.Putty.SshLocalIp,
                connection.Putty.SshLocalPort,
                connection.Putty.Host,
                connection.Putty.SshRemotePort))
            {
                LogData(MsgResources.UnableToCreateAnOutgoingTunnel);
                return true;
            }

            LogData(MsgResources.OutgoingTunnelEstablished);
            return true;
        }

        void LogData(string data)
        {
            // Each entry is prefixed with the local time and ended with a newline, by rebuilding
            // the whole Log string.
            _embeddedLogViewController.Log += $"{DateTime.Now}: {data}{Environment.NewLine}";
        }

        void SSHAuthenticationRequestHandler(object sender, SshAuthenticationRequestEventArgs e)
        {
            // A request with no instructions and no items gets no dialog and is left unanswered.
            if (string.IsNullOrEmpty(e.Instructions) && e.Items.Count == 0)
            {
                return;
            }

            IPromptAuthenticationRequestResult result = Kernel.UIService.ShowPromptAuthenticationRequest(e.Items);

            if (result.Cancel)
            {
                // A cancelled dialog cancels the authentication request itself.
                e.Cancel = true;
                return;
            }

            foreach (SshAuthenticationRequestItem item in result.Items)
            {
                // Responses are matched by prompt text. Only the first item with an equal prompt
                // is updated, and answers with no matching prompt are ignored.
                SshAuthenticationRequestItem itemToUpdate = e.Items.FirstOrDefault(p => p.Prompt == item.Prompt);
                if (itemToUpdate != null)
                {
                    itemToUpdate.Response = item.Response;
                }
            }
        }
    }
}
