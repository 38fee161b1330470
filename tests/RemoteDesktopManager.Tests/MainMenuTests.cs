using System;
using System.Linq;
using AppKit;
using global::Client;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using static RemoteDesktopManager.Tests.NavigationTests;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The menu bar's entry items act on the entry the user selected in the navigation outline.
	public class MainMenuTests : ProgramStateTest
	{
		readonly NSMenu menuBar = NSApplication.SharedApplication.MainMenu;

		public override void Dispose()
		{
			NSApplication.SharedApplication.MainMenu = menuBar;
			base.Dispose();
		}

		// The user clicks web01, opens the menu bar's Edit menu, chooses its Delete item and answers Yes.
		[Fact]
		public void TheEditMenuDeletesTheEntryTheUserSelected()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured });
			OptionManager.LoadOptions(); // the start loads the options, and checks the (free) licence the menus wait for
			NSApplication.SharedApplication.MainMenu = null; // the program's start: no window has filled the menu bar yet
			InitializeMainWindow();
			App.RefreshView();

			Outline.SelectRow(Array.IndexOf(Rows(), "web01"), false);
			var menu = NSApplication.SharedApplication.MainMenu.Items.Single(i => i.Title == Res.mnuEdit).Submenu;
			menu.Update();
			EventHandler<ModalEventArgs> user = (sender, e) => e.Result = 1000 + Array.FindIndex(e.Alert.Buttons, b => b.Title == Res.butYes);
			ProgramServices.WhileUserAnswers(user, () => menu.PerformActionForItem(Array.FindIndex(menu.Items, i => i.Title == Res.mnuDeleteConnection)));
			Assert.Equal(new[] { "[]", "db01" }, Rows());
		}

		// A command line entry is opened; the user chooses View > Opened sessions (data source), then (local): the main window
		// shows the list of the opened sessions in the place of its navigation, and the list holds the entry's session.
		[Fact]
		public void OpenedSessionsListsTheSessionOfTheOpenedEntry()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "backup", ConnectionType = ConnectionType.CommandLine, CommandLine = "/usr/bin/rsync -a /home /backup" };
			VpnAddOnTests.WithPrograms(dir =>
			{
				try
				{
					SelectNewSQLiteSource(entry);
					InitializeMainWindow();
					OpenFromMenu.Open(entry);
					foreach (var item in new[] { App.MainMenuManager.MnuOpenedConnectionGlobal, App.MainMenuManager.MnuOpenedConnectionLocal })
						item.PerformAction(item);

					var sessions = App.FrmMain.OpenedSessions;
					Assert.Contains(sessions.View, Descendants(App.FrmMain.Window.ContentView));
					Assert.Contains("backup", sessions.ListModel.RowsReadOnly.Select(r => r["Title"].ToString()));
				}
				finally
				{
					App.ViewMode = ViewMode.Navigation;
					System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "end"), "");
				}
			});
		}

		// The user adds web01 to the favorites from its entry menu, then chooses View > Favorites: the main window shows the
		// favorites in the place of its navigation, and web01 in them.
		[Fact]
		public void FavoritesShowTheEntryTheUserAddedToThem()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured });
			InitializeMainWindow();
			try
			{
				var entryMenu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(ConnectionManager.Connections.Single(c => c.Name == "web01")) };
				entryMenu.MnuAddToLocalFavorites.PerformAction(entryMenu.MnuAddToLocalFavorites);
				App.MainMenuManager.MnuFavoriteConnection.PerformAction(App.MainMenuManager.MnuFavoriteConnection);

				var favorites = App.FrmMain.Favorites;
				Assert.Contains(favorites.View, Descendants(App.FrmMain.Window.ContentView));
				Assert.Equal(new[] { "web01" }, favorites.ConnectionTreeViewController.Tree.Nodes.Select(n => ((Connection)n.Tag).Name));
			}
			finally
			{
				App.ViewMode = ViewMode.Navigation;
			}
		}

		// The user opens web01, then chooses View > Recent: the navigation lists web01 alone.
		[Fact]
		public void RecentListsTheEntriesTheUserOpened()
		{
			var web01 = new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://web01.example/" };
			InitializeMainWindow();
			try
			{
				OpenFromMenu.Launched(() => OpenFromMenu.Open(web01, false, new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured }), "xdg-open");
				App.MainMenuManager.MnuMRUConnection.PerformAction(App.MainMenuManager.MnuMRUConnection);

				Assert.Equal(new[] { "[]", "web01" }, Rows());
			}
			finally
			{
				App.ViewMode = ViewMode.Navigation;
			}
		}
	}
}
