using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityService : IService
	{
		bool AllowAdd { get; }
		bool CanViewInformations { get; }
		string CurrentLoggedUserName { get; }
		string CurrentWindowsUserName { get; }
		CustomSecurity CustomSecurity { get; }
		ISecurityManager DefaultManager { get; }
		bool IsAdministrator { get; }
		bool IsRoleSupported { get; }
		SecuritySubDataSource SecurityDataSource { get; }
		Guid? UserInfoID { get; }
		string UserInfoIDValue { get; }
		bool AllowRevealPassword(Connection connection, bool showMessage);
		CanSaveResult CanAdd(Connection groupConnection);
		CanSaveResult CanAddInGroup(string group);
		CanSaveResult CanDelete(Connection connection);
		CanSaveResult CanEdit(Connection connection);
		bool EnableAdd(Connection connection, bool inGroup);
		bool EnableDelete(Connection connection);
		bool EnableEdit(Connection connection);
		bool HasSecurityManagement();
	}
}
