using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDomainService : IService
	{
		string GetUserFullName(string domain, string username);
	}
}
