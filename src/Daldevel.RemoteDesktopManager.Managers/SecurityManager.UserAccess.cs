using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SecurityManager
	{
		public static Business.BaseTwoFactorDescriptor YubikeyDescriptor
		{
			get { return TwoFactorManager.Find(Business.TwoFactorAuthenticationType.Yubikey); }
		}

		public static Business.BaseTwoFactorDescriptor GoogleAuthenticatorDescriptor
		{
			get { return TwoFactorManager.Find(Business.TwoFactorAuthenticationType.GoogleAuthenticator); }
		}

		/// <summary>The users and roles are read again under the data source settings just loaded.</summary>
		public static void ApplyDataSourceSettings()
		{
			UserManager.ResetCache();
			RoleManager.ResetCache();
		}

		/// <summary>The logged user among the users of the data source; the rights of the current user where it keeps none.</summary>
		public static UserEntity GetCurrentLoggedInUser()
		{
			var name = CurrentLoggedUserName;
			var user = UserManager.GetAllUsers(false).FirstOrDefault(u => u.UserSecurity != null && string.Equals(u.UserSecurity.Name, name, StringComparison.OrdinalIgnoreCase));
			return user ?? new UserEntity { UserSecurity = UserSecurity };
		}

		/// <summary>
		/// An administrator, or anyone on a data source that keeps no users, may open it; otherwise the user must be one
		/// of its users.
		/// </summary>
		public static bool UserHasAccess(UserEntity user, UserHasAccessMode mode)
		{
			if (user == null || user.UserSecurity == null)
			{
				return false;
			}

			var security = SecurityDataSource;
			if (user.UserSecurity.IsAdministrator || security == null || !security.IsUserSupported)
			{
				return true;
			}

			return UserManager.GetAllUsers().Any(u => u.UserSecurity != null && string.Equals(u.UserSecurity.Name, user.UserSecurity.Name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
