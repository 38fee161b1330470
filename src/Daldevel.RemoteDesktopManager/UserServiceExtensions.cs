using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public static class UserServiceExtensions
	{
		/// <summary>True when another user than <paramref name="existingID"/> has the name <paramref name="name"/>.</summary>
		public static bool UserInfoDuplicateExists(this IUserService userService, string name, Guid existingID, ISecurityManager manager)
		{
			return userService.UserInfoDuplicateExists(name, existingID.ToString(), manager);
		}
	}
}
