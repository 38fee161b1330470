/*
 * Implements IGroupConnectionService by passing each call straight to the static
 * GroupConnectionManager and returning its result unchanged. The service keeps no state.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class GroupConnectionService : IGroupConnectionService
    {
        public GroupConnectionService()
        {
        }

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        /// <summary>
        /// includeConnection is handed on together with the full connection array, and any
        /// filtering happens in the manager.
        /// </summary>
        public Connection[] GetAvailableGroups(Connection[] allConnections, Connection includeConnection)
        {
            return GroupConnectionManager.GetAvailableGroups(allConnections, includeConnection);
        }

        /// <summary>
        /// Callers that omit the optional flags send showCredentialGroupOnly as false and
        /// loadCredentialsInSessions as true to the manager.
        /// </summary>
        public List<Connection> GetConnectionGroupList(Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
        {
            return GroupConnectionManager.GetConnectionGroupList(connections, showCredentialGroupOnly, loadCredentialsInSessions);
        }
    }
}
