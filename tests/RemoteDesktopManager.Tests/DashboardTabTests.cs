using System;
using System.Linq;
using AppKit;
using global::Client;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using WebKit;
using Xunit;
using static RemoteDesktopManager.Tests.NavigationTests;
using static RemoteDesktopManager.Tests.ProgramServices;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;

namespace RemoteDesktopManager.Tests
{
	// The main window shows the dashboard of the entry the user selects, and its tabs the sessions opened in them.
	public class DashboardTabTests : ProgramStateTest
	{
		// The user clicks the credential admin in the navigation: the main window shows the credential dashboard, whose
		// overview holds the entry's name; then the web entry intranet, whose dashboard shows its address.
		[Fact]
		public void ClickingAnEntryShowsTheDashboardOfItsKindWithItsName()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "admin", ConnectionType = ConnectionType.Credential },
				new Connection { ID = Guid.NewGuid(), Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/" });
			InitializeMainWindow();
			App.RefreshView();

			Outline.SelectRow(Array.IndexOf(Rows(), "admin"), false);

			var dashboard = Assert.IsType<DashboardCredentialViewController>(App.FrmMain.Dashboard);
			Assert.Contains(dashboard.View, Descendants(App.FrmMain.Window.ContentView));
			Assert.Contains("admin", Descendants(dashboard.View).OfType<WebView>().First().MainFrame.Html);

			Outline.SelectRow(Array.IndexOf(Rows(), "intranet"), false);

			Assert.Contains("\"divReportRowData\">URLhttps://intranet.example/</div>", Descendants(App.FrmMain.Dashboard.View).OfType<WebView>().First().MainFrame.Html);
		}

		// Web entries set to open embedded, opened from the entry menu in tabs of the main window while the program's
		// main-thread queue runs; `user` then acts on the window's tabs (on the main thread), and the tabs left are closed.
		static void WithTabs(Action<NSTabView> user, params string[] names)
		{
			RunAsUser(() => MainThreadQueue.Invoke(() =>
			{
				try
				{
					SelectNewSQLiteSource();
					InitializeMainWindow();
					foreach (var name in names)
						OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://" + name + ".example/", OpenEmbedded = true });
					user(App.FrmMain.TabView);
				}
				finally
				{
					EmbeddedViewManager.CloseAllEmbeddedView();
				}
			}));
		}

		// Two entries are open in tabs; the user clicks the tab of the first one, then chooses Close current (an item of
		// the main menu's Window menu): that tab closes, the other stays.
		[Fact]
		public void CloseCurrentClosesTheTabTheUserSelected()
		{
			string[] left = null;
			WithTabs(tabView =>
			{
				tabView.Select(tabView.Items.Single(t => t.Label == "intranet"));
				var closeCurrent = (ToolStripMenuItem)App.MainMenuManager.MnuWindow.DropDownItems.ToArray().Single(i => i.Text == Res.mnuCloseCurrent);
				closeCurrent.PerformAction(closeCurrent);
				left = tabView.Items.Skip(1).Select(t => t.Label).ToArray();
			}, "intranet", "wiki");
			Assert.Equal(new[] { "wiki" }, left);
		}

		// An entry is open in a tab and is undocked (as the program asks its UI service): its tab leaves the main window
		// and its view shows in a window of its own; docked again, it is back in a tab of the main window.
		[Fact]
		public void UndockMovesTheTabToAWindowOfItsOwnAndDockBack()
		{
			var shown = new System.Collections.Generic.List<object>();
			WithTabs(tabView =>
			{
				var container = EmbeddedViewManager.Children.Single();
				var view = ((NSViewController)container.EmbeddedView).View;
				Kernel.UIService.UndockEmbeddedConnection(container.Connection);
				shown.Add(new object[] { tabView.Items.Any(t => t.Label == "intranet"), view.Window == container.UndockedWindow?.Window });
				Kernel.UIService.DockEmbeddedConnection(container.Connection);
				shown.Add(new object[] { tabView.Items.Any(t => t.Label == "intranet"), view.Window == App.FrmMain.Window });
			}, "intranet");
			Assert.Equal(new object[] { new object[] { false, true }, new object[] { true, true } }, shown);
		}

		// An entry is open in a tab; the user chooses View > Opened sessions (data source), then (local): the list holds
		// the tab's session.
		[Fact]
		public void OpenedSessionsListsTheSessionOfATab()
		{
			string[] titles = null;
			WithTabs(tabView =>
			{
				try
				{
					foreach (var item in new[] { App.MainMenuManager.MnuOpenedConnectionGlobal, App.MainMenuManager.MnuOpenedConnectionLocal })
						item.PerformAction(item);
					Assert.Contains(App.FrmMain.OpenedSessions.View, Descendants(App.FrmMain.Window.ContentView));
					titles = App.FrmMain.OpenedSessions.ListModel.RowsReadOnly.Select(r => r["Title"].ToString()).ToArray();
				}
				finally
				{
					App.ViewMode = ViewMode.Navigation;
				}
			}, "intranet");
			Assert.Contains("intranet", titles);
		}

		// SSH entries of those names, for the sshd on loopback.
		static Connection[] SshEntries(params string[] names) => names.Select(name =>
		{
			var entry = SshTerminalTests.Entry(Environment.GetEnvironmentVariable("RDM_TEST_SSH_PASSWORD") ?? "rdm-Test-42");
			entry.ID = Guid.NewGuid();
			entry.Name = name;
			return entry;
		}).ToArray();

		// The user right-clicks the tab of that label (the stand-in draws the tabs in a row along the top of their area)
		// and chooses the item of that title in the menu shown, as it is when it opens.
		static void ChooseInTabMenu(string label, string title)
		{
			var tabView = Descendants(App.FrmMain.Window.ContentView).OfType<NSTabView>().Single(v => v.Items.Any(t => t.Label == label));
			var index = Array.FindIndex(tabView.Items, t => t.Label == label);
			var point = tabView.ConvertPointToView(new CoreGraphics.CGPoint(index * NSTabView.TabWidth + 10, 10), null);
			var menu = tabView.MenuForEvent(NSEvent.MouseEvent(NSEventType.RightMouseDown, point, 0, 0, 0, null, 0, 1, 1));
			menu.Update();
			menu.Items.Single(i => i.Title == title && !i.Hidden && i.Enabled).PerformAction();
		}

		// The tab area of the main window beside the navigation: the labels of an area's tabs (the dashboard's aside), or
		// for a split, whether it is vertical and its two halves.
		static object Layout(NSView area) => area is NSSplitView split
			? new object[] { split.IsVertical, split.Subviews.Select(Layout).ToArray() }
			: (object)((NSTabView)area).Items.Select(t => t.Label).Where(l => l != "Dashboard").ToArray();

		static object TabArea() => Layout(Descendants(App.FrmMain.Window.ContentView).OfType<NSSplitView>().First().Subviews[1]);

		// Three SSH sessions are open in tabs, and the user refreshes the entries; the user right-clicks the third tab and
		// chooses Split vertically: it moves to a second area, below the first; then the first tab, Split horizontally: it
		// moves to a third area, beside the other two. File > Workspaces > New workspace: OK with no name gets the message,
		// "abc" saves the layout, which the Workspaces menu then lists, New workspace enabled again. After a restart,
		// choosing it there opens the entries split as saved. Disconnect in the menu of the tab alone in the third area
		// closes it and its area, New workspace "two" saves the two areas left, and Window > Close all leaves the window's
		// single tab view; Manage, Delete: the menu no longer lists abc.
		[Fact]
		public void SplitTabsAreSavedAsAWorkspaceThatOpensThemSplitAfterARestart()
		{
			var entries = SshEntries("ssh-a", "ssh-b", "ssh-c");
			var alerts = new System.Collections.Generic.List<string>();
			var names = new System.Collections.Generic.Queue<string>(new[] { "abc", "two" });
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
					alerts.Add(e.Alert.MessageText);
				else if (Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<WorkspaceEditorViewController>().Any())
				{
					if (names.Peek() == "abc")
						Press(e, Res.butOk);
					Descendants(e.Window.ContentView).OfType<NSTextField>().Single(f => f.Editable).TypeText(names.Dequeue());
					Press(e, Res.butOk);
				}
				else
				{
					Descendants(e.Window.ContentView).OfType<NSPopUpButton>().Single().SelectItemWithTitle("abc");
					Press(e, Res.butDeleteWorkspace);
				}
			};
			Func<NSMenu> workspaces = () =>
			{
				App.FrmMain.SetControlStates();
				var menu = ((NSMenuItem)App.MainMenuManager.MnuWorkspaces).Submenu;
				menu.Update();
				return menu;
			};
			Action<object> choose = item =>
			{
				var menu = workspaces();
				menu.PerformActionForItem(menu.IndexOf((NSMenuItem)item));
			};
			Func<string[]> listed = () => workspaces().Items.Select(i => i.Title).ToArray();
			var shown = new System.Collections.Generic.List<object>();
			var lists = new System.Collections.Generic.List<string[]>();
			var createEnabled = false;
			RunAsUser(() => MainThreadQueue.Invoke(() => WhileUserAnswers(user, () =>
			{
				try
				{
					SelectNewSQLiteSource(entries);
					InitializeMainWindow();
					App.FrmMain.Window.MakeKeyAndOrderFront(null); // as the program's start shows it
					foreach (var entry in entries)
						OpenFromMenu.Choose(entry);
					var refresh = (ToolStripMenuItem)App.MainMenuManager.MnuRefresh;
					refresh.PerformAction(refresh); // its wait window shows and goes
					ChooseInTabMenu("ssh-c", Res.mnuSplitVertically);
					ChooseInTabMenu("ssh-a", Res.mnuSplitHorizontally);
					shown.Add(TabArea());
					choose(App.MainMenuManager.MnuWorkspacesCreate);
					lists.Add(listed());
					createEnabled = App.MainMenuManager.MnuWorkspacesCreate.Enabled;
					EmbeddedViewManager.CloseAllEmbeddedView();

					InitializeMainWindow();
					App.FrmMain.Window.MakeKeyAndOrderFront(null); // as the program's start shows it
					choose(workspaces().Items.Single(i => i.Title == "abc"));
					shown.Add(TabArea());
					ChooseInTabMenu("ssh-a", Res.mnuDisconnect);
					shown.Add(TabArea());
					choose(App.MainMenuManager.MnuWorkspacesCreate);
					lists.Add(listed());
					var closeAll = (ToolStripMenuItem)App.MainMenuManager.MnuCloseAll;
					closeAll.PerformAction(closeAll);
					shown.Add(TabArea());
					choose(App.MainMenuManager.MnuWorkspacesManage);
					lists.Add(listed());
				}
				finally
				{
					EmbeddedViewManager.CloseAllEmbeddedView();
				}
			})));

			Assert.Equal(new[] { MsgResources.TheWorkspaceNameIsRequired }, alerts);
			var twoAreas = new object[] { false, new object[] { new[] { "ssh-b" }, new[] { "ssh-c" } } };
			Assert.Equal(new object[] { true, new object[] { twoAreas, new[] { "ssh-a" } } }, shown[0]);
			Assert.Equal(shown[0], shown[1]);
			Assert.Equal(twoAreas, shown[2]);
			Assert.Equal(new string[0], shown[3]);
			Assert.Contains("abc", lists[0]);
			Assert.True(createEnabled);
			Assert.Contains("two", lists[1]);
			Assert.DoesNotContain("abc", lists[2]);
		}

		// Two SSH sessions are open in tabs. The user right-clicks the second one: Rename tab, "db-shell" typed in the
		// popover and Ok renames it; Locate in entry list selects its entry in the navigation; Save connection as, with
		// "db-copy" typed in the editor, adds a copy of the entry; Duplicate opens a third tab of the same entry, which Split
		// vertically moves to a second area. Rename tab on db-shell, the tab selected in the first area, shows its name and
		// renames it. Disconnect on the first tab closes it, Disconnect all except current on the last one closes the
		// others; Disconnect all closes the rest, and the second area with them.
		[Fact]
		public void TheTabMenuActsOnTheTabRightClicked()
		{
			var entries = SshEntries("web-shell", "db-host");
			var tabs = new System.Collections.Generic.List<object>();
			string located = null, shownName = null;
			string[] saved = null;
			RunAsUser(() => MainThreadQueue.Invoke(() =>
			{
				try
				{
					SelectNewSQLiteSource(entries);
					InitializeMainWindow();
					App.RefreshView();
					App.FrmMain.Window.MakeKeyAndOrderFront(null); // as the program's start shows it
					foreach (var entry in entries)
						OpenFromMenu.Choose(entry);
					Action<string, string> rename = (label, name) =>
					{
						ChooseInTabMenu(label, Res.mnuRenameTab);
						var popover = NSApplication.SharedApplication.Windows.Select(w => w.ContentView).Single(v => v.NextResponder is RenameTabViewController);
						var field = Descendants(popover).OfType<NSTextField>().Single(f => f.Editable);
						shownName = field.StringValue;
						field.TypeText(name);
						Descendants(popover).OfType<NSButton>().Single(b => b.Title == Res.butOk).PerformClick(null);
					};

					rename("db-host", "db-shell");
					tabs.Add(TabArea());

					ChooseInTabMenu("db-shell", Res.mnuLocateInEntryList);
					located = Rows()[Outline.SelectedRow];
					WhileUserAnswers((sender, e) =>
					{
						Type(e.Window.ContentView, Res.lblName, "db-copy");
						Press(e, Res.butOk);
					}, () => ChooseInTabMenu("db-shell", Res.mnuSaveConnectionAs));
					saved = ConnectionManager.Connections.Select(c => c.Name).ToArray();
					ChooseInTabMenu("db-shell", Res.mnuDuplicate);
					tabs.Add(TabArea());
					ChooseInTabMenu("db-host", Res.mnuSplitVertically);
					rename("db-shell", "db-main");
					tabs.Add(TabArea());
					ChooseInTabMenu("web-shell", Res.mnuDisconnect);
					tabs.Add(TabArea());
					ChooseInTabMenu("db-host", Res.mnuDisconnectAllExceptCurrent);
					tabs.Add(TabArea());
					ChooseInTabMenu("db-host", Res.mnuDisconnectAll);
					tabs.Add(TabArea());
				}
				finally
				{
					EmbeddedViewManager.CloseAllEmbeddedView();
				}
			}));

			Assert.Equal(new[] { "web-shell", "db-shell" }, tabs[0]);
			Assert.Equal("db-host", located);
			Assert.Contains("db-copy", saved);
			Assert.Equal(new[] { "web-shell", "db-shell", "db-host" }, tabs[1]);
			Assert.Equal("db-shell", shownName);
			Assert.Equal(new object[] { false, new object[] { new[] { "web-shell", "db-main" }, new[] { "db-host" } } }, tabs[2]);
			Assert.Equal(new object[] { false, new object[] { new[] { "db-main" }, new[] { "db-host" } } }, tabs[3]);
			Assert.Equal(new object[] { false, new object[] { new string[0], new[] { "db-host" } } }, tabs[4]);
			Assert.Equal(new string[0], tabs[5]);
		}
	}
}
