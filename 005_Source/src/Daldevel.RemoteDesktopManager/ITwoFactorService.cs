// ITwoFactorService: the service interface that TwoFactorService implements and callers reach through Kernel.TwoFactorService.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITwoFactorService : IService
	{
	}
}
