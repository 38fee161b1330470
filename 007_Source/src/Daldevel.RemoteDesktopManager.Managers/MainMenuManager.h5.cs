// The opened-sessions pane that the View > Opened sessions items (local, global) set the source of.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class MainMenuManager
	{
		private static NavigationOpenedSessionsViewController navigationOpenedSessionsViewController;

		/// <summary>
		/// The pane listing the opened sessions, created on first use and kept for the life of the application.
		/// </summary>
		private static NavigationOpenedSessionsViewController NavigationOpenedSessionsViewController
		{
			get
			{
				if (navigationOpenedSessionsViewController == null)
				{
					navigationOpenedSessionsViewController = new NavigationOpenedSessionsViewController();
				}

				return navigationOpenedSessionsViewController;
			}
		}
	}
}
