// TeamPassCore: the names shared by the password list items and their role lists. A role in the list of who may
// see an item is kept with RoleFlag in front of its name, to tell it from a user name.
namespace Daldevel.RemoteDesktopManager.Business
{
	public static class TeamPassCore
	{
		public const string RoleFlag = "@";

		/// <summary>The name as kept in a role list.</summary>
		public static string ToRoleEntry(string roleName)
		{
			return string.IsNullOrEmpty(roleName) || roleName.StartsWith(RoleFlag, System.StringComparison.Ordinal) ? roleName : RoleFlag + roleName;
		}
	}
}
