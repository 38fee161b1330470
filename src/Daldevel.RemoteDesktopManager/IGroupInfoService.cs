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
