/*
 * Edits a connection model's proxy server settings. A browse action fills in the host, a test
 * action pings the server with the current host and port, and a port selector is bound to the
 * model's port. Before OK is accepted, a host is required and a non-positive port falls back to
 * 8999.
 */
using System;

using Foundation;
using AppKit;

using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;


namespace Daldevel.RemoteDesktopManager
{
    [Register("ProxyServerConnectionSettingsViewController"), EditorForTypeDescriptor(typeof(ProxyServerConnectionTypeDescriptor))]
    public partial class ProxyServerConnectionSettingsViewController : BaseSettingsViewController
    {
        #region Constructors
        public ProxyServerConnectionSettingsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ProxyServerConnectionSettingsViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Loads the interface from the nib named ProxyServerConnectionSettingsView in the main
        /// bundle and passes the descriptor to the base controller.
        /// </summary>
        public ProxyServerConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "ProxyServerConnectionSettingsView", NSBundle.MainBundle) { }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base View with a typed cast, so reading it throws InvalidCastException if the
        /// nib's root view is of another class.
        /// </summary>
        public new ProxyServerConnectionSettingsView View
        {
            get
            {
                return (ProxyServerConnectionSettingsView)base.View;
            }
        }

        #endregion

        #region IBOutlets

        [Outlet]
        PortSelectorView psPortSelector { get; set; }

        #endregion

        #region Private Methods

        [Action("butBrowseClick:")]
        void butBrowseClick(NSObject sender)
        {
            string host = Kernel.UIService.SelectHost(null);

            // A null result leaves the current proxy host unchanged.
            if (host != null)
            {
                this.ConnectionModel.ProxyServer.Host = host;
            }
        }

        [Action("butTestConnectionClick:")]
        void butTestConnectionClick(NSObject sender)
        {
            // Tests whatever host and port the model holds at the moment of the click.
            string host = this.ConnectionModel.ProxyServer.Host;
            int port = this.ConnectionModel.ProxyServer.Port;
            Exception exception = null;

            // Identifies this client to the server by application version, platform and source.
            ClientApplicationInfo client = new ClientApplicationInfo()
            {
                Version = Kernel.ApplicationService.Version,
                ApplicationPlatform = Kernel.ApplicationService.Descriptor.ClientPlatform,
                ApplicationSource = Kernel.ApplicationService.Descriptor.ClientApplication
            };

            var serverManagementClient = new Business.ProxyServer.ServerManagementClient(client, host, port);

            // Ping failures are caught inside the delegate and stored in exception, then reported
            // once the progress display returns.
            Kernel.UIService.ShowWaitProgress(UIResources.Connecting, delegate
            {
                try
                {
                    serverManagementClient.Ping();
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
            });

            if (exception == null)
            {
                Kernel.UIService.ShowMessage(MsgResources.ConnectionSuccessful);
            }
            else
            {
                bool ok = Kernel.UIService.ShowErrorMessage(MsgResources.ConnectionFailed + Environment.NewLine + exception.Message);
            }
        }

        void ReleaseDesignerOutlets()
        {
            if (this.psPortSelector != null)
            {
                this.psPortSelector.Dispose();
                this.psPortSelector = null;
            }
        }

        #endregion

        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Port 8999 serves as both the default value and the default label, matching the
            // fallback in OnBeforeOKClick.
            this.psPortSelector.DefaultPort = 8999;
            this.psPortSelector.DefaultPortLabel = 8999;
            // Binds the selector's value to the model's Port, so edits in either one show up in
            // the other.
            this.psPortSelector.Bind("value", this.ConnectionModel.ProxyServer, "Port", ObjectHelper.NSDictionaryEmpty);
        }

        public override bool OnBeforeOKClick()
        {
            // Base validation runs first, and its failure skips the remaining checks.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.ConnectionModel.ProxyServer.Host))
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.TheServerNameIsRequired);
                return false;
            }
            
            // A port of zero or less is saved as 8999 rather than rejected, so 0 becomes 8999.
            if (this.ConnectionModel.ProxyServer.Port <= 0)
            {
                this.ConnectionModel.ProxyServer.Port = 8999;
            }

            return true;
        }

        #endregion
    }
}
