using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SecurityRoleManager
	{
		public static bool IsSupported
		{
			get
			{
				var security = SecurityManager.SecurityDataSource;
				return security != null && security.IsRoleSupported;
			}
		}

		public static bool HasAccess(Connection connection, SecurityRoleRight right)
		{
			if (!IsSupported || SecurityManager.IsAdministrator)
			{
				return true;
			}

			switch (right)
			{
				case SecurityRoleRight.ReadConnection:
				case SecurityRoleRight.ShowHandbook:
				case SecurityRoleRight.ViewHandbooks:
				case SecurityRoleRight.UseViewAttachment:
					return true;
				default:
					return SecurityManager.UserSecurity.CanEdit;
			}
		}

		/// <summary>
		/// A right on the data source itself: managing it is for administrators, adding and editing for users who may
		/// change entries, using tools and reading for everyone.
		/// </summary>
		public static bool HasAccess(SecurityRoleDataSourceRight right)
		{
			if (!IsSupported || SecurityManager.IsAdministrator)
			{
				return true;
			}

			switch (right)
			{
				case SecurityRoleDataSourceRight.BuiltIn:
				case SecurityRoleDataSourceRight.DataSourceSettings:
				case SecurityRoleDataSourceRight.EditDataSourceSettings:
				case SecurityRoleDataSourceRight.EditRootSettings:
				case SecurityRoleDataSourceRight.RootEdit:
				case SecurityRoleDataSourceRight.ManageLicense:
				case SecurityRoleDataSourceRight.ManageRepositories:
				case SecurityRoleDataSourceRight.ManageRoles:
				case SecurityRoleDataSourceRight.ManageSecurityGroups:
				case SecurityRoleDataSourceRight.ManageTemplates:
				case SecurityRoleDataSourceRight.ManageUserSecurityGroup:
				case SecurityRoleDataSourceRight.ManageUsers:
				case SecurityRoleDataSourceRight.DataSourceCanOverrideCheckOutCheckIn:
				case SecurityRoleDataSourceRight.AllowCheckInOthersCheckOut:
				case SecurityRoleDataSourceRight.ForceCheckInFrom:
				case SecurityRoleDataSourceRight.ViewDeletedItems:
				case SecurityRoleDataSourceRight.ViewDeletedSession:
				case SecurityRoleDataSourceRight.ReadActivityLogs:
				case SecurityRoleDataSourceRight.ViewDataSourceLog:
					return false;
				case SecurityRoleDataSourceRight.AddChild:
				case SecurityRoleDataSourceRight.DataSourceCanAddTemplate:
				case SecurityRoleDataSourceRight.Import:
					return SecurityManager.UserSecurity.CanAdd;
				case SecurityRoleDataSourceRight.EntryTemplateEdit:
				case SecurityRoleDataSourceRight.PasswordTemplateEdit:
					return SecurityManager.UserSecurity.CanEdit;
				default:
					return true;
			}
		}

		/// <summary>
		/// The entry may be seen when its own rights allow it or when it takes them from a parent that allows it.
		/// </summary>
		public static bool CanView(Connection connection, bool inheritedView)
		{
			return connection != null && (inheritedView || HasAccess(connection, SecurityRoleRight.ReadConnection));
		}

		public static Connection[] FilterSecurity(Connection[] connections)
		{
			return connections == null ? new Connection[0] : connections.Where(c => CanView(c, false)).ToArray();
		}

		public static List<Connection> FilterSecurity(List<Connection> connections)
		{
			return connections == null ? new List<Connection>() : connections.Where(c => CanView(c, false)).ToList();
		}

		public static bool CanViewPassword(Connection connection)
		{
			return connection != null && (!IsSupported || SecurityManager.IsAdministrator || connection.AllowViewPasswordAction);
		}

		public static bool CanViewPasswordHistory(Connection connection)
		{
			return CanViewPassword(connection);
		}

		public static bool CanExecute(Connection sessionTool)
		{
			return sessionTool != null && HasAccess(sessionTool, SecurityRoleRight.ReadConnection);
		}
	}
}
