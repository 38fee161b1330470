// ITunnelblickService: the service interface that TunnelblickService implements and callers reach through Kernel.TunnelblickService.
using System;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITunnelblickService : IService
	{
	}
}
