// IAddOnService: the service interface that AddOnService implements and callers reach through Kernel.AddOnService.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IAddOnService : IService
	{
	}
}
