// IDaldevelHubService: the service interface that DaldevelHubService implements and callers reach through Kernel.DaldevelHubService.
using System;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entries;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDaldevelHubService : IService
	{
	}
}
