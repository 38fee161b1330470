// INetworkService: the service interface that NetworkService implements and callers reach through Kernel.NetworkService.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface INetworkService : IService
	{
	}
}
