/*
 * Builds and maintains a macOS status-bar menu that lists connections and shortcuts into the main
 * window. The static constructor creates one NSMenu, and the Visible setter attaches it to a
 * status item or removes that item. Every time the menu opens, TrayIconDelegate rebuilds it
 * through LoadTrayiconContextMenu unless the application is locked. The rebuild takes a snapshot
 * of the connections into shared static fields, which LoopConnections then reads. Secondary
 * submenus (opened sessions, MRU, play lists, data sources, vaults) hold only a placeholder until
 * a SubMenuDelegate fills them at open time. Each item carries its payload in MenuItem.Object,
 * which the action handlers read back.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class TrayiconManager
	{
		internal const string DummyItemText = "~~DummyItem~~";

		/// <summary>
		/// The single menu reused for the whole process; hiding and showing the icon reattach this
		/// same instance.
		/// </summary>
		private static readonly NSMenu trayMenu;
		/// <summary>
		/// Snapshot of ConnectionManager.Connections taken at each rebuild; LoopConnections reads
		/// it.
		/// </summary>
		private static List<Connection> connections;
		/// <summary>
		/// Group items keyed by group path without a trailing backslash; LoopConnections looks up
		/// the parent submenu here. It is replaced with an empty table at each rebuild.
		/// </summary>
		private static Hashtable connectionGroupDictionary;
		/// <summary>
		/// Null whenever the icon is hidden; Visible and LoadTrayiconContextMenu both test this.
		/// </summary>
		private static NSStatusItem _trayIcon = null;

		/// <summary>
		/// The delegate is set once here, so every later opening of trayMenu goes through
		/// TrayIconDelegate.MenuWillOpen.
		/// </summary>
		static TrayiconManager()
		{
			trayMenu = new NSMenu();
			trayMenu.Delegate = new TrayIconDelegate();
		}

		/// <summary>
		/// Gets the tray icon.
		/// </summary>
		/// <value>The notify icon.</value>
		public static NSStatusItem NotifyIcon
		{
			get
			{
				return _trayIcon;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="T:Daldevel.RemoteDesktopManager.Managers.TrayiconManager" /> is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public static bool Visible
		{
			get
			{
				return _trayIcon != null;
			}
			// Setting the same value twice does nothing: true creates the status item only when
			// none exists, and false removes it only when one exists.
			set
			{
				if (value)
				{
					if (_trayIcon == null)
					{
						// A variable-length item sizes itself to its image; the shared trayMenu
						// becomes its menu, so items already built reappear.
						_trayIcon = NSStatusBar.SystemStatusBar.CreateStatusItem(NSStatusItemLength.Variable);
						_trayIcon.Image = ApplicationService.Descriptor.ApplicationTrayIcon.ToNSImage();
						_trayIcon.Menu = trayMenu;
					}
				}
				else if (!value && _trayIcon != null)
				{
					NSStatusBar.SystemStatusBar.RemoveStatusItem(_trayIcon);
					_trayIcon = null;
				}
			}
		}

		public static void Hide()
		{
			Visible = false;
		}

		/// <summary>
		/// Rebuilds trayMenu in a fixed order: connections (when includeConnections and the option
		/// allow), Refresh, the optional submenus and commands, and finally Quit. It returns at
		/// once when the icon is hidden, so no menu is built for a missing status item.
		/// </summary>
		public static void LoadTrayiconContextMenu(bool includeConnections)
		{
			if (NotifyIcon == null)
			{
				return;
			}

			using (DebugStopwatchManager.Create("", true, ProfilerLevel.Info))
			{
				NSMenu menu = trayMenu;
				// Clears payloads on the old submenus and empties the menu, so repeated openings
				// do not stack duplicate items.
				RemoveAndClearSubmenuAction(menu);

				connectionGroupDictionary = new Hashtable();
				connections = new List<Connection>(ConnectionManager.Connections);

				if (OptionManager.Options.TrayiconIncludeSessions && includeConnections)
				{
					using (var watch = DebugStopwatchManager.Create("LoadTrayiconContextMenu:Group", true, ProfilerLevel.Info))
					{
						// The inner watch is resumed only around each AppendGroup call, so it
						// measures the group work alone.
						using (var watchLoop = DebugStopwatchManager.Create("LoadTrayiconContextMenu:GroupLoop", watch, topLevel: false, showInProfiler: false, profilerLevel: ProfilerLevel.Info))
						{
							// Runs once per connection, so a group path shared by several
							// connections is passed to AppendGroup once for each of them.
							foreach (Connection connection in connections.ToArray())
							{
								string groupName = connection.GroupMain;

								if (!string.IsNullOrEmpty(groupName))
								{
									// Trimming makes "A\B\" and "A\B" the same path, matching the
									// trimming done in LoopConnections.
									groupName = groupName.TrimEnd('\\');
									watchLoop.Run(false);
									AppendGroup(groupName, menu);
									watchLoop.Pause();
								}
							}
						}
					}

					// Passing null places only the ungrouped connections; they are appended
					// straight to the status item's menu, which is trayMenu.
					LoopConnections(null);

					// Counts the whole snapshot before FilterShowInTrayIcon is applied.
					if (connections.Count > 0)
						menu.AddItem(NSMenuItem.SeparatorItem);
				}

				var mnuRefresh = new MenuItem(UIResources.mnuRefresh);
				mnuRefresh.Activated += menuItemRefresh_Action;

				menu.AddItem(mnuRefresh);

				menu.AddItem(NSMenuItem.SeparatorItem);

				if (OptionManager.Options.TrayiconIncludeOpenedSessions)
				{
					if (ApplicationService.IsRemoteDesktopManager)
					{
						var mnuOpenedSessions = new MenuItem(UIResources.mnuTrayiconOpenedSessions);
						menu.AddItem(mnuOpenedSessions);

						if (mnuOpenedSessions != null)
						{
							// The submenu starts with one empty item; the callback clears it with
							// RemoveAndClearSubmenuAction before filling the real entries each
							// time the submenu opens.
							NSMenu m = new NSMenu();
							m.Delegate = new SubMenuDelegate(mnuOpenedSessions, TrayIconOpenedSession_MenuWillOpen);
							m.AddItem(new MenuItem(string.Empty));
							mnuOpenedSessions.Submenu = m;
						}
						menu.AddItem(NSMenuItem.SeparatorItem);
					}
				}

				if (OptionManager.Options.TrayiconIncludeMRU)
				{
					if (ApplicationService.IsRemoteDesktopManager)
					{
						var mnuMRU = new MenuItem(UIResources.mnuTrayiconMRU);
						menu.AddItem(mnuMRU);

						if (mnuMRU != null)
						{
							NSMenu m = new NSMenu();
							m.Delegate = new SubMenuDelegate(mnuMRU, TrayIconMRU_MenuWillOpen);
							m.AddItem(new MenuItem(string.Empty));
							mnuMRU.Submenu = m;
						}
						menu.AddItem(NSMenuItem.SeparatorItem);
					}
				}

				if (OptionManager.Options.TrayiconIncludePlayList)
				{
					if (ApplicationService.IsRemoteDesktopManager)
					{
						var mnuPlayList = new MenuItem(UIResources.mnuTrayiconPlayList);
						menu.AddItem(mnuPlayList);

						if (mnuPlayList != null)
						{
							NSMenu m = new NSMenu();
							m.Delegate = new SubMenuDelegate(mnuPlayList, TrayIconPlayList_MenuWillOpen);
							m.AddItem(new MenuItem(string.Empty));
							mnuPlayList.Submenu = m;
						}
						menu.AddItem(NSMenuItem.SeparatorItem);
					}
				}

				// The data sources and vaults sections share one trailing separator. If both
				// sections appear, only the first assignment sticks and a single separator is
				// added after them.
				NSMenuItem separator = null;
				if (OptionManager.Options.TrayiconIncludeDataSources)
				{
					// The picker appears only with at least two data sources.
					if (ConnectionManager.DataSources.Length > 1)
					{
						var mnuDataSources = new MenuItem(UIResources.mnuTrayiconDataSources);
						menu.AddItem(mnuDataSources);

						if (mnuDataSources != null)
						{
							NSMenu m = new NSMenu();
							m.Delegate = new SubMenuDelegate(mnuDataSources, TrayIconDataSource_MenuWillOpen);
							m.AddItem(new MenuItem(string.Empty));
							mnuDataSources.Submenu = m;
						}
						separator = NSMenuItem.SeparatorItem;
					}
				}

				if (OptionManager.Options.TrayiconIncludeVaults)
				{
					if (RepositoryManager.Repositories.Length > 1)
					{
						var mnuVaults = new MenuItem(UIResources.mnuTrayiconVaults);
						menu.AddItem(mnuVaults);

						if (mnuVaults != null)
						{
							NSMenu m = new NSMenu();
							m.Delegate = new SubMenuDelegate(mnuVaults, TrayIconVault_MenuWillOpen);
							m.AddItem(new MenuItem(string.Empty));
							mnuVaults.Submenu = m;
						}
						if (separator == null)
							separator = NSMenuItem.SeparatorItem;
					}
				}

				if (separator != null)
				{
					menu.AddItem(separator);
				}

				if (OptionManager.Options.TrayiconIncludeQuickConnect)
				{
					if (ApplicationService.IsRemoteDesktopManager)
					{
						var mnuQuickConnect = new MenuItem(UIResources.mnuTrayiconQuickConnect);
						menu.AddItem(mnuQuickConnect);
						mnuQuickConnect.Activated += delegate (object sender, EventArgs e)
						{
							MainForm.RestoreMainForm(UIService.FrmMain, false);
							ActionManager.ShowQuickConnect();
						};
					}
				}

				// Uses the same conditions as the Quick Connect item, so the separator appears
				// only when that item does.
				if (OptionManager.Options.TrayiconIncludeQuickConnect)
				{
					if (ApplicationService.IsRemoteDesktopManager)
					{
						menu.AddItem(NSMenuItem.SeparatorItem);
					}
				}

				// The item is always added when the option is on. It gets a handler only when a
				// main window exists and is not already zoomed; otherwise no handler is attached.
				if (OptionManager.Options.TrayiconIncludeMaximize)
				{
					var mnuMaximize = new MenuItem(UIResources.mnuTrayiconMaximize);
					menu.AddItem(mnuMaximize);

					if (MainForm.Instance != null)
					{
						var mainWindow = (MainForm.Instance as NSWindowController);
						mnuMaximize.Enabled = !mainWindow.Window.IsZoomed;

						if (mnuMaximize.Enabled)
						{
							mnuMaximize.Activated += delegate (object sender, EventArgs e)
							{
								bool show = MainForm.RestoreMainForm(UIService.FrmMain, true);
							};
						}
					}
				}

				// No item is added unless a main window exists. Its label and action flip on
				// whether that window is currently main: Show activates the app and brings the
				// window forward, and Hide resigns it and hides the app.
				if (OptionManager.Options.TrayiconIncludeRestore)
				{
					var mainWindow = MainForm.Instance as NSWindowController;
					if (mainWindow != null && mainWindow.Window != null)
					{
						MenuItem mnuRestore;

						if (!mainWindow.Window.IsMainWindow)
						{
							mnuRestore = new MenuItem(UIResources.mnuTrayiconShow);
							menu.AddItem(mnuRestore);
							mnuRestore.Activated += delegate (object sender, EventArgs e)
							{
								NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
								mainWindow.Window.MakeKeyAndOrderFront(mnuRestore);
							};
						}
						else
						{
							mnuRestore = new MenuItem(UIResources.mnuTrayiconHide);
							menu.AddItem(mnuRestore);
							mnuRestore.Activated += delegate (object sender, EventArgs e)
							{
								mainWindow.Window.ResignMainWindow();
								NSApplication.SharedApplication.Hide(mnuRestore);
							};
						}
					}
				}

				// Quit is always added last, whatever the options are.
				var mnuQuit = new MenuItem(UIResources.mnuTrayiconQuit);
				menu.AddItem(mnuQuit);
				mnuQuit.Activated += delegate (object sender, EventArgs e) { ActionManager.ExitApplication(true); };
			}
		}

		#region Class MenuItem

		/// <summary>
		/// Menu item with a Checked flag mapped onto the cell state and an untyped payload in
		/// Object. Handlers cast the payload back to the type they expect. Checked reads true only
		/// for the On state, so a Mixed state reads false.
		/// </summary>
		public class MenuItem : NSMenuItem
		{
			private object _object;

			public MenuItem() : base()
			{
			}

			public MenuItem(string title) : base(title)
			{
			}

			public bool Checked
			{
				get
				{
					return State == NSCellStateValue.On;
				}
				set
				{
					State = value ? NSCellStateValue.On : NSCellStateValue.Off;
				}
			}

			public object Object
			{
				get
				{
					return _object;
				}
				set
				{
					_object = value;
				}
			}
		}
		#endregion

		#region Class SubMenuDelegate

		/// <summary>
		/// Runs the given callback with its owning item every time the submenu opens, so the
		/// submenu's contents are rebuilt on demand and not at tray rebuild time.
		/// </summary>
		class SubMenuDelegate : NSMenuDelegate
		{
			private readonly MenuItem menuItem;
			private readonly Action<MenuItem> delegateMenu;

			public SubMenuDelegate(MenuItem menuItem, Action<MenuItem> delegateMenu)
			{
				this.menuItem = menuItem;
				this.delegateMenu = delegateMenu;
			}

			public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
			{
			}

			public override void MenuWillOpen(NSMenu menu)
			{
				if (delegateMenu != null)
				{
					delegateMenu(menuItem);
				}
			}
		}
		#endregion

		#region Class TrayIconDelegate

		/// <summary>
		/// Delegate of the top-level tray menu. When the application is locked, it empties the menu
		/// and brings up the main form instead of building entries. Otherwise it performs a full
		/// rebuild including connections on every opening.
		/// </summary>
		class TrayIconDelegate : NSMenuDelegate
		{
			public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
			{

			}

			public override void MenuWillOpen(NSMenu menu)
			{
				if (LockService.IsLocked)
				{
					RemoveAndClearSubmenuAction(trayMenu);
					bool show = MainForm.RestoreMainForm(UIService.FrmMain, false);
					return;
				}

				LoadTrayiconContextMenu(true);
			}
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Nulls the payloads of every item that has a submenu (plain NSMenuItems become null
		/// through the cast and are ignored), then removes all items from the container.
		/// </summary>
		private static void RemoveAndClearSubmenuAction(NSMenu container)
		{
			foreach (NSMenuItem item in container.ItemArray())
			{
				if (item.Submenu != null)
				{
					ClearActionAndDestroyMenu(item as MenuItem);
				}
			}
			container.RemoveAllItems();
		}

		/// <summary>
		/// Fills a group submenu lazily. It acts only when the first entry carries the marker that
		/// NewMenuItemDummyNode sets. That marker is removed before LoopConnections runs, so a
		/// second call finds no marker and does nothing.
		/// </summary>
		private static void LoopGroup(MenuItem menuItem)
		{
			if (menuItem == null || menuItem.Submenu == null)
			{
				return;
			}

			// bail out if it has no submenu or groups
			if (menuItem.Submenu.Count == 0)
			{
				return;
			}

			MenuItem[] menuItems = menuItem.Submenu.ItemArray().Select(x => x as MenuItem).ToArray();
			if (menuItems[0].Object == null || menuItems[0].Object.ToString() != Translate.Key("Dummy"))
			{
				return;
			}

			menuItem.Submenu.RemoveItemAt(0);

			LoopConnections(menuItem);
		}

		/// <summary>
		/// Returns the text unchanged; every title built in this class passes through it.
		/// </summary>
		internal static string NormalizeText(string text)
		{
			return text;
		}

		/// <summary>
		/// Doubles each ampersand, so "A&amp;B" becomes "A&amp;&amp;B"; null or empty text comes
		/// back as it is.
		/// </summary>
		internal static string RemoveAmpersand(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			return text.Replace("&", "&&");
		}

		/// <summary>
		/// Empty-titled item whose Object is the translated "Dummy" key, which is the marker
		/// LoopGroup checks for.
		/// </summary>
		internal static MenuItem NewMenuItemDummyNode()
		{
			var item = new MenuItem(string.Empty);
			item.Object = Translate.Key("Dummy");
			return item;
		}

		/// <summary>
		/// Places the filtered connections for one level. A null groupItem means the root. Built
		/// items are first bucketed by their target (a group item, a connection item for its
		/// children, or the status item for the root) and only then appended.
		/// </summary>
		private static void LoopConnections(MenuItem groupItem = null)
		{
			using (DebugStopwatchManager.Create("LoopConnections", true, ProfilerLevel.Info))
			{
				string groupNamePath = string.Empty;
				// Walks up through ParentItem to rebuild the path. For an item "Servers" under
				// "Prod", the path is "Servers\", then "Prod\Servers\", and after trimming
				// "Prod\Servers". At the root the path stays empty.
				MenuItem parent = groupItem;
				while (parent != null)
				{
					groupNamePath = NormalizeText(parent.Title) + "\\" + groupNamePath;
					parent = parent.ParentItem as MenuItem;
				}
				groupNamePath = groupNamePath.TrimEnd('\\');

				Dictionary<object, List<MenuItem>> itemToBeadded = new Dictionary<object, List<MenuItem>>();

				foreach (Connection c in connections)
				{
					if (FilterShowInTrayIcon(c))
						continue;

					var connection = new MenuItem(NormalizeText(c.NameFormatted));
					connection.Object = c;
					connection.Activated += menuItemConnection_Action;
					connection.Image = c.SmallImage.ToNSImage();

					string connectionGroupName = c.GroupMain;
					if (string.IsNullOrEmpty(connectionGroupName))
					{
						// Ungrouped connections belong only to the root pass.
						if (groupItem != null) continue;

						// The status item itself is the root key, so this needs a non-null
						// _trayIcon, which LoadTrayiconContextMenu checks first; Dictionary
						// rejects a null key.
						if (!itemToBeadded.ContainsKey(_trayIcon))
							itemToBeadded.Add(_trayIcon, new List<MenuItem>());
						itemToBeadded[_trayIcon].Add(connection);
					}
					else
					{
						//Normalize the group
						connectionGroupName = connectionGroupName.TrimEnd('\\');

						// Only connections whose group path matches exactly are placed, so the
						// root pass (empty path) skips every grouped connection.
						if (groupNamePath != connectionGroupName) continue;

						MenuItem subItem = connectionGroupDictionary[connectionGroupName] as MenuItem;
						if (subItem == null) continue;

						if (!itemToBeadded.ContainsKey(subItem))
							itemToBeadded.Add(subItem, new List<MenuItem>());
						itemToBeadded[subItem].Add(connection);
					}

					// Child entries are reached only for connections placed above, because each
					// continue skips them too. They go into a submenu of the connection's own
					// item.
					foreach (Connection cChild in c.Children)
					{
						if (FilterShowInTrayIcon(cChild))
							continue;

						var child = new MenuItem(NormalizeText(cChild.NameFormatted));
						child.Object = cChild;
						child.Activated += menuItemConnection_Action;
						child.Image = cChild.SmallImage.ToNSImage();

						if (!itemToBeadded.ContainsKey(connection))
							itemToBeadded.Add(connection, new List<MenuItem>());
						itemToBeadded[connection].Add(child);
					}
				}

				foreach (var keyItem in itemToBeadded.Keys)
				{
					MenuItem keyMenuItem = keyItem as MenuItem;
					if (keyMenuItem != null)
					{
						if (keyMenuItem.Submenu == null)
						{
							keyMenuItem.Submenu = new NSMenu();
						}
						foreach (MenuItem connectionItem in itemToBeadded[keyItem])
						{
							keyMenuItem.Submenu.AddItem(connectionItem);
						}
						continue;
					}

					// Root items are appended to the status item's menu, which is trayMenu.
					if (keyItem is NSStatusItem)
					{
						foreach (MenuItem connectionItem in itemToBeadded[keyItem])
						{
							_trayIcon.Menu.AddItem(connectionItem);
						}
					}
				}
			}
		}

		/// <summary>
		/// Recursively sets Object to null on the item and on every MenuItem in its submenus. It
		/// does not remove items or detach handlers; a null item is ignored.
		/// </summary>
		internal static void ClearActionAndDestroyMenu(MenuItem item)
		{
			if (item == null)
			{
				return;
			}

			item.Object = null;

			if (item != null && item.Submenu != null)
			{
				foreach (MenuItem subItem in item.Submenu.ItemArray().Select(x => x as MenuItem).ToArray())
				{
					ClearActionAndDestroyMenu(subItem);
				}
			}
		}

		#endregion

		#region Closures

		/// <summary>
		/// Lists the currently opened sessions. Each handler captures its own loop variable, so
		/// clicking an entry restores the main form and focuses that session, and any exception is
		/// logged silently.
		/// </summary>
		private static void TrayIconOpenedSession_MenuWillOpen(MenuItem item)
		{
			if (item == null || item.Submenu == null)
				return;

			RemoveAndClearSubmenuAction(item.Submenu);

			foreach (OpenedConnection c in OpenedConnectionManager.OpenedConnections)
			{
				var menu = new MenuItem(NormalizeText(c.Title));
				menu.Activated += delegate (object sender, EventArgs e)
				{
					try
					{
						bool show = MainForm.RestoreMainForm(UIService.FrmMain, false);

						c.Focus();
					}
					catch (Exception ex)
					{
						LogService.LogSilentError(ex);
					}
				};
				menu.Image = c.Image.ToNSImage();

				menu.Object = c;
				item.Submenu.AddItem(menu);
			}
		}

		/// <summary>
		/// Lists MRU entries and reuses the ordinary connection handler, which reads the Connection
		/// stored in Object.
		/// </summary>
		private static void TrayIconMRU_MenuWillOpen(MenuItem item)
		{
			if (item == null || item.Submenu == null)
				return;

			RemoveAndClearSubmenuAction(item.Submenu);

			foreach (MRUConnectionDetail mruDetail in MRUConnectionManager.MRUDetails)
			{
				var menu = new MenuItem(NormalizeText(mruDetail.Connection.NameFormatted));
				menu.Activated += menuItemConnection_Action;
				menu.Object = mruDetail.Connection;
				menu.Image = mruDetail.Connection.SmallImage.ToNSImage();
				item.Submenu.AddItem(menu);
			}
		}

		/// <summary>
		/// Lists the play lists; each entry keeps its ConnectionPlayList in Object for
		/// menuItemPlayList_Action.
		/// </summary>
		private static void TrayIconPlayList_MenuWillOpen(MenuItem item)
		{
			if (item == null || item.Submenu == null)
				return;

			RemoveAndClearSubmenuAction(item.Submenu);

			foreach (ConnectionPlayList playList in PlayListManager.GetPlayLists())
			{
				var menu = new MenuItem(NormalizeText(playList.Name));
				menu.Activated += menuItemPlayList_Action;
				menu.Object = playList;
				menu.Image = ImageResources.RibbonPlayListSmall;
				item.Submenu.AddItem(menu);
			}
		}

		/// <summary>
		/// Lists every repository, marking the one whose ID equals the current repository's ID as
		/// checked and showing it in bold.
		/// </summary>
		private static void TrayIconVault_MenuWillOpen(MenuItem item)
		{
			if (item == null || item.Submenu == null)
				return;

			RemoveAndClearSubmenuAction(item.Submenu);

			foreach (RepositoryEntity repo in RepositoryManager.Repositories)
			{
				var menuItem = new MenuItem(NormalizeText(repo.Name));
				menuItem.Activated += menuItemVault_Action;
				menuItem.Object = repo;
				menuItem.Checked = repo.ID == RepositoryManager.Repository.ID;
				if (menuItem.Checked)
				{
					// Bold is applied through an attributed title using the bold system font at
					// the normal system size.
					NSAttributedString attributedString = new NSAttributedString(menuItem.Title, NSDictionary.FromObjectsAndKeys(new NSObject[] { NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize) }, new NSString[] { AppkitConstants.NSFontAttributeName }));
					menuItem.AttributedTitle = attributedString;
				}
				item.Submenu.AddItem(menuItem);
			}
		}

		/// <summary>
		/// Lists data sources; the entry equal (==) to the current ConnectionManager.DataSource is
		/// checked and shown in bold.
		/// </summary>
		private static void TrayIconDataSource_MenuWillOpen(MenuItem item)
		{
			if (item == null || item.Submenu == null)
				return;

			RemoveAndClearSubmenuAction(item.Submenu);

			foreach (BaseConnectionDataSource ds in ConnectionManager.DataSources)
			{
				MenuItem menuItem = new MenuItem(NormalizeText(ds.Name));
				menuItem.Activated += menuItemDataSource_Action;
				menuItem.Object = ds;
				menuItem.Checked = ds == ConnectionManager.DataSource;
				menuItem.Image = ds.ImageSmall.ToNSImage();
				if (menuItem.Checked)
				{
					NSAttributedString attributedString = new NSAttributedString(menuItem.Title, NSDictionary.FromObjectsAndKeys(new NSObject[] { NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize) }, new NSString[] { AppkitConstants.NSFontAttributeName }));
					menuItem.AttributedTitle = attributedString;
				}
				item.Submenu.AddItem(menuItem);
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Acts only on a Control-modified click or a right mouse-up. It then clears the filter,
		/// selects the group in navigation and pops up the connection context menu at the event
		/// location. A plain click does nothing.
		/// </summary>
		private static void menuItemGroup_Action(object sender, EventArgs e)
		{
			MenuItem menu = sender as MenuItem;
			if (menu == null) return;

			string groupName = menu.Object as string;
			NSEvent currentEvent = NSApplication.SharedApplication.CurrentEvent;
			bool openWhitoutMenu = ((currentEvent.ModifierFlags & NSEventModifierMask.ControlKeyMask) == NSEventModifierMask.ControlKeyMask);
			if (openWhitoutMenu || currentEvent.Type == NSEventType.RightMouseUp)
			{
				FilterManager.Filter = string.Empty;
				((IConnectionSource)MainForm.Instance).SelectGroup(groupName, ConnectionRootType.Navigation);
				bool show = MainForm.Instance.ConnectionContextMenu.PopUpMenu(null, currentEvent.LocationInWindow, null);
			}
		}

		/// <summary>
		/// A Control-click or right-click selects the connection and shows its context menu. Any
		/// other click opens the connection. For example, a connection set to open embedded whose
		/// type supports embedding sets restore, so the main form is shown first and the connection
		/// is selected afterwards. An external one with AlwaysRestoreWhenOpeningExternal off opens
		/// without touching the main form.
		/// </summary>
		private static void menuItemConnection_Action(object sender, EventArgs e)
		{
			MenuItem menu = sender as MenuItem;
			if (menu == null) return;

			Connection connection = menu.Object as Connection;
			if (connection == null) return;

			NSEvent currentEvent = NSApplication.SharedApplication.CurrentEvent;
			bool openWhitoutMenu = ((currentEvent.ModifierFlags & NSEventModifierMask.ControlKeyMask) == NSEventModifierMask.ControlKeyMask);
			if (openWhitoutMenu || currentEvent.Type == NSEventType.RightMouseUp)
			{
				FilterManager.Filter = string.Empty;
				((IConnectionSource)MainForm.Instance).SelectConnection(connection, false);
				bool show = MainForm.Instance.ConnectionContextMenu.PopUpMenu(null, currentEvent.LocationInWindow, null);
			}
			else
			{
				bool restore = (connection.OpenEmbedded && ConnectionTypeService.SupportEmbedded(connection.ConnectionType, connection.ConnectionSubType, connection.SubMode)) ||
					ConnectionDefinitionManager.IsCredentialType(connection, true);

				if (restore || OptionManager.Options.AlwaysRestoreWhenOpeningExternal)
				{
					bool show = MainForm.RestoreMainForm(UIService.FrmMain, false);
				}

				ActionManager.OpenConnection(connection);

				if (restore || OptionManager.Options.AlwaysRestoreWhenOpeningExternal)
				{
					((IConnectionSource)MainForm.Instance).SelectConnection(connection, false);
				}
			}
		}

		/// <summary>
		/// Refreshes through the main form when it exists, otherwise reloads the connections
		/// directly.
		/// </summary>
		private static void menuItemRefresh_Action(object sender, EventArgs e)
		{
			if (MainForm.Instance != null)
			{
				((IConnectionSource)MainForm.Instance).RefreshView(true);
			}
			else
			{
				bool show = ConnectionManager.RefreshConnections();
			}
		}


		/// <summary>
		/// Opens the filter prompt, passing true.
		/// </summary>
		private static void menuItemQuickConnect_Action(object sender, EventArgs e)
		{
			FilterPromptHelper.ShowFilterPrompt(true);
		}

		/// <summary>
		/// Runs a play list after restoring the main form; non-playlist payloads are ignored and
		/// exceptions are logged silently.
		/// </summary>
		private static void menuItemPlayList_Action(object sender, EventArgs e)
		{
			MenuItem menu = sender as MenuItem;
			try
			{
				if (menu != null)
				{
					if (menu.Object is ConnectionPlayList)
					{
						bool show = MainForm.RestoreMainForm(UIService.FrmMain, false);
						PlayListManager.ExecutePlayList(menu.Object as ConnectionPlayList, false);
					}
				}
			}
			catch (Exception ex)
			{
				LogService.LogSilentError(ex);
			}
		}

		/// <summary>
		/// Switches repository with UseSilentRefresh set; the finally block resets the flag even if
		/// ChangeRepository throws. The repository list is refreshed only after a successful
		/// switch, and exceptions are logged silently.
		/// </summary>
		private static void menuItemVault_Action(object sender, EventArgs e)
		{
			MenuItem menu = sender as MenuItem;
			try
			{
				if (menu != null)
				{
					if (menu.Object is RepositoryEntity)
					{
						RepositoryEntity repo = menu.Object as RepositoryEntity;

						MainForm.Instance.UseSilentRefresh = true;
						try
						{
							bool show = RepositoryManager.ChangeRepository(repo.ID);
						}
						finally
						{
							MainForm.Instance.UseSilentRefresh = false;
						}

						((IMainForm)MainForm.Instance).RefreshRepositories();
					}
				}
			}
			catch (Exception ex)
			{
				LogService.LogSilentError(ex);
			}
		}

		/// <summary>
		/// Same silent-refresh pattern as the vault handler, but it assigns the new current data
		/// source and does no extra refresh afterwards.
		/// </summary>
		private static void menuItemDataSource_Action(object sender, EventArgs e)
		{
			MenuItem menu = sender as MenuItem;
			try
			{
				if (menu != null)
				{
					if (menu.Object is BaseConnectionDataSource)
					{
						BaseConnectionDataSource ds = menu.Object as BaseConnectionDataSource;

						MainForm.Instance.UseSilentRefresh = true;
						try
						{
							ConnectionManager.DataSource = ds;
						}
						finally
						{
							MainForm.Instance.UseSilentRefresh = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogService.LogSilentError(ex);
			}
		}

		/// <summary>
		/// Returns true for connections to leave out: those not flagged for the tray, groups,
		/// credentials unless ShowCredentialInTrayIcon is set, and non-favourites when
		/// ShowOnlyFavoriteInTrayIcon is set. For example, with favourites-only on, a connection
		/// that is not a tray favourite returns true and is skipped.
		/// </summary>
		private static bool FilterShowInTrayIcon(Connection connection)
		{
			if (!connection.ShowInTrayIcon)
				return true;

			if (connection.ConnectionType == ConnectionType.Group)
				return true;

			if (!OptionManager.Options.ShowCredentialInTrayIcon)
				if (connection.ConnectionType == ConnectionType.Credential)
					return true;

			if (OptionManager.Options.ShowOnlyFavoriteInTrayIcon && !FavoriteManager.IsFavorite(connection, FavoriteView.TrayIcon))
				return true;

			return false;
		}
		#endregion
	}
}
