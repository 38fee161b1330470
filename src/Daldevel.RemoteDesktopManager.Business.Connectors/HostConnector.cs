/*
 * Opens a host entry by opening some other connection in its place. That connection is either one
 * of the host's child entries or a chosen template filled with the host's own settings. Every path
 * goes through ActionManager.OpenConnection, and SetNewID gives any non-null result a fresh ID.
 * Null is returned whenever nothing is opened.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(HostConnectionTypeDescriptor), false)]
    public class HostConnector : BaseConnector
    {
        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            Connection connectionFromTemplate;
            // With OpenFirstConnection, the template path below is never reached. No children
            // opens nothing, a single child opens directly, and two or more ask the user to pick
            // one.
            if (connection.HostDetails.DoubleClickAction == DoubleClickActions.OpenFirstConnection)
            {
                if (connection.Children.Length == 0)
                {
                    return null;
                }
    
                if (connection.Children.Length == 1)
                {
                    return SetNewID(ActionManager.OpenConnection(connection.Children[0], openConnectionMode));
                }

                var control = new SelectEntryViewController();
                control.LoadConnectionList(connection.Children);
                // Any dialog result other than OK, such as a cancel, opens nothing.
                if (DialogHelper.RunSheetForController(control) != System.Windows.Forms.DialogResult.OK)
                {
                    return null;
                }
                // Only the first selected node is used, and its Tag must hold a Connection for the
                // cast to succeed.
                return SetNewID(ActionManager.OpenConnection((Connection)control.SelectedNodes[0].Tag, openConnectionMode)); 
            }

            connectionFromTemplate = TemplateManager.SelectTemplate(connection.HostDetails.TemplateIDList);
            // No template chosen, or none available, means nothing is opened.
            if (connectionFromTemplate == null)
            {
                return null;
            }

            // The host's settings are applied to the clone below, not to the instance
            // SelectTemplate returned.
            connectionFromTemplate = connectionFromTemplate.Clone(false, false);
            // The group, variables, credentials, playlist, app and web settings, and
            // connection-specific settings come from the host, while restore settings keep the
            // template's values.
            TemplateManager.ApplySpecificSettingsToTemplate(connectionFromTemplate, connection, copyGroup: true,
                copyVariables: true, copyCredentials: true, copyPlaylist: true, copyAppAndWeb: true,
                copyConnectionSpecificSettings: true, copyRestore: false);

            return SetNewID(ActionManager.OpenConnection(connectionFromTemplate, openConnectionMode));
        }

        /// <summary>
        /// A null result passes through unchanged, so a failed open stays null for the caller.
        /// Otherwise the same result object is returned after NewID is called on it.
        /// </summary>
        private ConnectionResult SetNewID(ConnectionResult connectionResult)
        {
            if (connectionResult == null)
            {
                return null;
            }

            connectionResult.NewID();
            return connectionResult;
        }

    }
}
