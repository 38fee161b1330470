using Daldevel.RemoteDesktopManager.Forms;
using MainWindowController = global::RemoteDesktopManager.MainWindowController;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class MainMenuManager
	{
		/// <summary>
		/// The menu bar of the main window, once it is created.
		/// </summary>
		public static MainMenuManager Instance
		{
			get { return App.MainMenuManager; }
		}

		private static MainForm MainForm
		{
			get { return MainForm.Instance; }
		}

		// The window whose menu this is, as App.MainMenuManager finds it (also while the window is being made).
		private static MainWindowController ViewController
		{
			get { return App.FrmMain ?? MainForm.Instance as MainWindowController; }
		}
	}
}
