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
