using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityGroupService : IService
	{
		void FillGroupInfoAttributes(IEnumerable<GroupInfoEntity> groupInfos, bool isAdministrator, CustomSecurity customSecurity, List<Guid> selectedGroupInfos, bool canAdd, bool canEdit, bool canDelete);
	}
}
