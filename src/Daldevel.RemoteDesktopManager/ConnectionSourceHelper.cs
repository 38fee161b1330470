using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public static class ConnectionSourceHelper
	{
		/// <summary>
		/// The main window's entries (null before the main window exists).
		/// </summary>
		public static IConnectionSource Session
		{
			get
			{
				var mainForm = Kernel.UIService.FrmMain;
				return mainForm != null ? mainForm.TreeSource : null;
			}
		}

		/// <summary>
		/// Tells the user that the security check refused the action.
		/// </summary>
		public static void ShowCheckSecurityError(CanSaveResult result)
		{
			if (result != null && !result.Result)
			{
				result.ShowAccessDenied();
			}
		}
	}
}
