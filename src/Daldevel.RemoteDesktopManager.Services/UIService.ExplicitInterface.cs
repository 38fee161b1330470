/*
 * Implements part of IUIService for the partial UIService class, mostly as explicit interface
 * members. Most prompts build a view controller, show it through
 * DialogHelper.RunSheetForController and map the returned DialogResult and form values onto a
 * small result object. Several members run their dialog on a thread-pool task or report through a
 * callback, so they return before the user answers. Docking and undocking look up a connected
 * embedded form through PopoutTrayManager by connection ID.
 */
using System;
using System.Security;
using System.Windows.Forms;
using System.Threading.Tasks;
using Client;
using Core;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Services
{
    public partial class UIService : IUIService, IService
    {
        /// <summary>
        /// Sender is passed by ref so that, on OK, the caller's variable is replaced with the
        /// credentials of the connection chosen in the sheet.
        /// </summary>
        private void Connection_CredentialSessionPrompt(ref CredentialsConnection Sender, Connection[] conn)
        {
            var securityErrorString = Sender.SecurityErrorString;
            // Replace removes every occurrence of the marker, not just a leading one; for example
            // "Error: bad key" becomes "bad key" for display.
            if (securityErrorString.StartsWith("Error: ", StringComparison.InvariantCulture)) { securityErrorString = securityErrorString.Replace("Error: ", string.Empty); }

            var featureActive = !PrivateConnectionManager.IsSupported || ConnectionManager.FeatureIgnoreCurrentSession;
            // && binds tighter than ||, so this is true when a private session is enabled and
            // current, or when the raw, unstripped error string starts with "Error: ".
            var privateActive = ConnectionManager.EnablePrivateSession && PrivateConnectionManager.IsCurrent || !string.IsNullOrEmpty(Sender.SecurityErrorString) && Sender.SecurityErrorString.StartsWith("Error: ", StringComparison.InvariantCulture);

            var form = new SelectCredentialViewController(conn, securityErrorString, featureActive, privateActive, true, true, true);

            if (DialogHelper.RunSheetForController(form) == DialogResult.OK)
            {
                Sender = form.SelectedConnection.Credentials;
            }
            else
            {
                // On any result other than OK, Sender is left unchanged and UserCancelTreatment
                // records the cancel for later checks.
                this.UserCancelTreatment = true;
            }
        }

        // Repeat of ShowSharePasswordPrompt (UIService.2.cs keeps the fuller one, with both outcomes): left out.
        // public ISharePasswordResult ShowSharePasswordPrompt()
        // {
        //     var form = new SharePasswordViewController();
        //     DialogHelper.RunSheetForController(form);

        //     return new SharePasswordResult()
        //     {
        //         Passphrase = form.Password,
        //         Canceled = form.DialogResult == DialogResult.Cancel
        //     };
        // }

        public IExportModeResult ShowSelectExportMode(Action<IExportModeResult> done)
        {
            // The form is shown modelessly, so this method returns null at once and the result
            // reaches the caller only through done.
            var form = new SelectExportModeViewController();
            // Done receives the chosen file name; IncludeCredentials and MasterKey are read from
            // the form when Done fires, and Canceled is always false on this path.
            form.Done = fileName =>
            {
                done(new ExportModeResult { Canceled = false, FileName = fileName, IncludeCredentials = form.IncludeCredentials, MasterKey = form.MasterKey });
            };

            form.Show();

            return null;
        }

        Task<ISelectTrueKeyEntryResult> IUIService.ShowSelectTrueKeyEntry(CredentialsConnection connection)
        {
            var form = new SelectTrueKeyEntryViewController(connection);

            // The sheet runs on a thread-pool task, so awaiting the returned task waits for the
            // user; Cancel is true only for DialogResult.Cancel, and PasswordName is read for any
            // result.
            return Task<ISelectTrueKeyEntryResult>.Factory.StartNew(() =>
                {
                    var dialogResult = DialogHelper.RunSheetForController(form);

                    return new SelectTrueKeyEntryResult()
                    {
                        PasswordName = form.PasswordName,
                        Cancel = dialogResult == DialogResult.Cancel
                    };
                });
        }

        void IUIService.OpenTrueKey(CredentialsConnection connection, Action<IOpenTrueKeyResult> done)
        {
            // Two nested Task.Run calls mean this returns immediately and done is invoked later on
            // a pool thread, never on the caller's thread.
            Task.Run(() => OpenVault());

            void OpenVault()
            {
                var TrueKeyForm = new TrueKeyUIViewController(connection);

                Task.Run(() =>
                {
                    TrueKeyForm.OpenVault();

                    // A null vault after OpenVault is reported to done as a cancellation;
                    // otherwise the vault itself is passed back.
                    if (TrueKeyForm.Vault is null)
                    {
                        done(new OpenTrueKeyResult() { Canceled = true });
                        return;
                    }

                    done(new OpenTrueKeyResult { Vault = TrueKeyForm.Vault });
                });
            }
        }

        IShutDownAgentProcessResult IUIService.ShowKillAgentProcess()
        {
            var shutDownAgentProcessResult = false;
            hubManagerService.TryKillAgentProcess();
            // Agent liveness is read right after the kill attempt, so ProcessShutDown is true only
            // if the agent already reports not alive at that moment.
            shutDownAgentProcessResult = agentSupervisor.IsAgentAlive == false;
            return new ShutDownAgentProcessResult() { ProcessShutDown = shutDownAgentProcessResult };
        }

        IOpenVpnAutocloseConnectionResult IUIService.ShowVPNAutoClose(Connection connection)
        {
            DialogResult result = DialogResult.None;
            // The local function runs synchronously here, before the return below, and assigns
            // result through the captured variable.
            ShowPromptVPNAutoclose();

            void ShowPromptVPNAutoclose()
            {
                var vpnForm = new VPNAutocloseConfirmationViewController(connection);
                result = DialogHelper.RunSheetForController(vpnForm);
            };
            // Only an explicit No counts as a cancel; Yes, None or any other result lets the
            // auto-close proceed.
            return new OpenVpnAutocloseConnectionResult { Cancel = result == DialogResult.No };
        }

        void IUIService.ShowSpawningDisconnectedView(CGRect toolbarRect)
        {
            var waitReconnectDisconnectedViewController = new WaitingForAgentViewController();
        }

        IWaitingForVPNResult IUIService.ShowWaitingForVPN(int timerMinutes)
        {
            // The dialog runs on a pool task and is not awaited, so the method reports Cancel =
            // false before the user has answered.
            Task.Run(() => ShowControllerFormThrdSafe());

            void ShowControllerFormThrdSafe()
            {
                var form = new WaitingForVPNViewController(timerMinutes);
                var dialogResult = DialogHelper.RunSheetForController(form);
            };
            return new WaitingForVPNResult { Cancel = false };
        }

        Action<Connection> IUIService.AfterOpeningEmbeddedConnection { get; set; }
        void IUIService.DockEmbeddedConnection(Connection connection)
        {
            // A form matches only if its connection has the same ID and the form, seen as
            // IFormConnectionContainer, reports it is connected; with no match, docking is
            // silently skipped.
            var recentTabbedform = PopoutTrayManager.FindEmbeddedForm(fc => fc.Connection != null && fc.Connection.ID == connection.ID && ((IFormConnectionContainer)fc).IsConnected);
            if (recentTabbedform == null) return;
            recentTabbedform.Dock();
        }

        void IUIService.UndockEmbeddedConnection(Connection connection)
        {
            // Uses the same match as docking: same connection ID and a connected container;
            // anything else makes the call a no-op.
            var validContainer = PopoutTrayManager.FindEmbeddedForm(fc => fc.Connection != null && fc.Connection.ID == connection.ID && ((IFormConnectionContainer)fc).IsConnected);
            if (validContainer == null)
            {
                return;
            }

            validContainer.Undock();
        }

        void IUIService.UserCancelError(String Error)
        {
            var form = new ErrorViewController(Error);
            DialogHelper.RunSheetForController(form);
        }

        void IUIService.UserCancelRDPError(String conXmlName)
        {
            var form = new RdpResetViewController(conXmlName);
            DialogHelper.RunSheetForController(form);
        }

        void IUIService.ShowSilentError(String message)
        {
            // The form is disposed as soon as the sheet returns, so nothing can read it after this
            // block.
            using (var form = new Client.SilentErrorViewController(message))
            {
                var res = DialogHelper.RunSheetForController(form);
            }
        }


        ISQLiteLoginResult IUIService.ShowSQLiteLogin(CredentialsConnection connection)
        {
            // The result starts as cancelled, so every outcome except OK reports Cancel with no
            // password.
            var result = new SQLiteLoginResult { Cancel = true };
            var form = new SQLiteLoginViewController();

            if (DialogHelper.RunSheetForController(form) == DialogResult.OK)
            {
                result.Cancel = false;
                result.Password = form.Password;
            }

            return result;
        }

        ISQLServerLoginResult IUIService.ShowSQLLogin(String userName, String database, Boolean userNameEditable, String domain, Boolean integratedSecurity, Boolean isOfflinePrompt)
        {
            var result = new SQLServerLoginResult();
            var form = new SQLServerLoginViewController();

            // The caller's values preset the form before it is shown; on OK only user name,
            // password and domain are copied back, and RememberCredentials is always set to false.
            form.UserName = userName;
            form.Database = database;
            form.UserNameEditable = userNameEditable;
            form.Domain = domain;
            form.IntegratedSecurity = integratedSecurity;
            form.IsOfflinePrompt = isOfflinePrompt;

            if (DialogHelper.RunSheetForController(form) == DialogResult.OK)
            {
                result.UserName = form.UserName;
                result.Password = form.Password;
                result.Cancel = false;
                result.Domain = form.Domain;
                result.RememberCredentials = false;
            }

            return result;
        }

        void IUIService.OnConnectionStateChanged(Connection Connection, System.Data.ConnectionState NewState)
        {
        }

        void IUIService.OnConnectionLoaded(IDataSource DataSource)
        {
            var all = ConnectionManager.OpenedUndockableEmbeddedConnections;
        }

        bool IUIService.ShowEmbeddedLogsUi(string connectionId)
        {
            // Returns whatever SelectLoadedProtocolLogger reports for the given connection ID,
            // with no extra handling here.
            return SelectLoadedProtocolLogger(connectionId);
        }
    }
}
