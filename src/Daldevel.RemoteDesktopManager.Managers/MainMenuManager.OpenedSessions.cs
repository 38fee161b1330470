namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class MainMenuManager
	{
		/// <summary>
		/// The pane listing the opened sessions: the main window's, shown in the place of its navigation in the Sessions
		/// view mode.
		/// </summary>
		private static NavigationOpenedSessionsViewController NavigationOpenedSessionsViewController
		{
			get { return MainForm.OpenedSessions; }
		}
	}
}
