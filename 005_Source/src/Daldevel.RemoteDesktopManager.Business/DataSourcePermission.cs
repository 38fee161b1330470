// DataSourcePermission: the roles given one right on the data source, as its settings store it.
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
