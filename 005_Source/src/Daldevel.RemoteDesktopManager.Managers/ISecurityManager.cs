// ISecurityManager: the security of one data source (users, roles, groups) as the security screens see it.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface ISecurityManager
	{
	}
}
