using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace RemoteDesktopManager
{
	public class MainWindowController : MainForm, ISplitableForm
	{
		private static ViewMode currentViewMode = ViewMode.Navigation;

		private readonly MainMenuManager mainMenuManager;
		private readonly SessionMenuManager contextMenuManager;
		private readonly EmbeddedMenuManager embeddedMenuManager;
		private readonly Dictionary<Type, ConnectionModelViewController> dashboards = new Dictionary<Type, ConnectionModelViewController>();

		public MainWindowController()
			: base(new MainWindow())
		{
			Window.Title = ApplicationManager.ApplicationName;
			Window.WindowController = this;

			mainMenuManager = new MainMenuManager();
			contextMenuManager = new SessionMenuManager(SessionMenuMode.Drawers);
			embeddedMenuManager = new EmbeddedMenuManager();

			var mainMenu = NSApplication.SharedApplication.MainMenu ?? new NSMenu("MainMenu");
			foreach (var item in mainMenuManager.Menus.Append(mainMenuManager.MnuWindow))
			{
				var menuItem = item as NSMenuItem;
				if (menuItem != null && mainMenu.IndexOf(menuItem) < 0)
				{
					mainMenu.AddItem(menuItem);
				}
			}

			AddEditMenu(mainMenu);

			NSApplication.SharedApplication.MainMenu = mainMenu;

			CreateContent();
			SplitableTabContainerViewController = new SplitableTabContainerViewController(TabView);
			EmbeddedViewManager.ActiveMdiHost = this;
		}

		// The entry items of the main menu (Edit entry, Open, Delete...) go in the menu bar's Edit menu, after the
		// application's text items when its start made that menu; their states are worked out as the menu opens.
		private void AddEditMenu(NSMenu mainMenu)
		{
			NSMenu editMenu = null;
			foreach (var item in mainMenu.Items)
			{
				if (item.Title == UIResources.mnuEdit && item.Submenu != null)
				{
					editMenu = item.Submenu;
					editMenu.AddItem(NSMenuItem.SeparatorItem);
					break;
				}
			}

			if (editMenu == null)
			{
				editMenu = new NSMenu(UIResources.mnuEdit);
				mainMenu.SetSubmenu(editMenu, mainMenu.AddItem(UIResources.mnuEdit, null, string.Empty));
			}

			foreach (var item in mainMenuManager.EditMenuManager.Menus)
			{
				editMenu.AddItem((NSMenuItem)item);
			}

			editMenu.Delegate = new EditMenuDelegate(mainMenuManager.EditMenuManager);
		}

		private class EditMenuDelegate : NSMenuDelegate
		{
			private readonly SessionMenuManager editMenuManager;

			public EditMenuDelegate(SessionMenuManager editMenuManager)
			{
				this.editMenuManager = editMenuManager;
			}

			public override void NeedsUpdate(NSMenu menu)
			{
				editMenuManager.SetControlStates();
			}
		}

		protected override ConnectionModelViewController DashboardOf(Connection connection)
		{
			var kind = DashboardKind(connection);
			if (!dashboards.TryGetValue(kind, out var dashboard))
			{
				dashboard = kind == typeof(DashboardGroupViewController) ? new DashboardGroupViewController(Navigation) : (ConnectionModelViewController)Activator.CreateInstance(kind);
				dashboards[kind] = dashboard;
				if (dashboard is DashboardConnectionViewController connectionDashboard)
				{
					EmbeddedViewManager.FreEmbeddedDashboard = connectionDashboard;
				}
			}

			return dashboard;
		}

		// Each kind of entry has its dashboard: a folder the group's (a smart folder, which lists the entries matching its
		// name or tags, its own), a session any kind that opens.
		private static Type DashboardKind(Connection connection)
		{
			switch (connection?.ConnectionType)
			{
				case null:
					return typeof(DashboardRootViewController);
				case ConnectionType.Group:
					var smartFolder = connection.SmartFolder;
					return smartFolder != null && (!string.IsNullOrEmpty(smartFolder.NameToSearch) || !string.IsNullOrEmpty(smartFolder.TagsToSearch))
						? typeof(DashboardSmartFolderViewController) : typeof(DashboardGroupViewController);
				case ConnectionType.Contact:
					return typeof(DashboardContactViewController);
				case ConnectionType.Credential:
					return typeof(DashboardCredentialViewController);
				case ConnectionType.DataEntry:
					return typeof(DashboardDataEntryViewController);
				case ConnectionType.Document:
					return typeof(DashboardDocumentViewController);
				case ConnectionType.SessionTool:
					return typeof(DashboardMacroScriptViewController);
				default:
					return typeof(DashboardConnectionViewController);
			}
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
				FavoriteManager.IsCurrent = value == ViewMode.Favorite;
				MRUConnectionManager.IsCurrent = value == ViewMode.MRU;
				OpenedConnectionManager.IsCurrent = value == ViewMode.Sessions;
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
		public SplitableTabContainerViewController SplitableTabContainerViewController { get; }

		public SplitableTabContainer SplitableTabContainer
		{
			get { return SplitableTabContainerViewController.SplitableTabContainer; }
		}

		/// <summary>
		/// Splits the tab area around the selected tab, which moves to a new area.
		/// </summary>
		public void SplitTabView(bool vertical)
		{
			SplitableTabContainerViewController.Split(EmbeddedViewManager.CurrentTabItem, vertical);
		}

		public void RemoveTabArea(NSTabView tabView)
		{
			SplitableTabContainerViewController.RemoveArea(tabView);
		}

		public NSSearchField tbSearch
		{
			get { return searchField; }
		}
	}
}
