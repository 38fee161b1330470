using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PluginManager
	{
		/// <summary>
		/// Tells the user that the action is not allowed, with the folders whose permission is missing.
		/// </summary>
		public static void ShowPermissionNotAllowFormMessage(CanSaveResult canSaveResult)
		{
			var message = MsgResources.AccessDenied;
			if (canSaveResult != null && canSaveResult.MissingGroups != null && canSaveResult.MissingGroups.Length > 0)
			{
				message += Environment.NewLine + string.Join(Environment.NewLine, canSaveResult.MissingGroups);
			}

			Kernel.UIService.ShowErrorMessage(message);
		}
	}
}
