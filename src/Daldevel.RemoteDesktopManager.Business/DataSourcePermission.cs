using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class DataSourcePermission
	{
		public SecurityRoleDataSourceRight Right { get; set; }

		public string[] Roles { get; set; } = new string[0];
	}
}
