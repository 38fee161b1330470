using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Forms
{
	public abstract partial class MainForm : NSWindowController, IMainForm, IFormMac, ITreeConnectionSource, IConnectionSourceMac
	{
		private static MainForm instance;

		private readonly ConnectionListViewController navigation;
		private ConnectionModelViewController dashboard;
		private readonly Client.ObservingHandler selectionObserver = new Client.ObservingHandler();
		private NavigationFavoriteViewController favorites;
		private NavigationOpenedSessionsViewController openedSessions;
		private NSSplitView splitView;
		private NSTabView tabView;
		private NSTabViewItem dashboardTab;
		protected NSSearchField searchField;
		private bool firstLoadDone;

		protected MainForm(NSWindow window)
			: base(window)
		{
			instance = this;

			navigation = new ConnectionListViewController();
		}

		/// <summary>
		/// Lays out the window: the search field, the navigation, and the tabs with the dashboard of the navigation's
		/// selection. The subclass calls it once its menus exist, which the dashboards' action panels take their items from.
		/// </summary>
		protected void CreateContent()
		{
			var window = Window;

			searchField = new NSSearchField(new CGRect(0, 0, 200, 22));
			searchField.Activated += (sender, e) => ApplyFilter();

			tabView = new SessionTabView(new CGRect(0, 0, 700, 600)) { Hidden = OptionManager.Options.HideDetailsPanel };
			tabView.Delegate = new TabViewDelegate();
			tabView.Menu = new NSMenu { Delegate = new TabMenuDelegate() };
			dashboardTab = new NSTabViewItem { Label = "Dashboard", View = new NSView(tabView.Bounds) };
			tabView.Add(dashboardTab);
			ShowDashboard();
			selectionObserver.StartObserving(navigation, "ConnectionModel", Foundation.NSKeyValueObservingOptions.New, (keyPath, item, change) =>
			{
				ShowDashboard();
				SetControlStates();
			});

			splitView = new NSSplitView(new CGRect(0, 0, 1000, 600)) { IsVertical = true };
			splitView.AddSubview(navigation.View);
			splitView.AddSubview(tabView);

			window.ContentView.AddSubview(searchField);
			window.ContentView.AddSubview(splitView);
		}

		#region Static access

		/// <summary>
		/// The main window, or null before it is created.
		/// </summary>
		public static MainForm Instance
		{
			get { return instance; }
		}

		public static MainForm Current
		{
			get { return instance; }
		}

		/// <summary>
		/// The window of the main form, to give the focus back to it after a dialog.
		/// </summary>
		public NSWindow ActiveWindow
		{
			get { return Window; }
		}

		public static bool MainFormCreated
		{
			get { return App.MainFormCreated; }
		}

		public static void ApplicationError(string message)
		{
			UIService.ShowErrorMessage(message);
		}

		public static bool Confirm(string message)
		{
			return UIService.ShowConfirmationMessage(message);
		}

		/// <summary>
		/// Brings the main window back from the Dock or from hiding, maximized if asked.
		/// </summary>
		public static bool RestoreMainForm(IMainForm mainForm, bool forceMaximize)
		{
			var window = (mainForm as NSWindowController)?.Window;
			if (window == null)
			{
				return false;
			}

			if (window.IsMiniaturized)
			{
				window.Deminiaturize(window);
			}

			if (forceMaximize && NSScreen.MainScreen != null)
			{
				window.SetFrame(NSScreen.MainScreen.VisibleFrame, true, true);
			}

			NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
			window.MakeKeyAndOrderFront(window);
			return true;
		}

		#endregion

		#region Parts

		public ConnectionListViewController Navigation
		{
			get { return navigation; }
		}

		public NSViewController Dashboard
		{
			get { return dashboard; }
		}

		/// <summary>The favorites, which the Favorite view mode shows in the navigation's place; made and loaded on first use.</summary>
		public NavigationFavoriteViewController Favorites
		{
			get { return favorites ?? (favorites = LoadedInNavigationPlace(new NavigationFavoriteViewController())); }
		}

		/// <summary>
		/// The list of the opened sessions, which the Sessions view mode shows in the navigation's place; made and loaded on
		/// first use (the View menu sets its source before it shows).
		/// </summary>
		public NavigationOpenedSessionsViewController OpenedSessions
		{
			get { return openedSessions ?? (openedSessions = LoadedInNavigationPlace(new NavigationOpenedSessionsViewController())); }
		}

		private T LoadedInNavigationPlace<T>(T pane) where T : NSViewController
		{
			pane.View.Frame = navigation.View.Frame;
			return pane;
		}

		/// <summary>
		/// The dashboard of the entry's kind (the root's for none), made on first use.
		/// </summary>
		protected abstract ConnectionModelViewController DashboardOf(Connection connection);

		/// <summary>
		/// Shows in the dashboard's tab the dashboard of the navigation's selected entry, on that entry.
		/// </summary>
		private void ShowDashboard()
		{
			var model = navigation.ConnectionModel;
			var shown = DashboardOf(model?.Connection);
			if (shown != dashboard)
			{
				shown.View.Frame = dashboardTab.View.Bounds;
				shown.View.Hidden = dashboard != null && dashboard.View.Hidden;
				dashboard?.SaveOptions();
				dashboard = shown;
				dashboardTab.View.Subviews = new[] { shown.View };
			}

			dashboard.ConnectionModel = model;
		}

		/// <summary>
		/// The user selects a tab: its session becomes the current one, which the tab commands act on.
		/// </summary>
		private class TabViewDelegate : NSTabViewDelegate
		{
			public override void DidSelect(NSTabView tabView, NSTabViewItem item)
			{
				EmbeddedViewManager.TabSelected(item);
			}
		}

		/// <summary>
		/// A tab area: a right-click on a tab selects it and shows the tab menu.
		/// </summary>
		public class SessionTabView : NSTabView
		{
			public SessionTabView(CGRect frame)
				: base(frame)
			{
			}

			public override NSMenu MenuForEvent(NSEvent theEvent)
			{
				var item = TabViewItemAtPoint(ConvertPointFromView(theEvent.LocationInWindow, null));
				if (item == null)
				{
					return null;
				}

				Select(item);
				EmbeddedViewManager.TabSelected(item);
				return base.MenuForEvent(theEvent);
			}
		}

		/// <summary>
		/// The tab menu takes the session's items as it opens, their states worked out for the selected tab.
		/// </summary>
		private class TabMenuDelegate : NSMenuDelegate
		{
			public override void NeedsUpdate(NSMenu menu)
			{
				var clientService = ServiceContainer.Resolve<Client.IClientService>();
				menu.RemoveAllItems();
				clientService.SetEmbeddedMenuControlStates();
				foreach (var item in clientService.GetEmbeddedMenuItems())
				{
					menu.AddItem((NSMenuItem)item);
				}
			}
		}

		public NSTabView TabView
		{
			get { return tabView; }
		}

		/// <summary>
		/// The tab area beside the navigation: the tab view, or the split of its areas once the user split it.
		/// </summary>
		private NSView TabArea
		{
			get { return splitView.Subviews[1]; }
		}

		public NSMenu ConnectionContextMenu
		{
			get { return navigation.View.Menu; }
		}

		public ITreeConnectionSource TreeSource
		{
			get { return this; }
		}

		ITreeConnectionSource IMainForm.TreeSource
		{
			get { return this; }
		}

		public IForm[] MdiChildren
		{
			get { return EmbeddedViewManager.Children.OfType<IForm>().ToArray(); }
		}

		public NSWindowController ToForm()
		{
			return this;
		}

		#endregion

		#region State

		public string Filter
		{
			get { return searchField.StringValue; }
			set { searchField.StringValue = value ?? string.Empty; }
		}

		public ViewMode SessionManagerViewMode { get; set; } = ViewMode.Tree;

		public bool UseSilentRefresh { get; set; }

		#endregion

		#region Start

		/// <summary>
		/// Forgets the entries loaded before the start ended, so that the first refresh loads them again.
		/// </summary>
		public void ResetFirstLoadedConnections()
		{
			firstLoadDone = false;
		}

		/// <summary>
		/// Last step of the start, once the window shows: states of the menus and first load of the entries.
		/// </summary>
		public void FinalizeLoading()
		{
			if (!firstLoadDone && ConnectionManager.IsReadyOrOffline)
			{
				LoadAllConnectionView(false);
			}

			SetControlStates();
			App.MainFormReady = true;
		}

		#endregion

		#region IMainForm

		public void ApplyFilter()
		{
			RefreshView(false);
		}

		public bool CanFocusFilter()
		{
			return Window != null && Window.IsVisible;
		}

		public void FocusFilter()
		{
			Window?.MakeFirstResponder(searchField);
		}

		public void CheckForUpdate()
		{
			Daldevel.Sparkle.SUUpdater.SharedUpdater.CheckForUpdates(this);
		}

		public void LoadAllConnectionView(bool saveState)
		{
			if (saveState)
			{
				SaveTreeState();
			}

			var connections = ConnectionManager.IsReadyOrOffline ? ConnectionManager.Connections : new Connection[0];
			if (App.ViewMode == ViewMode.MRU)
			{
				connections = MRUConnectionManager.MRUDetails.Select(d => d.Connection).ToArray();
			}

			navigation.LoadConnections(FilterConnections(connections));
			ShowNavigationPane();
			firstLoadDone = true;
			SetControlStates();
		}

		/// <summary>The navigation, or in their view modes the favorites or the list of the opened sessions, loaded again.</summary>
		private void ShowNavigationPane()
		{
			var pane = navigation.View as NSView;
			if (App.ViewMode == ViewMode.Favorite)
			{
				pane = Favorites.View;
				Favorites.LoadFavoriteConnections();
			}
			else if (App.ViewMode == ViewMode.Sessions)
			{
				pane = OpenedSessions.View;
				OpenedSessions.LoadOpenedConnections();
			}

			if (splitView.Subviews[0] != pane)
			{
				splitView.Subviews = new[] { pane, TabArea };
			}
		}

		public void RefreshAllConnectionView(bool saveState, bool checkOnline)
		{
			// The navigation's own RefreshView hands on to this window: reloading it is the refresh.
			LoadAllConnectionView(saveState);
		}

		public void RefreshView(bool checkOnline = false)
		{
			if (UseSilentRefresh)
			{
				return;
			}

			// The refresh asked by the user (File > Refresh) or by a change of the source reads the source again.
			if (checkOnline)
			{
				ConnectionManager.RefreshConnections();
			}

			RefreshAllConnectionView(false, checkOnline);
		}

		public void RefreshDataSources()
		{
			RefreshSelectedDataSource();
			LoadAllConnectionView(false);
		}

		public void RefreshSelectedDataSource()
		{
			if (Window != null && ConnectionManager.DataSource != null)
			{
				Window.Title = string.Format("{0} - {1}", ApplicationManager.ApplicationName, ConnectionManager.DataSource.Name);
			}
		}

		public void RefreshRepositories()
		{
			LoadAllConnectionView(false);
		}

		public void SelectConnections(Connection connection)
		{
			navigation.SelectConnection(connection);
		}

		/// <summary>Makes the data source the current one (ActionManager.SelectDataSource hands on to this) and shows its entries.</summary>
		public void SelectDataSource(Guid dataSourceId)
		{
			var dataSource = DataSourceManager.FindDataSource(dataSourceId);
			if (dataSource == null)
			{
				return;
			}

			DataSourceManager.DataSource = dataSource;
			DataSourceManager.SelectDataSource();
			RefreshDataSources();
		}

		public void SetControlStates()
		{
			if (!App.SetControlStatesEnabled)
			{
				return;
			}

			App.MainMenuManager?.SetControlStates();
		}

		public void Lock()
		{
			Window?.OrderOut(this);
		}

		public bool Unlock()
		{
			if (LockService.IsLocked)
			{
				return false;
			}

			Window?.MakeKeyAndOrderFront(this);
			return true;
		}

		public bool CanQuit()
		{
			return !OptionManager.Options.ConfirmExit
				|| UIService.ShowConfirmationMessage(string.Format(Properties.MsgResources.DoYouWantToQuit, ApplicationManager.ApplicationName));
		}

		public void SaveOptions()
		{
			OptionManager.SaveOptions();
		}

		public void SaveTreeState()
		{
			OptionManager.SaveOptionExtension();
		}

		#endregion

		#region Layout

		public void ToggleDashboard()
		{
			dashboard.View.Hidden = !dashboard.View.Hidden;
		}

		public void ToggleDetails()
		{
			OptionManager.Options.HideDetailsPanel = !OptionManager.Options.HideDetailsPanel;
			TabArea.Hidden = OptionManager.Options.HideDetailsPanel;
		}

		public void ToggleNavigation()
		{
			navigation.View.Hidden = !navigation.View.Hidden;
		}

		/// <summary>The window's layout as at its start: the navigation and the dashboard shown, the details as the options say.</summary>
		public void ReinitializeWindow()
		{
			navigation.View.Hidden = dashboard.View.Hidden = false;
			TabArea.Hidden = OptionManager.Options.HideDetailsPanel;
			splitView.AdjustSubviews();
		}

		public void ReinitializeSplitDetail()
		{
			splitView.AdjustSubviews();
		}

		public void UpdateDataSourceAndRepositoryLocation()
		{
			RefreshSelectedDataSource();
		}

		public void UpdateNavigationTabLocation()
		{
			splitView.AdjustSubviews();
		}

		public void SetToolbarItemsVisibility()
		{
			searchField.Hidden = !ConnectionManager.IsReadyOrOffline;
		}

		#endregion

		#region IConnectionSource (the navigation's selection)

		public Connection CurrentConnection => navigation.CurrentConnection;

		public Connection[] CurrentConnections => navigation.CurrentConnections;

		public Connection[] CurrentConnectionsWithGroups => navigation.CurrentConnectionsWithGroups;

		public Connection CurrentConnectionWithGroup => navigation.CurrentConnectionWithGroup;

		public Connection CurrentGroupConnection => navigation.CurrentGroupConnection;

		public Connection CurrentFocusedConnection => navigation.CurrentFocusedConnection;

		[Foundation.Export("ConnectionModel")]
		public Client.Scaffolds.ConnectionModel ConnectionModel => navigation.ConnectionModel;

		public string CurrentGroup => navigation.CurrentGroup;

		public bool IsGroupSelected => navigation.IsGroupSelected;

		public bool IsConnectionRootSelected => navigation.IsConnectionRootSelected;

		public ConnectionRootType RootType => navigation.RootType;

		public void NotifyCurrentConnectionListChanged()
		{
			navigation.NotifyCurrentConnectionListChanged();
		}

		public void SelectConnection(Connection connection, bool extendSelection = false)
		{
			navigation.SelectConnection(connection, extendSelection);
		}

		public void SelectConnections(Connection[] connections)
		{
			navigation.SelectConnections(connections);
		}

		public void SelectGroup(string groupName, ConnectionRootType connectionRootType)
		{
			navigation.SelectGroup(groupName, connectionRootType);
		}

		public void BeginRename()
		{
			navigation.BeginRename();
		}

		public void ExpandGroup(string groupName, ConnectionRootType connectionRootType)
		{
			navigation.ExpandGroup(groupName, connectionRootType);
		}

		/// <summary>Tells the user why the security refused the action on an entry.</summary>
		public void DisplaySecurityError(CanSaveResult result)
		{
			Client.UIHelper.ShowCanSaveReasonMessage(result);
		}

		/// <summary>Runs the action on the main thread and waits for it.</summary>
		public void Invoke(Action action)
		{
			if (action != null)
			{
				InvokeOnMainThread(action);
			}
		}

		public Client.ITreeListNode[] CurrentSelectedNodes
		{
			get { return navigation.CurrentSelectedNodes ?? new Client.ITreeListNode[0]; }
		}

		/// <summary>The loaded entries in the folder the node stands for (its Tag is the folder path).</summary>
		public Connection[] GetGroupConnections(Client.ITreeListNode groupNode, bool recursive)
		{
			var group = groupNode != null && groupNode.Tag != null ? groupNode.Tag.ToString() : string.Empty;
			var connections = PrivateConnectionManager.IsCurrent ? PrivateConnectionManager.Connections : ConnectionManager.Connections;

			return (connections ?? new Connection[0]).Where(c =>
			{
				var entryGroup = c.Group ?? string.Empty;
				return string.Equals(entryGroup, group, StringComparison.OrdinalIgnoreCase)
					|| (recursive && (group.Length == 0 || entryGroup.StartsWith(group + "\\", StringComparison.OrdinalIgnoreCase)));
			}).ToArray();
		}

		public void ExpandAll()
		{
			navigation.ExpandAll();
		}

		public void CollapseAll()
		{
			navigation.CollapseAll();
		}

		#endregion

		private Connection[] FilterConnections(Connection[] connections)
		{
			var filter = Filter;
			if (string.IsNullOrEmpty(filter))
			{
				return connections;
			}

			return connections.Where(c => c.Name != null && c.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
		}
	}
}
