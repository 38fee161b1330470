using System.Threading;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using MainWindowController = global::RemoteDesktopManager.MainWindowController;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The main window and the messages shown over it, as the entry actions use them.
	/// </summary>
	public static class AppShell
	{
		public static MainForm MainForm
		{
			get { return App.FrmMain; }
		}

		public static bool HasMainForm
		{
			get { return App.FrmMain != null; }
		}

		public static ITreeList ConnectionTree
		{
			get { return App.TreeViewRDM; }
		}

		public static void RefreshDataSources()
		{
			App.FrmMain?.RefreshDataSources();
		}

		public static void ShowSaveError(CanSaveResult result)
		{
			UIService.ShowErrorMessage(App.GetAccessDeniedMessage(result, true));
		}

		public static void ShowMessage(string message)
		{
			UIService.ShowMessage(message);
		}

		public static void ShowWarning(string message)
		{
			UIService.ShowWarningMessage(message);
		}

		public static bool AnswerToQuestion(string question)
		{
			return UIService.ShowConfirmationMessage(question);
		}

		public static void Sleep(int milliseconds)
		{
			Thread.Sleep(milliseconds);
		}
	}

	/// <summary>
	/// The main window as the data-source and check-in actions use it.
	/// </summary>
	public static class MainFormHost
	{
		public static MainForm MainForm
		{
			get { return App.FrmMain; }
		}

		public static void LoadAllConnectionView()
		{
			App.FrmMain?.LoadAllConnectionView(true);
		}

		/// <summary>The panel that lists the checked-out entries.</summary>
		public static CheckOutStatePanel CheckOutStatePanel { get; } = new CheckOutStatePanel();

		/// <summary>
		/// The data source's licence has expired: says so and offers to renew it.
		/// </summary>
		public static bool ShowUpdateDataSourceLicenseView()
		{
			return UIService.ShowExpiredSubscriptionMessage();
		}
	}

	public static class ApplicationData
	{
		public static MainWindowController MainWindowController
		{
			get { return App.FrmMain; }
		}
	}

	public static class MainWindowManager
	{
		public static MainWindowController MainWindowController
		{
			get { return App.FrmMain; }
		}
	}

	/// <summary>
	/// The dashboards reach the main window's menus through the application delegate.
	/// </summary>
	public static class AppDelegate
	{
		public static MainWindowController Instance
		{
			get { return App.FrmMain; }
		}
	}

	/// <summary>
	/// The running application as the data-source list sees it.
	/// </summary>
	public static class UIApplication
	{
		public static MainForm MainForm
		{
			get { return App.FrmMain; }
		}

		public static bool AllPhasesInitialized
		{
			get { return ApplicationManager.AllPhasesInitialized; }
		}

		public static System.Guid AutoOpenDataSourceID
		{
			get { return AutoOpenManager.DataSourceID; }
		}
	}
}
