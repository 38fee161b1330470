using System;
using System.Linq;
using AppKit;
using global::Client;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The main window's navigation outline shows the data source's entries as the entry menu changes them; the menus act
	// on the row the user selects.
	public class NavigationTests : ProgramStateTest
	{
		internal static NSOutlineView Outline => Descendants(App.FrmMain.Navigation.View).OfType<NSOutlineView>().Single();

		// The outline's rows: a folder's name in brackets, an entry's name.
		internal static string[] Rows() => Enumerable.Range(0, (int)Outline.RowCount)
			.Select(i => ((Outline.ItemAtRow(i) as NSTreeNode)?.RepresentedObject as ITagNode)?.Tag)
			.Select(t => t is Connection c ? c.Name : "[" + t + "]").ToArray();

		static SessionMenuManager EntryMenu => new SessionMenuManager(SessionMenuMode.Drawers) { Source = App.FrmMain.Navigation };

		// The user chooses the menu item; he answers Yes to an alert, adds an RDP entry named web02 in the dialogs of Add
		// entry, names the entry web02 in its editor.
		static void Choose(ToolStripMenuItem item)
		{
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
				{
					e.Result = 1000 + Array.FindIndex(e.Alert.Buttons, b => b.Title == Res.butYes);
					return;
				}
				var controllers = Descendants(e.Window.ContentView).Select(v => v.NextResponder).ToList();
				var chooser = controllers.OfType<AddConnectionViewController>().FirstOrDefault();
				var editor = controllers.OfType<ConnectionHostViewController>().FirstOrDefault();
				chooser?.TypeList.SelectItemWithTitle("Microsoft Remote Desktop (RDP)");
				if (editor != null)
					editor.ConnectionViewController.ConnectionModel.Name = "web02";
				var button = chooser != null || editor != null ? Res.butOk : Res.butNewEntry;
				e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == button && !b.Hidden).PerformClick(null);
			};
			ProgramServices.WhileUserAnswers(user, () => item.PerformAction(null));
		}

		[Fact]
		public void AnEntryAddedFromTheEntryMenuShowsInTheOutlineAndADeletedOneLeavesIt()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "web01.example" });
			InitializeMainWindow();
			App.RefreshView(); // as the data source's load ends
			Assert.Equal(new[] { "[]", "web01" }, Rows());

			Choose(EntryMenu.MnuAddEntry);
			Assert.Equal(new[] { "[]", "web01", "web02" }, Rows());

			Outline.ClickedRow = Array.IndexOf(Rows(), "web01"); // the user right-clicks web01
			Choose(EntryMenu.MnuDeleteConnection);
			Assert.Equal(new[] { "[]", "web02" }, Rows());
		}

		[Fact]
		public void TheEntryMenuEditsTheEntryOfTheRowTheUserSelects()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured });
			InitializeMainWindow();
			App.RefreshView();

			Outline.SelectRow(Array.IndexOf(Rows(), "web01"), false); // the user clicks web01
			Choose(EntryMenu.MnuEditConnection);
			Assert.Equal(new[] { "[]", "db01", "web02" }, Rows());
		}

		// Rename puts a field holding the name in web01's row: the name typed there (Return) is saved. Move to folder shows
		// the folders in its dialog's outline: the two entries selected go into the one the user selects there.
		[Fact]
		public void EntriesAreRenamedInTheirRowAndMovedIntoTheFolderChosen()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", Group = "A", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured });
			InitializeMainWindow();
			App.RefreshView();

			Outline.SelectRow(Array.IndexOf(Rows(), "web01"), false);
			EntryMenu.MnuRenameConnection.PerformAction(null);
			var field = Descendants(Outline).OfType<NSTextField>().Single();
			Assert.Equal("web01", field.StringValue);
			field.StringValue = "web03";
			field.PerformClick(null);
			Assert.Equal(new[] { "[]", "web03", "[A]", "db01" }, Rows());

			Outline.SelectRow(Array.IndexOf(Rows(), "web03"), false);
			Outline.SelectRow(Array.IndexOf(Rows(), "db01"), true);
			WhileUserAnswers((sender, e) =>
			{
				var folders = Descendants(e.Window.ContentView).OfType<NSOutlineView>().Single();
				folders.SelectRow(Enumerable.Range(0, (int)folders.RowCount).Single(i => ((folders.ItemAtRow(i) as NSTreeNode).RepresentedObject as TreeListNode).Text == "A"), false);
				Press(e, Res.butOk);
			}, () => EntryMenu.MnuMoveToAnotherGroup.PerformAction(null));
			Assert.Equal(new[] { "[A]", "db01", "web03" }, Rows());
			Assert.Equal("A A", string.Join(" ", DataSourceManager.DataSource.GetConnections().Select(c => c.Group)));
		}

		// The user right-clicks db01, web01, then db01 again: each time the entry menu shows the same items, the user name
		// and password among those of its Clipboard submenu.
		[Fact]
		public void TheEntryMenuShowsTheSameItemsEachTimeItOpens()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured });
			InitializeMainWindow();
			App.RefreshView();

			var shown = new[] { "db01", "web01", "db01" }.Select(name =>
			{
				Outline.ClickedRow = Array.IndexOf(Rows(), name);
				Outline.Menu.Update();
				return string.Join(", ", Outline.Menu.Items.Where(i => !i.Hidden).Select(i => i.Title + (i.Submenu == null ? "" : "(" + string.Join(", ", i.Submenu.Items.Select(s => s.Title)) + ")")));
			}).ToList();
			Assert.Single(shown.Distinct());
			Assert.Contains(Res.mnuClipboardUserName + ", " + Res.mnuClipboardPassword + ", " + Res.mnuClipboardDomain, shown[0]);
		}

		// The user clicks web01 (in the folder A), chooses File > Refresh, then Command-clicks db01: the entry menu's states
		// are worked out on the two entries.
		[Fact]
		public void AfterARefreshTheEntryMenuActsOnTheEntriesTheUserSelects()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "web01", Group = "A", ConnectionType = ConnectionType.RDPConfigured });
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();

			Outline.SelectRow(Array.IndexOf(Rows(), "web01"), false);
			((ToolStripMenuItem)App.MainMenuManager.MnuRefresh).PerformAction(null);
			Outline.SelectRow(Array.IndexOf(Rows(), "db01"), true);
			EntryMenu.SetControlStates();

			Assert.Equal(new[] { "db01", "web01" }, App.FrmMain.Navigation.CurrentConnections.Select(c => c.Name));
		}

		// The states an Enterprise data source keeps (the Free edition loads none, nor offers them as the opened sessions'
		// source): db01 (folder A) and web01 (folder B) running. View > Opened sessions (local), the states as the source;
		// in their menu the user chooses Show all and Show running: the list holds the two entries. He clicks db01's row,
		// right-clicks web01's and chooses Locate in navigation pane: the outline selects web01; then Refresh: the states read
		// again are none, and the list is empty. The states listed again (as the pane's timer does), with no row selected,
		// he right-clicks db01's row and chooses Flag as closed: the states read again are none, and the list is empty.
		[Fact]
		public void TheStateListShowsTheStatesAndItsMenuActsOnTheRowClicked()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "db01", Group = "A", ConnectionType = ConnectionType.RDPConfigured },
				new Connection { ID = Guid.NewGuid(), Name = "web01", Group = "B", ConnectionType = ConnectionType.RDPConfigured });
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			var states = typeof(ConnectionStateManager).GetProperty(nameof(ConnectionStateManager.ConnectionStateInformations));
			var running = ConnectionManager.Connections.Select(c => new ConnectionStateInformation { ConnectionID = c.ID, State = ConnectionStateType.Running }).ToArray();
			states.SetValue(null, running);
			try
			{
				App.MainMenuManager.MnuOpenedConnectionLocal.PerformAction(App.MainMenuManager.MnuOpenedConnectionLocal);
				App.FrmMain.OpenedSessions.OpenedConnectionSourceValue = new global::Client.Scaffolds.EnumValueModel(OpenedConnectionSource.State);
				var table = Descendants(App.FrmMain.OpenedSessions.View).OfType<NavigationEntryStateView>().Single().Subviews.OfType<NSTableView>().Single();
				Action<string> choose = title =>
				{
					table.Menu.Update();
					table.Menu.Items.Single(i => i.Title == title && !i.Hidden).PerformAction();
				};
				choose(Res.cbShowAll);
				choose("Show running");
				Assert.Equal(2, table.RowCount);

				table.SelectRow(0, false);
				table.ClickedRow = 1;
				choose("Locate in navigation pane");
				Assert.Equal(new[] { "web01" }, App.FrmMain.Navigation.CurrentConnections.Select(c => c.Name));
				choose(Res.mnuRefresh);
				Assert.Equal(0, table.RowCount);

				states.SetValue(null, running);
				App.FrmMain.OpenedSessions.LoadOpenedConnections();
				table.DeselectAll(null);
				table.ClickedRow = 0;
				choose("Flag as closed");
				Assert.Equal(0, table.RowCount);
			}
			finally
			{
				states.SetValue(null, null);
				App.ViewMode = ViewMode.Navigation;
			}
		}

		// The navigation read again with its tree's selection on a folder row (as after a save): the Edit menu's states are
		// worked out, on no entry.
		[Fact]
		public void WithAFolderRowSelectedTheEditMenusStatesAreWorkedOut()
		{
			SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "web01", Group = "A", ConnectionType = ConnectionType.RDPConfigured });
			OptionManager.LoadOptions();
			InitializeMainWindow();
			App.RefreshView();
			var tree = (NSTreeController)typeof(ConnectionListViewController).GetProperty("tcItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(App.FrmMain.Navigation);

			tree.SetSelectionIndexPaths(new[] { Foundation.NSIndexPath.FromIndex(0) });
			App.MainMenuManager.EditMenuManager.SetControlStates();

			Assert.False(App.MainMenuManager.EditMenuManager.MnuEditConnection.Enabled);
		}

		// Entry menu > Add > Folder, "k-folder" typed at the top level, OK: the empty folder shows in the outline, and again
		// after a restart.
		[Fact]
		public void AnEmptyFolderShowsInTheOutlineAfterARestart()
		{
			var source = SelectNewSQLiteSource();
			InitializeMainWindow();
			App.RefreshView();

			WhileUserAnswers((sender, e) =>
			{
				Type(e.Window.ContentView, Res.lblName, "k-folder");
				Press(e, Res.butOk);
			}, () => EntryMenu.MnuAddGroup.PerformAction(null));
			Assert.Equal(new[] { "[k-folder]" }, Rows());

			DataSourceManager.DataSource = new Daldevel.RemoteDesktopManager.Business.DataSources.SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			DataSourceManager.SelectDataSource();
			InitializeMainWindow();
			App.RefreshView();
			Assert.Equal(new[] { "[k-folder]" }, Rows());
		}

		// web01 (in the folder k-host) clicked, entry menu > Add > Folder, "k-sub" typed, OK: after a restart the folder is
		// in k-host.
		[Fact]
		public void AFolderAddedFromAnEntryInAFolderIsInThatFolderAfterARestart()
		{
			var source = SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "k-host", Group = "k-host", ConnectionType = ConnectionType.Group },
				new Connection { ID = Guid.NewGuid(), Name = "web01", Group = "k-host", ConnectionType = ConnectionType.RDPConfigured });
			InitializeMainWindow();
			App.RefreshView();

			Outline.SelectRow(Array.IndexOf(Rows(), "web01"), false);
			WhileUserAnswers((sender, e) =>
			{
				Type(e.Window.ContentView, Res.lblName, "k-sub");
				Press(e, Res.butOk);
			}, () => EntryMenu.MnuAddGroup.PerformAction(null));

			DataSourceManager.DataSource = new Daldevel.RemoteDesktopManager.Business.DataSources.SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			DataSourceManager.SelectDataSource();
			Assert.Equal(@"k-host\k-sub", DataSourceManager.DataSource.GetConnections().Single(c => c.Name == "k-sub").Group);
		}
	}
}