// ITeamPassService: the service interface that TeamPassService implements and callers reach through Kernel.TeamPassService.
using System;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITeamPassService : IService
	{
	}
}
