// IDomainService: the service interface that DomainService implements and callers reach through Kernel.DomainService.
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDomainService : IService
	{
		string GetUserFullName(string domain, string username);
	}
}
