/*
 * Holds one pending request as static properties, which callers set before calling Process, and
 * then carries it out. Process runs the request in a fixed order: close, filter, single
 * connection, data source switch, department filter, per-ID actions, template quick connect and
 * dashboard focus. Before a connection is opened or edited, ConnectionIdToConnection applies the
 * host, port, title and credential overrides. DisposeHandler runs at the end of each path and
 * resets most of the properties for the next request.
 */
using System;
using System.Globalization;
using System.Diagnostics;

using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Services.Managers;

using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AutoOpenManager
    {
        public static ProtocolHandlerAction Action { get; set; }
        public static bool Close { get; set; }
        public static bool CloseOnDisconnnect { get; set; }
        public static Connection Connection { get; set; }
        public static Guid[] ConnectionIDs { get; set; }
        public static string CredentialID { get; set; }
        public static Guid DataSourceID { get; set; }
        public static string Department { get; set; }
        public static string Domain { get; set; }
        public static string DynamicCredentialID { get; set; }
        public static string Filter { get; set; }
        public static string HostName { get; set; }
        public static Connection[] LinkedConnections { get; set; }
        public static System.Security.SecureString Password { get; set; }
        public static int Port { get; set; }
        public static string RDGateway { get; set; }

        /// <summary>
        /// The getter formats with the invariant culture. The setter ignores null or empty text,
        /// which leaves Port unchanged. int.Parse uses the current culture: "3389" gives 3389, and
        /// "abc" makes Port 0.
        /// </summary>
        public static string PortText {
            get { return Port.ToString(CultureInfo.InvariantCulture); }
            set {

                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        Port = int.Parse(value);
                    }
                    catch
                    {
                        Port = 0;
                    }
                }
            }
        }
        public static TabPageFocusType TabPage { get; set; }
        /// <summary>
        /// Null resets TabPage to Default. Text matching Document in any letter case selects
        /// Document. Any other text leaves TabPage as it was.
        /// </summary>
        public static string TabPageText { get { return TabPage.ToString(); } set { if (value == null) { TabPage = TabPageFocusType.Default; return; } if (string.Equals(value, TabPageFocusType.Document.ToString(), StringComparison.OrdinalIgnoreCase)) { TabPage = TabPageFocusType.Document; } } }
        public static string TabTitle { get; set; }
        public static string TemplateID { get; set; }
        public static string UserName { get; set; }

        /// <summary>
        /// Each step runs only when its property is set, so a request can combine several actions.
        /// A close request skips everything else.
        /// </summary>
        public static void Process()
        {
            if (Close)
            {
                CloseImp();
                return;
            }

            if (!string.IsNullOrEmpty(Filter))
            {
                FilterManager.Filter = Filter;
                UIService.ApplyFilter();
            }

            if (Connection != null)
            {
                // The opened connection carries the same overrides as those opened by ID.
                ConnectionManager.OpenConnection(ConnectionIdToConnection(Connection), OpenConnectionMode.Normal);
            }

            if (DataSourceID != Guid.Empty)
            {
                // The ID is compared by string form, so the data source is only selected when it
                // differs from the current one.
                if (DataSourceID.ToString() != DataSourceManager.DataSourceID)
                {
                    if (UIService.HasMainForm)
                    {
                        UIService.RefreshDataSources();
                    }
                    ActionService.SelectDataSource(DataSourceID);
                }
            }

            if (!string.IsNullOrEmpty(Department))
            {
                // A department already given on the command line is kept, so the first value wins.
                if (ConnectionManager.DataSource.Filters.DepartmentCommandLine.IsNullOrEmpty())
                {
                    ConnectionManager.DataSource.Filters.DepartmentCommandLine = new string[] { Department };

                    if (UIService.HasMainForm)
                    {
                        UIService.RefreshAllConnectionView(true, false);
                        UIService.ApplyFilter();
                    }
                }
            }

            if (!ConnectionIDs.IsNullOrEmpty())
            {
                // When the connection manager is neither ready nor offline, every ID is skipped
                // but still cleared at the end.
                if (ConnectionManager.IsReadyOrOffline)
                {
                    foreach (var connectionID in ConnectionIDs)
                    {
                        if (connectionID != Guid.Empty)
                        {
                            // An ID that isn't found yields null from ConnectionIdToConnection,
                            // and that null is passed to the action.
                            var connection = ConnectionIdToConnection(ConnectionManager.FindConnection(connectionID, null));

                            // Any Action other than the listed values does nothing for the entry,
                            // but the pause below still runs.
                            switch (Action)
                            {
                                case ProtocolHandlerAction.Launch:
                                case ProtocolHandlerAction.Open:
                                    ConnectionResult result = ActionService.OpenConnection(connection);
                                    break;
                                case ProtocolHandlerAction.Edit:
                                    var _ = ActionService.EditConnection(connection, false, true);
                                    break;
                                case ProtocolHandlerAction.ViewPassword:
                                    ActionService.ViewPassword(connection);
                                    break;
                            }

                            // Pauses between successive IDs, so each action starts after a delay
                            // rather than all at once.
                            UIService.Sleep(300);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(TemplateID))
            {
                // A template needs a host name. Without one, the error is shown and the state is
                // reset, and the dashboard focus step is skipped.
                if (string.IsNullOrEmpty(HostName))
                {
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.HostNameRequiredWithTemplate);
                    DisposeHandler();
                    return;
                }

                // The parameter is built from the raw properties, not through
                // ConnectionIdToConnection, so a Port of 0 is passed as is.
                var parameter = new QuickConnectParameter();
                parameter.HostName = HostName;
                parameter.Port = Port;
                parameter.CredentialID = CredentialID;
                parameter.DynamicCredentialID = DynamicCredentialID;
                parameter.UserName = UserName;
                parameter.Domain = Domain;
                parameter.Password = Password;
                parameter.QuickConnectType = TemplateID;
                parameter.TabTitle = TabTitle;
                parameter.RDGateway = RDGateway;

                QuickConnectService.QuickConnect(parameter);
            }

            if (TabPage == TabPageFocusType.Document)
            {
                Kernel.EmbeddedViewService.FocusDashboard();
            }

            DisposeHandler();
        }

        /// <summary>
        /// Closes each opened connection listed in ConnectionIDs, skipping empty GUIDs and pausing
        /// between entries, and then resets the state.
        /// </summary>
        private static void CloseImp()
        {
            if (!ConnectionIDs.IsNullOrEmpty())
            {
                foreach (var connectionID in ConnectionIDs)
                {
                    if (connectionID != Guid.Empty)
                    {
                        OpenedConnectionManager.Close(connectionID);
                        UIService.Sleep(300);
                    }
                }
            }

            DisposeHandler();
        }

        /// <summary>
        /// Returns null for null input. Overrides are written to the object returned by Copy, not
        /// to the argument. Port is applied only when positive, so a failed PortText parse (0)
        /// keeps the connection's own port.
        /// </summary>
        private static Connection ConnectionIdToConnection(Connection c)
        {
            if (c == null) { return null; }

            c = c.Copy(null);

            if (!string.IsNullOrEmpty(HostName))
            {
                c.HostFull = HostName;
            }

            if (Port > 0)
            {
                c.HostPort = Port;
            }

            if (!string.IsNullOrEmpty(TabTitle))
            {
                c.TabTitle = TabTitle;
            }

            if (!string.IsNullOrEmpty(UserName))
            {
                // Clearing the credential link makes the given user name take effect over a linked
                // credential entry. The password branch below does the same.
                c.CredentialConnectionID = string.Empty;
                c.HostUserName = UserName;
            }

            if (!Password.IsNullOrEmpty())
            {
                c.CredentialConnectionID = string.Empty;
                c.HostPassword = Password.FromSecureString();
            }

            return c;
        }

        /// <summary>
        /// Filter, Department, TabPage, TabTitle, CredentialID, DynamicCredentialID, RDGateway and
        /// Action are not reset here and carry over into the next Process call.
        /// </summary>
        private static void DisposeHandler()
        {
            AutoOpenManager.Connection = null;
            // An empty array rather than null, although IsNullOrEmpty treats both the same in
            // Process and CloseImp.
            AutoOpenManager.ConnectionIDs = new Guid[0];
            AutoOpenManager.LinkedConnections = null;

            AutoOpenManager.DataSourceID = Guid.Empty;
            
            AutoOpenManager.HostName = string.Empty;
            AutoOpenManager.Port = 0;
            AutoOpenManager.TemplateID = string.Empty;
            AutoOpenManager.UserName = string.Empty;
            AutoOpenManager.Domain = string.Empty;
            AutoOpenManager.Password = null;
            AutoOpenManager.Close = false;
        }
    }
}
