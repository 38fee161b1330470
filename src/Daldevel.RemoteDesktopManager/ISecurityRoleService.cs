using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityRoleService : IService
	{
		bool CanExecuteInventoryReport(Connection connection);
		bool CanViewConnectionHistory(Connection connection);
		bool CanViewPassword(Connection connection);
		bool HasAccess(Connection connection, SecurityRoleRight right);
		bool UserHasRole(string[] roles, string userInfoID, string userName);
	}
}
