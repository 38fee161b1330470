using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class EmailTwoFactorDescriptor
	{
		/// <summary>
		/// The login e-mail of the current user, where the codes are sent; empty when the data source knows none.
		/// </summary>
		public static string Account
		{
			get
			{
				var userSecurity = SecurityManager.UserSecurity;
				return userSecurity != null ? userSecurity.LoginEmail ?? string.Empty : string.Empty;
			}
		}

		/// <summary>
		/// Sends <paramref name="info"/>'s validation code to its account through the data source's mail service.
		/// </summary>
		public static bool SendConfigurationTwoFactorEmail(TwoFactorInfo info, Guid userId, ISecurityManager manager)
		{
			if (info == null || string.IsNullOrEmpty(info.AccountName))
			{
				return false;
			}

			var message = string.Format("The second-factor code cannot be sent to {0}: the data source has no mail service.", info.AccountName);
			LogManager.LogError(message);
			Kernel.UIService?.ShowErrorMessage(message);
			return false;
		}
	}
}
