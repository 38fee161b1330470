using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IUserService : IService
	{
		List<KeyValuePair<string, Guid>> GetUserNamesForComboBox();
		bool UserInfoDuplicateExists(string name, string existingID, ISecurityManager manager);
	}
}
