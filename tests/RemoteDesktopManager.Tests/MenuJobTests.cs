using System;
using System.Linq;
using System.Reflection;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class MenuJobTests
	{
		[Fact]
		public void CopyPasswordPutsTheEntrysPasswordOnThePasteboard()
		{
			ProgramServices.Register();
			var entry = new Connection { ID = Guid.NewGuid(), Name = "db01", ConnectionType = ConnectionType.SSHShell };
			entry.Terminal.Host = "db01.example";
			entry.Terminal.Username = "admin";
			entry.Terminal.Password = "s3cret";

			ActionManager.CopyPassword(entry);

			Assert.Equal("s3cret", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
		}

		static System.Collections.Generic.IEnumerable<NSView> Descendants(NSView view) =>
			view.Subviews.SelectMany(v => new[] { v }.Concat(Descendants(v)));

		static T Shown<T>(ModalEventArgs e) where T : class =>
			e.Window == null ? null : Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

		static void Press(ModalEventArgs e, string title) =>
			Descendants(e.Window.ContentView).OfType<NSButton>().First(b => b.Title == title && !b.Hidden).PerformClick(null);

		// The program started on a fresh configuration; the user acts in its main window (the dialogs shown answered by
		// `user`), then quits it, answering Yes.
		static void RunProgram(Action act, EventHandler<ModalEventArgs> user)
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rdm-menu-" + Guid.NewGuid().ToString("N")));
			EventHandler<ModalEventArgs> quit = (sender, e) =>
			{
				var yes = Array.FindIndex(e.Alert?.Buttons ?? new NSButton[0], b => b.Title == Daldevel.RemoteDesktopManager.Properties.UIResources.butYes);
				e.Result = yes >= 0 ? 1000 + yes : e.Result;
			};
			Exception failed = null;
			Foundation.MainThreadQueue.BeginInvoke(() =>
			{
				NSApplication.ModalShown += user;
				try
				{
					act();
				}
				catch (Exception ex)
				{
					failed = ex;
				}
				finally
				{
					NSApplication.ModalShown -= user;
				}
				NSApplication.ModalShown += quit;
				ActionManager.ExitApplication();
			});
			try
			{
				typeof(global::RemoteDesktopManager.Client).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
			}
			finally
			{
				NSApplication.ModalShown -= quit;
			}
			if (failed != null)
				throw new Exception("acting in the main window failed", failed);
		}

		// The entries the user selected in the navigation.
		sealed class Selection : IConnectionSourceMac
		{
			readonly Connection[] entries;
			public Selection(Connection[] entries) { this.entries = entries; }
			public Connection CurrentConnection => entries[0];
			public Connection[] CurrentConnections => entries;
			public Connection[] CurrentConnectionsWithGroups => entries;
			public Connection CurrentConnectionWithGroup => entries[0];
			public Connection CurrentGroupConnection => null;
			public string CurrentGroup => string.Empty;
			public bool IsGroupSelected => false;
			public bool IsConnectionRootSelected => false;
			public ConnectionRootType RootType => ConnectionRootType.Navigation;
			public Connection CurrentFocusedConnection => entries[0];
			public global::Client.Scaffolds.ConnectionModel ConnectionModel => null;
			public void BeginRename() { }
			public void NotifyCurrentConnectionListChanged() { }
			public void RefreshView(bool checkOnline = false) { }
			public void SelectConnection(Connection connection, bool extendSelection = false) { }
			public void SelectConnections(Connection[] connections) { }
			public void SelectGroup(string groupName, ConnectionRootType connectionRootType = ConnectionRootType.Navigation) { }
		}

		// Create play list chosen on two selected entries of an SQLite data source: the user keeps the list as an entry of
		// the data source (Shared), starts it with the opened sessions (none), selects all entries in the list editor and
		// names it, then names the new entry in its editor.
		[Fact]
		public void CreatePlayListSavesAPlayListEntryOfTheChosenEntries()
		{
			var previous = DataSourceManager.DataSource;
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rdm-menu-" + Guid.NewGuid().ToString("N")));
			var client = new global::RemoteDesktopManager.Client();
			Daldevel.RemoteDesktopManager.Services.Application.ActiveClient = client;
			ProgramServices.Register(client);
			var source = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Entries", Database = System.IO.Path.Combine(FileManager.DataSourceDefaultDirectory, "entries.db") };
			Assert.True(source.Initialize());
			foreach (var name in new[] { "web01", "web02" })
				source.SaveConnection(new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.RDPConfigured, Host = name + ".example" });
			DataSourceManager.DataSource = source;
			DataSourceManager.SelectDataSource();
			var entries = DataSourceManager.DataSource.GetConnections();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(entries) };
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (Shown<PlayListSaveLocationViewController>(e) is PlayListSaveLocationViewController location)
					location.PerformSelector(new ObjCRuntime.Selector("butSharedClick:"), null);
				else if (Shown<PlayListDefaultSelectionViewController>(e) != null)
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.rdbPlayListOpenedSessions);
				else if (Shown<PlayListEditorViewController>(e) is PlayListEditorViewController list)
				{
					list.PerformSelector(new ObjCRuntime.Selector("butSelectAll_Click:"), null);
					list.ConnectionPlayListModel.Name = "Morning";
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
				}
				else if (Shown<ConnectionHostViewController>(e) is ConnectionHostViewController editor)
				{
					editor.ConnectionViewController.ConnectionModel.Name = "Morning";
					Press(e, Daldevel.RemoteDesktopManager.Properties.UIResources.butOk);
				}
			};
			NSApplication.ModalShown += user;
			try
			{
				menu.MnuCreatePlayList.PerformAction(menu.MnuCreatePlayList);
			}
			finally
			{
				NSApplication.ModalShown -= user;
				DataSourceManager.DataSource = previous;
			}

			var reopened = new SQLiteConnectionDataSource { ID = source.ID, Name = source.Name, Database = source.Database };
			Assert.True(reopened.Initialize());
			var playList = reopened.GetConnections().Single(c => c.ConnectionType == ConnectionType.PlayList);
			Assert.Equal("Morning", playList.Name);
			Assert.Equal(entries.Select(c => c.ID).OrderBy(g => g), playList.PlayList.ConnectionPlayList.ConnectionIDs.OrderBy(g => g));
		}
	}
}
