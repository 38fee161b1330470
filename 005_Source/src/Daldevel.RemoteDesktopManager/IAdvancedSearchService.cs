// IAdvancedSearchService: the service interface that AdvancedSearchService implements and callers reach through Kernel.AdvancedSearchService.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IAdvancedSearchService : IService
	{
		SearchDescriptor GetDescriptor(SearchItemType searchItemType);
	}
}
