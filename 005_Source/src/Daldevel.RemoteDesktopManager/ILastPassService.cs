// ILastPassService: the service interface that LastPassService implements and callers reach through Kernel.LastPassService.
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ILastPassService : IService
	{
	}
}
