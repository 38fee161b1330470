using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Core.Graphics;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class EmbeddedViewManager
	{
		private static readonly object Lock_ = new object();
		private static readonly List<IEmbeddedContainerView> Containers_ = new List<IEmbeddedContainerView>();
		private static readonly List<UndockedContainerWindowController> UndockedWindows_ = new List<UndockedContainerWindowController>();
		private static readonly Dictionary<IEmbeddedContainerView, NSTabViewItem> TabItems_ = new Dictionary<IEmbeddedContainerView, NSTabViewItem>();
		private static IEmbeddedContainerView _current;

		#region Properties

		/// <summary>
		/// The opened tabs, in the order they were opened.
		/// </summary>
		public static IEmbeddedContainerView[] Children
		{
			get
			{
				lock (Lock_)
				{
					return Containers_.ToArray();
				}
			}
		}

		public static IFormConnectionContainer ActiveMdiChild
		{
			get { return _current; }
		}

		public static IEmbeddedView CurrentEmbeddedView
		{
			get { return _current != null ? _current.EmbeddedView : null; }
		}

		public static Connection CurrentConnection
		{
			get { return _current != null ? _current.Connection : null; }
		}

		/// <summary>
		/// No tab is selected: the dashboard shows.
		/// </summary>
		public static bool IsDashboardCurrent
		{
			get { return _current == null; }
		}

		public static int ConnectionCount
		{
			get { return Children.Count(c => c.IsEmbeddedConnection); }
		}

		public static bool HasOpenedConnections
		{
			get { return ConnectionCount > 0; }
		}

		public static IEmbeddedConnectionConnected[] EmbeddedConnectionsConnected
		{
			get { return Children.Where(c => c.IsEmbeddedConnection && c.IsConnected && c.Connection != null).Cast<IEmbeddedConnectionConnected>().ToArray(); }
		}

		/// <summary>
		/// The undocked windows that hold tabs, in the order they were opened.
		/// </summary>
		public static UndockedContainerWindowController[] Views
		{
			get
			{
				lock (Lock_)
				{
					return UndockedWindows_.ToArray();
				}
			}
		}

		public static IEnumerable<UndockedContainerWindowController> ActiveUndockedContainers
		{
			get { return Views; }
		}

		public static UndockedContainerWindowController[] UndockedTabContainerWindowControllers
		{
			get { return Views; }
		}

		/// <summary>
		/// The view controller of the selected tab, when the view is one.
		/// </summary>
		public static NSViewController CurrentEmbeddedForm
		{
			get { return CurrentEmbeddedView as NSViewController; }
		}

		/// <summary>
		/// The window (main or undocked) whose tabs the tab commands act on.
		/// </summary>
		public static ISplitableForm ActiveMdiHost { get; set; }

		/// <summary>
		/// The tab of the selected session in the main window (null when the dashboard shows or the session is undocked).
		/// </summary>
		public static NSTabViewItem CurrentTabItem
		{
			get { return _current != null && TabItems_.TryGetValue(_current, out var item) ? item : null; }
		}

		/// <summary>
		/// The view of the selected tab, for popovers shown next to it (null when the dashboard shows).
		/// </summary>
		public static NSView ActiveMdiChildButton
		{
			get
			{
				var form = CurrentEmbeddedForm;
				return form != null ? form.View : null;
			}
		}

		/// <summary>
		/// The menu items the selected view offers for itself (none when it offers none).
		/// </summary>
		public static IEnumerable<IToolStripMenuItem> CurrentContextualActions
		{
			get
			{
				var view = CurrentEmbeddedView as BaseEmbeddedViewController;
				return view != null && view.ContextualActions != null ? view.ContextualActions : Enumerable.Empty<IToolStripMenuItem>();
			}
		}

		#endregion

		#region Undocked windows

		/// <summary>
		/// Opens a new undocked window sized for a view of <paramref name="viewSize"/>.
		/// </summary>
		public static UndockedContainerWindowController OpenUndockedContainer(CGSize viewSize)
		{
			var controller = new UndockedContainerWindowController(viewSize);

			lock (Lock_)
			{
				UndockedWindows_.Add(controller);
			}

			controller.ShowWindow(controller);
			return controller;
		}

		/// <summary>
		/// Titles the window that holds a tab after the tab, and brings it forward.
		/// </summary>
		public static void UpdateContainerWindow(NSWindow parentWindow, IEmbeddedContainerView embeddedContainer)
		{
			if (parentWindow == null || embeddedContainer == null)
			{
				return;
			}

			parentWindow.Title = embeddedContainer.Text ?? string.Empty;
			parentWindow.MakeKeyAndOrderFront(parentWindow);
		}

		/// <summary>
		/// Moves the view of a tab where the tab now belongs: from its tab in the main window into its undocked window,
		/// or, when it has no undocked window, from there into a new tab of the main window.
		/// </summary>
		internal static void MoveToContainerWindow(IEmbeddedContainerView container)
		{
			var view = (container.EmbeddedView as NSViewController)?.View;
			if (view == null)
			{
				return;
			}

			if (container.UndockedWindow == null)
			{
				if (!TabItems_.ContainsKey(container))
				{
					AddTab(container, view);
				}

				return;
			}

			RemoveTab(container);

			var content = container.UndockedWindow.Window.ContentView;
			view.Frame = content.Bounds;
			view.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			content.AddSubview(view);
		}

		// A docked tab shows among the tabs of the main window, in the area of the selected tab when the tab area is split.
		private static void AddTab(IEmbeddedContainerView container, NSView view)
		{
			var tabView = CurrentTabItem?.TabView ?? Forms.MainForm.Instance?.TabView;
			if (tabView != null)
			{
				view.RemoveFromSuperview();
				TabItems_[container] = new NSTabViewItem { Label = container.Text ?? string.Empty, View = view };
				tabView.Add(TabItems_[container]);
			}
		}

		// Takes the container's tab out of the main window, and the tab area with it when it was its last tab.
		private static void RemoveTab(IEmbeddedContainerView container)
		{
			if (TabItems_.TryGetValue(container, out var item))
			{
				var tabView = item.TabView;
				tabView?.Remove(item);
				TabItems_.Remove(container);
				if (tabView != null && tabView.Items.Length == 0)
				{
					(Forms.MainForm.Instance as ISplitableForm)?.RemoveTabArea(tabView);
				}
			}
		}

		#endregion

		#region Open

		/// <summary>
		/// Puts a view in a new tab (or brings back the tab of the same entry and view kind when asked to reuse it),
		/// sets it up and connects it. Returns the tab, or null when the view refused to start.
		/// </summary>
		public static IFormConnectionContainer Open(Connection connection, IEmbeddedView view, bool isConnection = false, OpenConnectionMode openConnectionMode = OpenConnectionMode.Default, bool undocked = false, IImage image = null, bool fallBackOnDefaultContainer = true, UndockedContainerWindowController undockedWindow = null)
		{
			if (view == null)
			{
				return null;
			}

			if (openConnectionMode == OpenConnectionMode.ReuseIfAvailable && connection != null)
			{
				var existing = Children.FirstOrDefault(c => c.Connection != null && c.Connection.ID == connection.ID && c.EmbeddedView.GetType() == view.GetType());
				if (existing != null)
				{
					Focus(existing);
					return existing;
				}
			}

			if (string.IsNullOrEmpty(view.Text))
			{
				view.Text = connection != null ? GetConnectionTabTitle(connection) : string.Empty;
			}

			var container = new EmbeddedContainerView(connection, view, isConnection, openConnectionMode, image, undocked || undockedWindow != null ? undockedWindow : null);
			view.EmbeddedContainer = container;

			lock (Lock_)
			{
				Containers_.Add(container);
			}

			// The tab holds the view controller's view: it is loaded (LoadView) before the view sets up and connects.
			var viewController = view as NSViewController;
			if (viewController != null)
			{
				var loadedView = viewController.View;
			}

			if (!view.Setup(connection, openConnectionMode) || !view.Connect())
			{
				Remove(container);
				return null;
			}

			if (container.UndockedWindow == null && viewController != null)
			{
				AddTab(container, viewController.View);
			}

			Focus(container);

			return container;
		}

		/// <summary>
		/// Opens a view that belongs to no entry (a form shown in a tab).
		/// </summary>
		public static IFormConnectionContainer OpenEmbeddedForm(Connection connection, IEmbeddedView view)
		{
			return Open(connection, view, false, OpenConnectionMode.Default, false, null, true, null);
		}

		public static string GetConnectionTabTitle(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			return string.IsNullOrEmpty(connection.Name) ? connection.Host : connection.Name;
		}

		/// <summary>
		/// Opens the current entry once more in a new tab.
		/// </summary>
		public static void Duplicate()
		{
			var connection = CurrentConnection;
			if (connection != null)
			{
				ConnectionManager.OpenConnection(connection, OpenConnectionMode.ForceNewSession);
			}
		}

		#endregion

		#region Find and focus

		/// <summary>
		/// The view of the first tab opened on the entry (null when none is).
		/// </summary>
		public static IEmbeddedView GetEmbeddedView(Connection connection)
		{
			var container = connection == null ? null : Children.FirstOrDefault(c => c.Connection != null && c.Connection.ID == connection.ID);
			return container != null ? container.EmbeddedView : null;
		}

		/// <summary>
		/// The view of the tab that an opening of an entry made.
		/// </summary>
		public static IEmbeddedView GetEmbeddedView(EmbeddedConnectionResult embeddedConnectionResult)
		{
			var container = embeddedConnectionResult == null ? null : Children.FirstOrDefault(c => ReferenceEquals(c, embeddedConnectionResult.EmbeddedContainer) || ReferenceEquals(c.EmbeddedView.ConnectionResult, embeddedConnectionResult));
			return container != null ? container.EmbeddedView : null;
		}

		/// <summary>
		/// Selects the first tab whose view matches; false when none does.
		/// </summary>
		public static bool FocusEmbeddedView(Func<IEmbeddedView, bool> match)
		{
			var container = Children.FirstOrDefault(c => match(c.EmbeddedView));
			if (container == null)
			{
				return false;
			}

			Focus(container);
			return true;
		}

		public static void FocusDashboard()
		{
			_current = null;
		}

		/// <summary>
		/// The user selected a tab of the main window: its session becomes the current one (none for the dashboard's tab).
		/// </summary>
		public static void TabSelected(NSTabViewItem item)
		{
			var container = TabItems_.FirstOrDefault(t => t.Value == item).Key;
			if (container == null)
			{
				FocusDashboard();
			}
			else if (container != _current)
			{
				Focus(container);
			}
		}

		/// <summary>
		/// Shows the tab's title on its tab again.
		/// </summary>
		internal static void RefreshTitle(IEmbeddedContainerView container)
		{
			if (TabItems_.TryGetValue(container, out var item))
			{
				item.Label = container.Text ?? string.Empty;
			}
		}

		private static void Focus(IEmbeddedContainerView container)
		{
			_current = container;
			if (TabItems_.TryGetValue(container, out var item))
			{
				item.TabView?.Select(item);
			}
			container.EmbeddedView.SetControlStates();
		}

		/// <summary>
		/// Called by the application timer: refreshes the state of the selected tab.
		/// </summary>
		public static void Tick()
		{
			var view = CurrentEmbeddedView;
			if (view != null)
			{
				view.SetControlStates();
			}
		}

		#endregion

		#region Close

		public static void Close(IFormConnectionContainer container)
		{
			var containerView = container as IEmbeddedContainerView;
			if (containerView == null || !Children.Contains(containerView))
			{
				return;
			}

			var view = containerView.EmbeddedView;

			if (!view.CanClose)
			{
				return;
			}

			view.Disconnecting();
			view.SaveOptions();
			view.Terminate();

			Remove(containerView);
		}

		public static void CloseAllEmbeddedView()
		{
			foreach (var container in Children)
			{
				Close(container);
			}
		}

		/// <summary>
		/// Closes the other tabs of the window that holds <paramref name="form"/> (an undocked one, or the main window).
		/// </summary>
		public static void CloseAllEmbeddedView(IFormConnectionContainer form)
		{
			var window = form is IEmbeddedContainerView view ? view.UndockedWindow : null;

			foreach (var container in Children.Where(c => c.UndockedWindow == window && c != form))
			{
				Close(container);
			}
		}

		private static void Remove(IEmbeddedContainerView container)
		{
			lock (Lock_)
			{
				Containers_.Remove(container);
				var undockedWindow = container.UndockedWindow;
				if (undockedWindow != null && !Containers_.Any(c => c.UndockedWindow == undockedWindow))
				{
					UndockedWindows_.Remove(undockedWindow);
					undockedWindow.Close();
				}
				RemoveTab(container);

				if (_current == container)
				{
					_current = Containers_.LastOrDefault();
				}
			}
		}

		#endregion
	}
}
