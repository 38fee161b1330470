using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	[Flags]
	public enum SaveRoleElement
	{
		None = 0,
		Properties = 1,
		Members = 2,
		All = Properties | Members,
	}
}
