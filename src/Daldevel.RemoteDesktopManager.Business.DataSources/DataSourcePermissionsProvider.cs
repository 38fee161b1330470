using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Interfaces;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class DataSourcePermissionsProvider : IPermissionsProvider
	{
		private readonly Dictionary<SecurityRoleDataSourceRight, string[]> roles = new Dictionary<SecurityRoleDataSourceRight, string[]>();

		public DataSourcePermissionsProvider(IEnumerable<DataSourcePermission> permissions)
		{
			foreach (var permission in permissions ?? Enumerable.Empty<DataSourcePermission>())
			{
				if (permission != null)
				{
					roles[permission.Right] = permission.Roles ?? new string[0];
				}
			}
		}

		public string[] GetAllowedRoles(SecurityRoleDataSourceRight right)
		{
			return roles.TryGetValue(right, out var allowed) ? allowed.ToArray() : null;
		}

		public void SetAllowedRoles(SecurityRoleDataSourceRight right, string[] allowedRoles)
		{
			if (allowedRoles == null)
			{
				roles.Remove(right);
			}
			else
			{
				roles[right] = allowedRoles.Where(r => !string.IsNullOrEmpty(r)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
			}
		}

		/// <summary>
		/// The permissions as the settings store them, in the order of the rights.
		/// </summary>
		public DataSourcePermission[] ToPermissions()
		{
			return roles.OrderBy(p => p.Key).Select(p => new DataSourcePermission { Right = p.Key, Roles = p.Value.ToArray() }).ToArray();
		}
	}
}
