// IKeywordsService: the service interface that KeywordsService implements and callers reach through Kernel.KeywordsService.
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IKeywordsService : IService
	{
	}
}
