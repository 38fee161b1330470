using System;
using System.IO;
using System.Linq;
using AppKit;
using global::Client.Scaffolds;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;

namespace RemoteDesktopManager.Tests
{
	// The entry menu's jobs chosen as a user would, on an entry of the selected data source.
	public class EntryJobTests : ProgramStateTest
	{
		// An SQLite data source holding one entry, selected as the program does; the entry menu acts on that entry.
		static SessionMenuManager MenuOnNewEntry(out SQLiteConnectionDataSource source)
		{
			source = ProgramServices.SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "web01.example" });
			var entry = DataSourceManager.DataSource.GetConnections().Single();
			return new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(entry) };
		}

		// The user presses the button titled so, in the dialog or the alert shown.
		static void Choose(global::Client.ToolStripMenuItem item, string button)
		{
			EventHandler<ModalEventArgs> press = (sender, e) =>
			{
				if (e.Alert != null)
				{
					var index = Array.FindIndex(e.Alert.Buttons, b => b.Title == button);
					e.Result = index >= 0 ? 1000 + index : e.Result;
				}
				else
				{
					e.Window.ContentView.Subviews.OfType<NSButton>().FirstOrDefault(b => b.Title == button)?.PerformClick(null);
				}
			};
			ProgramServices.WhileUserAnswers(press, () => item.PerformAction(item));
		}

		[Fact]
		public void DuplicateAddsASecondEntryWithTheSameHost()
		{
			var menu = MenuOnNewEntry(out var source);

			Choose(menu.MnuCloneConnection, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);

			Assert.Equal(new[] { "web01.example", "web01.example" }, source.GetConnections().Select(c => c.Host));
		}

		[Fact]
		public void DeleteConfirmedRemovesTheEntry()
		{
			var menu = MenuOnNewEntry(out var source);

			Choose(menu.MnuDeleteConnection, Daldevel.RemoteDesktopManager.Properties.UIResources.butYes);

			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			Assert.Empty(reopened.GetConnections());
		}
		// Add entry chosen: the user adds it in the tree, picks the RDP type, types the name and host in the editor and
		// presses OK (Cancel once the editor refuses); the alerts shown are collected.
		static System.Collections.Generic.List<string> AddEntry(SessionMenuManager menu, string name, string host)
		{
			var alerts = new System.Collections.Generic.List<string>();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
				{
					alerts.Add(e.Alert.MessageText);
					return;
				}
				var views = Descendants(e.Window.ContentView).ToList();
				var controllers = views.Select(v => v.NextResponder).OfType<global::Client.BaseViewController>().ToList();
				Func<string, NSButton> button = title => e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == title && !b.Hidden);
				var chooser = controllers.OfType<AddConnectionViewController>().FirstOrDefault();
				var editor = controllers.OfType<ConnectionHostViewController>().FirstOrDefault();
				if (chooser != null)
				{
					chooser.TypeList.SelectItemWithTitle("Microsoft Remote Desktop (RDP)");
					button(Daldevel.RemoteDesktopManager.Properties.UIResources.butOk).PerformClick(null);
				}
				else if (editor != null)
				{
					Type(e.Window.ContentView, Daldevel.RemoteDesktopManager.Properties.UIResources.lblName, name);
					editor.ConnectionViewController.Connection.Host = host;
					button(Daldevel.RemoteDesktopManager.Properties.UIResources.butOk).PerformClick(null);
					if (editor.DialogHost != null && !editor.DialogHost.IsClosed)
						button(Daldevel.RemoteDesktopManager.Properties.UIResources.butCancel).PerformClick(null);
				}
				else
				{
					button(Daldevel.RemoteDesktopManager.Properties.UIResources.butNewEntry).PerformClick(null);
				}
			};
			ProgramServices.WhileUserAnswers(user, () => menu.MnuAddEntry.PerformAction(menu.MnuAddEntry));
			return alerts;
		}

		// Edit chosen: the user changes the host in the editor and presses OK; the entry keeps its identity.
		[Fact]
		public void EditSavesTheChangedHostOnTheSameEntry()
		{
			var menu = MenuOnNewEntry(out var source);
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				var editor = Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<ConnectionHostViewController>().First();
				editor.ConnectionViewController.Connection.Host = "web01.example.net";
				e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butOk).PerformClick(null);
			};
			ProgramServices.WhileUserAnswers(user, () => menu.MnuEditConnection.PerformAction(menu.MnuEditConnection));

			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			Assert.Equal(new[] { "web01:web01.example.net" }, reopened.GetConnections().Select(c => c.Name + ":" + c.Host));
		}

		// Edit, then the general page's Jump (None): the other entry chosen in the Jump dialog is saved as the jump host; the
		// monitor field, disabled in the Auto display mode, takes the monitor once Fullscreen is chosen.
		[Fact]
		public void EditJumpSavesTheChosenJumpHost()
		{
			var source = ProgramServices.SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured }, new Connection { ID = Guid.NewGuid(), Name = "gw01", ConnectionType = ConnectionType.RDPConfigured });
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(source.GetConnections().Single(c => c.Name == "web01")) };
			EventHandler<ModalEventArgs> jump = (sender, e) =>
			{
				var hosts = Descendants(e.Window.ContentView).OfType<NSPopUpButton>().Single();
				hosts.SelectItemWithTitle("gw01");
				hosts.PerformClick(null);
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
			};
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Window != null && Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<ConnectionHostViewController>().Any())
				{
					WhileUserAnswers(jump, () => Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.lblNone));
					var monitor = Descendants(e.Window.ContentView).OfType<NSTextField>().First(f => f.PlaceholderString == Daldevel.RemoteDesktopManager.Properties.UIResources.gbMonitors);
					Assert.False(monitor.Enabled);
					Descendants(e.Window.ContentView).OfType<NSPopUpButton>().First(p => p.IndexOfItem("Fullscreen") >= 0).SelectItemWithTitle("Fullscreen");
					Assert.True(monitor.Enabled);
					Type(e.Window.ContentView, Daldevel.RemoteDesktopManager.Properties.UIResources.gbMonitors, "2");
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
				}
			};
			WhileUserAnswers(user, () => menu.MnuEditConnection.PerformAction(menu.MnuEditConnection));

			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			var web01 = reopened.GetConnections().Single(c => c.Name == "web01");
			Assert.Equal(reopened.GetConnections().Single(c => c.Name == "gw01").ID, web01.Jump.ConnectionID);
			Assert.Equal(ConnectionDisplayMode.Fullscreen + " 2", web01.DisplayMode + " " + web01.DisplayMonitor);
		}

		// Sort entries chosen on two entries: Up with no entry selected moves none; the second one selected and moved up
		// comes first once OK is pressed.
		[Fact]
		public void SortEntriesMovesTheSelectedEntryUp()
		{
			var source = ProgramServices.SelectNewSQLiteSource(new Connection { ID = Guid.NewGuid(), Name = "web01" }, new Connection { ID = Guid.NewGuid(), Name = "web02" });
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(source.GetConnections()) };
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butUp);
				Descendants(e.Window.ContentView).OfType<NSTableView>().Single().SelectRow(1, false);
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butUp);
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
			};
			WhileUserAnswers(user, () => menu.MnuSortEntries.PerformAction(menu.MnuSortEntries));

			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			Assert.Equal(new[] { "web02", "web01" }, reopened.GetConnections().OrderBy(c => c.SortPriority).Select(c => c.Name));
		}

		// Add to-do chosen on the entry: OK without a name is refused with a message; the name and comment typed and the due date
		// picked (once the Due date box is ticked) are saved.
		[Fact]
		public void AddTodoSavesTheTypedNameAndCommentAndRefusesNoName()
		{
			var menu = MenuOnNewEntry(out var source);
			var alerts = new System.Collections.Generic.List<string>();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
				{
					alerts.Add(e.Alert.MessageText);
					return;
				}
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
				Type(e.Window.ContentView, Daldevel.RemoteDesktopManager.Properties.UIResources.lblName, "patch");
				Type(e.Window.ContentView, Daldevel.RemoteDesktopManager.Properties.UIResources.lblComment, "reboot after");
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.lblDueDate);
				Descendants(e.Window.ContentView).OfType<NSDatePicker>().Single(p => p.Enabled).DateValue = (Foundation.NSDate)new DateTime(2027, 3, 1, 12, 0, 0, DateTimeKind.Utc);
				Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
			};
			WhileUserAnswers(user, () => menu.MnuAddTodo.PerformAction(menu.MnuAddTodo));

			var todo = Assert.Single(source.Todo.GetTodo(new TodoFilter()));
			Assert.Equal(new[] { Daldevel.RemoteDesktopManager.Properties.MsgResources.TheEntryNameIsRequired }, alerts);
			Assert.Equal("patch:reboot after:2027-03-01", todo.Name + ":" + todo.Comment + ":" + todo.DueDate?.ToString("yyyy-MM-dd"));
		}

		[Fact]
		public void AddEntrySavesTheTypedValuesAndRefusesAnEmptyName()
		{
			var menu = MenuOnNewEntry(out var source);

			var refused = AddEntry(menu, "", "web03.example");
			Assert.Equal(new[] { Daldevel.RemoteDesktopManager.Properties.MsgResources.TheSessionNameIsRequired }, refused);
			Assert.Empty(AddEntry(menu, "web02", "web02.example"));

			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			Assert.Equal(new[] { "web01:web01.example", "web02:web02.example" }, reopened.GetConnections().Select(c => c.Name + ":" + c.Host).OrderBy(x => x));
		}
	}
}
