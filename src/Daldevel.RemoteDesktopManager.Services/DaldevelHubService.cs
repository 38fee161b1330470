/*
 * Exposes hub access as an instance service by forwarding every property and method straight to
 * the static DaldevelHubManager, with no checks, logic or error handling of its own. All state
 * lives in that static manager, so every instance shares the same client, login flag and login
 * info. Results, nulls and exceptions reach the caller exactly as the manager produces them.
 */
using System;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entries;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class DaldevelHubService : IDaldevelHubService, IService
    {
        public DaldevelHubService()
        {
        }

        public IRDMOClient HubClientImporter
        {
            get { return DaldevelHubManager.HubClientImporter; }
        }

        /// <summary>
        /// Both accessors go to the manager's static flag, so setting it through one instance
        /// changes what every other instance and any direct manager caller sees.
        /// </summary>
        public bool IsLoggedToImporter
        {
            get
            {
                return DaldevelHubManager.IsLoggedToImporter;
            }
            set
            {
                DaldevelHubManager.IsLoggedToImporter = value;
            }
        }

        public RDMOLoginEntity LoginInfo
        {
            get { return DaldevelHubManager.LoginInfo; }
        }

        /// <summary>
        /// This constant name is returned for every instance, and nothing else in this class reads
        /// it.
        /// </summary>
        public string ServiceName { get { return "Daldevel Hub Service"; } }

		/// <summary>
		/// The isRetrying flag defaults to false and is forwarded unchanged, as are the host,
		/// master key and connection ID.
		/// </summary>
		public bool ConnectToHub(string host, string masterKey, Guid connectionID, bool isRetrying = false)
        {
            return DaldevelHubManager.ConnectToHub(host, masterKey, connectionID, isRetrying);
        }

        public HubEntry[] GetEntries(Guid vaultID)
        {
            return DaldevelHubManager.GetEntries(vaultID);
        }

        public HubEntry GetEntry(Guid id)
        {
            return DaldevelHubManager.GetEntry(id);
        }

        public HubVault GetVault(Guid id)
        {
            return DaldevelHubManager.GetVault(id);
        }

        public HubVault[] GetVaults()
        {
            return DaldevelHubManager.GetVaults();
        }

        /// <summary>
        /// All three arrays, including the full list from the view, pass through untouched, and the
        /// returned array comes directly from the manager.
        /// </summary>
        public Connection[] ImportEntriesToHub(Connection[] connections, Guid vaultID, Connection[] allConnectionsInListView)
        {
            return DaldevelHubManager.ImportEntriesToHub(connections, vaultID, allConnectionsInListView);
        }

        public bool ImportEntryToHub(HubEntry hubEntry)
        {
            return DaldevelHubManager.ImportEntryToHub(hubEntry);
        }

        public bool LoginToLucid(IRDMOClient hubClient, bool isLogged)
        {
            return DaldevelHubManager.LoginToLucid(hubClient, isLogged);
        }
    }
}
