using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class App
	{
		/// <summary>
		/// While the application is locked, asks for its password: a wrong one is refused, the right one unlocks it and
		/// shows the main window again. True when the application is unlocked.
		/// </summary>
		public static bool UnlockApplication()
		{
			if (Kernel.LockService == null || !Kernel.LockService.IsLocked)
			{
				return true;
			}

			var password = Kernel.UIService.ShowLoginPassword(string.Format(MsgResources.UnlockX, ApplicationManager.ApplicationName));
			if (string.IsNullOrEmpty(password))
			{
				return false;
			}

			if (!Kernel.LockService.EnsureApplicationUnlocked(password))
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.InvalidPasswordEntered);
				return false;
			}

			return Kernel.UIService.UnlockUI();
		}
	}
}
