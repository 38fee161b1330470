// IGroupInfoService: the service interface that GroupInfoService implements and callers reach through Kernel.GroupInfoService.
using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IGroupInfoService : IService
	{
		bool DuplicateExists(string name, Guid existingID, ISecurityManager manager);
		GroupInfoEntity[] GetAllGroupInfos();
		GroupInfoEntity[] GetGroupInfos(Guid userInfoID);
	}
}
