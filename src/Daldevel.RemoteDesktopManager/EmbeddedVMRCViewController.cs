/*
 * Embeds a VMware virtual machine console by turning a WebMKS ticket into a VNC session that runs
 * through a local WebSocket proxy. The constructor reads the VMRC settings and may ask for a VM
 * id. Setup uses those settings to get a ticket, start the proxy and point the VNC view at the
 * loopback port. Connect starts the view's session only when the constructor got as far as setting
 * the connect flag. Disconnecting, a lost view connection and an unexpected proxy close each
 * dispose the proxy and reset it to null, and the view events keep the status text and progress
 * state in step.
 */
namespace Daldevel.RemoteDesktopManager
{
    using System;
    using Foundation;

    public class EmbeddedVMRCViewController : BaseEmbeddedViewController, Daldevel.RemoteDesktopManager.Forms.IVNCView
    {
        private Daldevel.RemoteDesktopManager.Business.VmrcConfiguration configuration;
        /// <summary>
        /// Set to true only as the constructor's last step, so a cancelled VM id prompt leaves it
        /// false and Connect then does nothing.
        /// </summary>
        private bool willConnect;
        /// <summary>
        /// Starts false and is never reset, so only the first unexpected proxy close shows an error
        /// and starts a disconnect.
        /// </summary>
        private bool unexpectedCloseHandled;
        /// <summary>
        /// Created in Setup, then disposed and set to null by Disconnecting, by
        /// OnViewConnectionLost, or when View.Connect throws. Every dispose site checks for null
        /// first, so more than one teardown path can run without harm.
        /// </summary>
        private Daldevel.RemoteDesktopManager.Business.VMware.VMRCWebSocketProxy proxy;

        public EmbeddedVMRCViewController(Daldevel.RemoteDesktopManager.Business.Connectors.Results.EmbeddedConnectionResult embeddedConnectionResult): base(embeddedConnectionResult)
        {
            // These handlers clear the status text when the session comes up; on disconnect they
            // show the disconnected text and close the controller.
            this.View.OnConnected += new EventHandler(this.OnViewConnected);
            this.View.OnDisconnect += new EventHandler(this.OnViewDisconnect);
            this.View.PromptForCredentialsEnabled = false;
            // The settings come from the connection add-on's XML properties. Setup fails if they
            // are null.
            this.Configuration = Daldevel.RemoteDesktopManager.Business.VmrcConfiguration.FromXml(embeddedConnectionResult.Connection.AddOn.Properties);
            if (this.Configuration.PromptForVMName)
            {
                string vmId = null;
                // An empty or cancelled entry returns at once, which leaves WillConnect false.
                vmId = Kernel.UIService.ShowTextFieldDialog(Daldevel.RemoteDesktopManager.Properties.UIResources.FrmEnterAVMId_Title, null);
                if (string.IsNullOrEmpty(vmId))
                {
                    return;
                }
                this.Configuration.VMid = vmId;
            }
            this.WillConnect = true;
        }

        private Daldevel.RemoteDesktopManager.Business.VmrcConfiguration Configuration
        {
            get
            {
                return this.configuration;
            }
            set
            {
                this.configuration = value;
            }
        }

        private bool WillConnect
        {
            get
            {
                return this.willConnect;
            }
            set
            {
                this.willConnect = value;
            }
        }

        private Daldevel.RemoteDesktopManager.Business.VMware.VMRCWebSocketProxy Proxy
        {
            get
            {
                return this.proxy;
            }
            set
            {
                this.proxy = value;
            }
        }

        public EmbeddedARDView View
        {
            get
            {
                // The `as` cast gives null when the base view is not an EmbeddedARDView.
                return base.View as EmbeddedARDView;
            }
            set
            {
                base.View = value;
            }
        }

        /// <summary>
        /// pasting copied content from thinclient to the server
        /// </summary>
        public void PasteToDistantClipboard()
        {
            this.View.PasteToDistantClipboard();
        }

        public override bool Setup(Business.Connection connection, OpenConnectionMode openConnectionMode)
        {
            // Setup stops here if the base setup fails or if no settings were parsed.
            if (!base.Setup(connection, openConnectionMode) || this.Configuration == null)
            {
                return false;
            }
            Daldevel.VMware.VMwareClient client = new Daldevel.VMware.VMwareClient(this.Configuration.Hostname, this.Configuration.UserName, this.Configuration.Password);
            VimApi.VirtualMachineTicket tic = null;
            try
            {
                // A failure to get a ticket is only logged, and Setup returns false without
                // showing a dialog. A proxy failure later is both shown and logged.
                tic = client.AcquireWebMksTicket(this.Configuration.VMid);
            }
            catch (Exception exception)
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogError(exception.Message);
                return false;
            }
            if (tic == null)
            {
                return false;
            }
            // The ticket's host is used when present. Otherwise the configured hostname is used,
            // for example when the ticket host is empty.
            this.Proxy = new Daldevel.RemoteDesktopManager.Business.VMware.VMRCWebSocketProxy(string.IsNullOrEmpty(tic.host) ? this.Configuration.Hostname : tic.host, tic.ticket);
            // The close handler is subscribed before Start, so a close that happens during startup
            // still reaches OnProxyUnexpectedClose.
            this.Proxy.OnUnexpectedClose += new Daldevel.RemoteDesktopManager.Business.VMware.VMRCWebSocketProxy.ProxyEventHandler(this.OnProxyUnexpectedClose);
            try
            {
                this.Proxy.Start();
            }
            catch (Exception exception)
            {
                bool resultOkCancel = Kernel.UIService.ShowErrorMessage(exception.Message, false);
                Kernel.LogService.LogError(exception);
                return false;
            }
            // The VNC view connects only to the local proxy on loopback at the proxy's port.
            // Username and password are empty because the ticket was given to the proxy instead.
            VNCConnectionInformation connectionInformation = new VNCConnectionInformation { 
                Host = System.Net.IPAddress.Loopback.ToString(),
                Port = this.Proxy.Port,
                Username = string.Empty,
                Password = string.Empty,
                AltKeySymbol = VNCKeySymbol.AltLeft,
                CommandKeySymbol = VNCKeySymbol.CommandLeft,
                CtrlKeySymbol = VNCKeySymbol.CtrlLeft,
                ShiftKeySymbol = VNCKeySymbol.ShiftLeft,
                Encoding = VNCEncoding.Tight,
                StartFullscreen = this.Configuration.Fullsreen
            };
            return this.View.Setup(connectionInformation);
        }

        public override bool Connect()
        {
            // WillConnect is false when the VM id prompt was cancelled.
            if (!this.WillConnect)
            {
                return false;
            }
            this.View.Text = Daldevel.RemoteDesktopManager.Properties.MsgResources.Connecting.ToNSString();
            this.View.ShowProgressIndicator = true;
            this.EmbeddedContainer.IsProcessing = true;
            try
            {
                // When Connect returns false, the user sees a dialog, the busy state is cleared,
                // and the method returns false.
                if (!this.View.Connect())
                {
                    bool resultOkCancel = Kernel.UIService.ShowOkCancelDialog(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToConnectToTheHost, null);
                    this.View.ShowProgressIndicator = false;
                    this.EmbeddedContainer.IsProcessing = false;
                    return false;
                }
            }
            catch (Exception exception)
            {
                // On an exception, the error is shown in the view and in a tooltip naming the
                // host, and the proxy is released. Execution then goes on to the shared tail
                // below.
                string errorMessage = Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToConnectToTheHost + Environment.NewLine + exception.Message;
                this.View.Text = errorMessage.ToNSString();
                Kernel.UserNotificationService.ShowStatusToolTip(string.Empty, string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToConnectToHostX, this.Configuration.Hostname), null);
                if (this.Proxy != null)
                {
                    this.Proxy.Dispose();
                    this.Proxy = null;
                }
            }
            this.View.ShowProgressIndicator = false;
            this.EmbeddedContainer.IsProcessing = false;
            return true;
        }

        public override void LoadView()
        {
            // A new EmbeddedARDView is made here, and the View property returns it through its
            // cast. The rendering engine comes from the global options.
            this.View = new EmbeddedARDView();
            this.View.BackgroundColour = Client.ColorConstants.DefaultBackground;
            this.View.Text = Daldevel.RemoteDesktopManager.Properties.MsgResources.Connecting.ToNSString();
            this.View.PreventDrawingWithSubViews = false;
            this.View.OnConnectionLost += new EventHandler(this.OnViewConnectionLost);
            this.View.SetRendererView(Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.VNCRenderingEngine);
        }

        public override void Disconnecting()
        {
            // The base teardown runs first. The proxy is then disposed before the view is told to
            // disconnect.
            base.Disconnecting();
            if (this.Proxy != null)
            {
                this.Proxy.Dispose();
                this.Proxy = null;
            }
            this.View.Disconnecting();
        }

        private void OnViewConnectionLost(object sender, EventArgs e)
        {
            if (this.Proxy != null)
            {
                this.Proxy.Dispose();
                this.Proxy = null;
            }
            // The UI update goes through the UI service's Invoke, not straight from the event
            // handler.
            Kernel.UIService.Invoke(new Action(this.UpdateUIAfterConnectionLost));
        }

        private void OnViewConnected(object sender, EventArgs e)
        {
            this.View.Text = string.Empty.ToNSString();
            this.View.ShowProgressIndicator = false;
            this.EmbeddedContainer.IsProcessing = false;            
        }

        private void OnViewDisconnect(object sender, EventArgs e)
        {
            this.View.Text = Daldevel.RemoteDesktopManager.Properties.MsgResources.Disconnected.ToNSString();
            this.View.ShowProgressIndicator = false;
            this.EmbeddedContainer.IsProcessing = false;
            // A disconnect reported by the view ends in Close after the status has been updated.
            this.Close();
        }

        private void OnProxyUnexpectedClose(object sender, Daldevel.RemoteDesktopManager.Business.VMware.VMRCWebSocketProxy.ProxyEventArgs e)
        {
            if (!this.unexpectedCloseHandled)
            {
                Kernel.UIService.ShowErrorMessage(e.Message, false);
                this.unexpectedCloseHandled = true;
                // Disconnecting disposes the proxy and disconnects the view. Because the flag is
                // set first, a repeated close event is ignored.
                this.Disconnecting();
            }
        }

        private void UpdateUIAfterConnectionLost()
        {
            EmbeddedARDView view = null;
            try
            {
                // Reading View can throw ObjectDisposedException. That exception is swallowed so
                // the view stays null and its update is skipped.
                view = this.View;
            }
            catch (ObjectDisposedException)
            {
            }
            if (view != null)
            {
                view.Text = Daldevel.RemoteDesktopManager.Properties.MsgResources.Disconnected.ToNSString();
                view.ShowProgressIndicator = false;
            }
            // The container may also be null at this point, so it is checked before its busy state
            // is cleared.
            if (this.EmbeddedContainer != null)
            {
                this.EmbeddedContainer.IsProcessing = false;
            }
        }

    }
}
