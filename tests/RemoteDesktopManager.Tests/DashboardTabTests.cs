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
	}
}
