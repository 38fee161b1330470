namespace Daldevel.RemoteDesktopManager.Business.Interfaces
{
	public interface IPermissionsProvider
	{
		/// <summary>
		/// The roles given the right; null when the right keeps its default (as the user's rights say).
		/// </summary>
		string[] GetAllowedRoles(SecurityRoleDataSourceRight right);

		/// <summary>
		/// Gives the right to <paramref name="roles"/> only; null gives it back its default.
		/// </summary>
		void SetAllowedRoles(SecurityRoleDataSourceRight right, string[] roles);
	}
}
