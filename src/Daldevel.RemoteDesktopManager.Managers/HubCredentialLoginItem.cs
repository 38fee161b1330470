using System;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class HubCredentialLoginItem
	{
		public HubCredentialLoginItem()
		{
			HubClient = new RDMOWebApiClient(new RDMOManager.CloudManagerWrapper());
		}

		/// <summary>The entry that connects to the Hub.</summary>
		public Guid ConnectionID { get; set; }

		public bool IsLogged { get; set; }

		/// <summary>The web client of the cloud session whose token opens the Hub.</summary>
		public IRDMOClient HubClient { get; private set; }
	}
}
