/*
 * Opens ad hoc connections from a quick-connect request and keeps a most-recent-first history of
 * typed hosts in the saved options. QuickConnect maps the requested type to a new dynamic
 * connection or a template. It fills in host, name, credentials, gateway, port and tab title from
 * the parameter and opens the connection. It then calls Add, which moves the host to the front of
 * OptionManager.Options.QuickConnect and saves the options.
 */
using System.Collections.Generic;
using System;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    using Managers = Daldevel.RemoteDesktopManager.Managers;

    public static class QuickConnectManager
    {
        #region Public Methods

        /// <summary>
        /// Blank or whitespace-only hosts are ignored, and a QuickConnectMaxItem below 1 turns
        /// history off, leaving the list and the options file untouched.
        /// </summary>
        public static void Add(string host)
        {
            if (string.IsNullOrEmpty(host.NullToEmpty().Trim()))
            {
                return;
            }

            if (Managers.OptionManager.Options.QuickConnectMaxItem < 1)
            {
                return;
            }

            // Removing before inserting moves an existing entry to the front instead of
            // duplicating it. The list is then trimmed from the end to twice QuickConnectMaxItem,
            // so with a maximum of 5 at most 10 hosts are kept.
            Managers.OptionManager.Options.QuickConnect.Remove(host);
            Managers.OptionManager.Options.QuickConnect.Insert(0, host);
            while (Managers.OptionManager.Options.QuickConnect.Count > Managers.OptionManager.Options.QuickConnectMaxItem * 2)
            {
                Managers.OptionManager.Options.QuickConnect.RemoveAt(Managers.OptionManager.Options.QuickConnect.Count - 1);
            }

            Managers.OptionManager.SaveOptions();
        }

        public static bool QuickConnect(QuickConnectParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            Connection connection;
            OpenConnectionMode mode = parameter.ConnectionMode;

            // Known type strings create a fresh dynamic connection. Any other value is treated as
            // a template name unless the parameter already carries a Connection, and in that case
            // the requested mode is replaced by Normal.
            switch (parameter.QuickConnectType)
            {
                case "RDP":
                    connection = Managers.ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.RDPConfigured, true);
                    break;
                case "VNC":
                    connection = Managers.ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.VNC, true);
                    break;
                case "FTP":
                    connection = Managers.ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.FTP, true);
                    break;
                case "SSH":
                    connection = Managers.ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.SSHShell, true);
                    break;
                case "SFTP":
                    connection = Managers.ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.WebBrowser, true);
                    if (!parameter.HostName.ToUpper().StartsWith("SFTP://"))
                    {
                        parameter.HostName = "SFTP://" + parameter.HostName;
                    }
                    break;
                case "HTTP":
                    connection = Managers.ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.Web, true);
                    break;
                default:
                    connection = parameter.Connection ?? Managers.TemplateManager.CreateFromTemplate(parameter.QuickConnectType, true);
                    mode = OpenConnectionMode.Normal;
                    break;
            }

            if (connection == null)
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.UnableToFindTheSelectedTemplate);
                return false;
            }

            // A host containing the ${QUICKCONNECTVALUE} placeholder is kept as is, and so is a
            // WebBrowser URL containing it. Only otherwise is the typed host written over
            // HostWithPort; QuickConnectValue below is set in every case.
            if (!connection.HostWithPort.NullToEmpty().Contains("${QUICKCONNECTVALUE}"))
            {
                if (connection.ConnectionType != ConnectionType.WebBrowser || !connection.WebBrowserUrl.NullToEmpty().Contains("${QUICKCONNECTVALUE}"))
                {
                    connection.HostWithPort = parameter.HostName;
                }
            }

            connection.QuickConnectValue = parameter.HostName;
            if (!string.IsNullOrEmpty(Managers.OptionManager.Options.QuickConnectPrefix))
            {
                connection.Name = Managers.OptionManager.Options.QuickConnectPrefix + parameter.HostName;
            }
            else
            {
                connection.Name = parameter.HostName;
            }

            // A credential ID takes precedence: when it is set, the domain, user name and password
            // from the parameter are ignored. The dynamic credential value is applied only
            // alongside a credential ID.
            if (!string.IsNullOrEmpty(parameter.CredentialID))
            {
                connection.CredentialConnectionID = parameter.CredentialID;
                if (!string.IsNullOrEmpty(parameter.DynamicCredentialID))
                {
                    connection.CredentialDynamicValue = parameter.DynamicCredentialID;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(parameter.Domain))
                {
                    connection.HostDomain = parameter.Domain;
                }

                if (!string.IsNullOrEmpty(parameter.UserName))
                {
                    connection.HostUserName = parameter.UserName;
                }

                if (!parameter.Password.IsNullOrEmpty())
                {
                    connection.HostPassword = parameter.Password.FromSecureString();
                }
            }

            // A gateway name forces explicit gateway settings with the gateway always used.
            if (!string.IsNullOrEmpty(parameter.RDGateway))
            {
                connection.RDP.GatewayHostname = parameter.RDGateway;
                connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.ExplicitSettings;
                connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Always;
            }

            if (parameter.Port > 0)
            {
                connection.HostPort = parameter.Port;
            }

            if (!string.IsNullOrEmpty(parameter.TabTitle))
            {
                connection.TabTitle = parameter.TabTitle;
            }

            Managers.ConnectionManager.OpenConnection(connection, mode);

            // History is recorded only after the open call returns, so a failure before this point
            // leaves the history unchanged.
            Add(parameter.HostName);

            return true;
        }
        #endregion
    }
}
