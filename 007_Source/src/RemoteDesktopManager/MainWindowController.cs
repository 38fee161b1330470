// The main window of the Mac client: its window, its menus (main menu bar, entry context menu, menu of the opened tab)
// and the names the Mac views reach it by.
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace RemoteDesktopManager
{
	public class MainWindowController : MainForm
	{
		private static ViewMode currentViewMode = ViewMode.Navigation;

		private readonly MainMenuManager mainMenuManager;
		private readonly SessionMenuManager contextMenuManager;
		private readonly EmbeddedMenuManager embeddedMenuManager;

		public MainWindowController()
			: base(new MainWindow())
		{
			Window.Title = ApplicationManager.ApplicationName;
			Window.WindowController = this;

			mainMenuManager = new MainMenuManager();
			contextMenuManager = new SessionMenuManager(SessionMenuMode.Drawers);
			embeddedMenuManager = new EmbeddedMenuManager();

			var mainMenu = NSApplication.SharedApplication.MainMenu ?? new NSMenu("MainMenu");
			foreach (var item in mainMenuManager.Menus)
			{
				var menuItem = item as NSMenuItem;
				if (menuItem != null && mainMenu.IndexOf(menuItem) < 0)
				{
					mainMenu.AddItem(menuItem);
				}
			}

			NSApplication.SharedApplication.MainMenu = mainMenu;

			CreateContent();
		}

		protected override NSViewController CreateDashboard(ConnectionListViewController navigation)
		{
			return new DashboardGroupViewController(navigation);
		}

		/// <summary>
		/// The window the main window controller shows.
		/// </summary>
		[Register("MainWindow")]
		public class MainWindow : NSWindow
		{
			public MainWindow()
				: base(new CGRect(0, 0, 1200, 800),
					NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable,
					NSBackingStore.Buffered, false)
			{
			}
		}

		public static MainWindowController SharedInstance
		{
			get { return Instance as MainWindowController; }
		}

		/// <summary>
		/// Which list the navigation shows (all entries, favorites, the private vault...).
		/// </summary>
		public static ViewMode CurrentViewMode
		{
			get { return currentViewMode; }
			set
			{
				currentViewMode = value;
				SharedInstance?.RefreshView(false);
			}
		}

		public static ConnectionListViewController NavigationPane
		{
			get { return SharedInstance?.Navigation; }
		}

		/// <summary>
		/// Which list the navigation of this window shows.
		/// </summary>
		public ViewMode ViewMode
		{
			get { return CurrentViewMode; }
			set { CurrentViewMode = value; }
		}

		public MainMenuManager MainMenuManager
		{
			get { return mainMenuManager; }
		}

		public SessionMenuManager ContextMenuManager
		{
			get { return contextMenuManager; }
		}

		public EmbeddedMenuManager EmbeddedMenuManager
		{
			get { return embeddedMenuManager; }
		}

		/// <summary>
		/// The tab area of the window.
		/// </summary>
		public SplitableTabContainerViewController SplitableTabContainerViewController { get; } = new SplitableTabContainerViewController();

		public NSSearchField tbSearch
		{
			get { return searchField; }
		}
	}
}
