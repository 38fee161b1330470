using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The entry menu's Open chosen as a user would, on an entry of the selected data source.
	static class OpenFromMenu
	{
		// An SQLite data source holding the entry is selected as the program does; the user selects the entry and
		// chooses Open in the entry menu (SessionMenuManager.MnuOpenConnection), or Open in external window.
		internal static void Open(Connection entry, bool external = false, params Connection[] others)
		{
			ProgramServices.SelectNewSQLiteSource(others.Prepend(entry).ToArray());
			if (MainForm.Instance == null)
				new global::RemoteDesktopManager.MainWindowController(); // the main window, as the program's start makes it
			Choose(entry, external);
		}

		// The user selects the entry of the current data source and chooses Open (or Open in external window) in the entry menu.
		internal static void Choose(Connection entry, bool external = false)
		{
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(ConnectionManager.Connections.Single(c => c.ID == entry.ID)) };
			var item = external ? menu.MnuOpenExternalConnection : menu.MnuOpenConnection;
			item.PerformAction(item);
		}

		// What the action hands to the outside program named: a script first on PATH writes its name and its arguments
		// (one a line); waits 10 s at most for it to run.
		internal static string Launched(Action action, string program)
		{
			var dir = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var output = Path.Combine(dir, "launched");
			File.WriteAllText(Path.Combine(dir, program), "#!/bin/sh\nprintf '%s\\n' " + program + " \"$@\" > \"" + output + ".part\" && mv \"" + output + ".part\" \"" + output + "\"\n");
			Process.Start(new ProcessStartInfo("chmod", "+x \"" + Path.Combine(dir, program) + "\"") { UseShellExecute = false }).WaitForExit();
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
			try
			{
				action();
				for (var i = 0; i < 100 && !File.Exists(output); i++)
					Thread.Sleep(100);
				return File.Exists(output) ? File.ReadAllText(output) : null;
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(dir, true);
			}
		}
	}

	public class OpenEntryTests : ProgramStateTest
	{
		// A web entry: its connector hands the address through NSWorkspace to xdg-open.
		[Fact]
		public void WebEntryOpensItsAddressThroughXdgOpen()
		{
			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/start?a=1" }), "xdg-open");

			Assert.Equal("xdg-open\nhttps://intranet.example/start?a=1\n", launched);
		}

		// A folder entry: opening it opens the sessions in it (here a web entry).
		[Fact]
		public void FolderEntryOpensTheSessionsInIt()
		{
			var folder = new Connection { ID = Guid.NewGuid(), Name = "web", Group = "web", ConnectionType = ConnectionType.Group };
			var inside = new Connection { ID = Guid.NewGuid(), Name = "intranet", Group = "web", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/" };
			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(folder, false, inside), "xdg-open");

			Assert.Equal("xdg-open\nhttps://intranet.example/\n", launched);
		}

		// A VNC entry (and an Apple Remote Desktop one, same connector): the Mac's open command gets its vnc:// address.
		[Fact]
		public void VncEntryHandsItsAddressToOpen()
		{
			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = "mac01", ConnectionType = ConnectionType.VNC, VNC = new VNCConnection { Host = "mac01.example", Password = "p w" } }), "open");

			Assert.Equal("open\nvnc://:p+w@mac01.example\n", launched);
		}

		// A VNC entry opened, its program (open) ending while the entry menu works out its states, as the thread that
		// raises the program's end holds the process and drops the ended sessions (as Process.Exited's handler does):
		// both end, and the session is dropped.
		[Fact]
		public void AProgramEndingWhileTheMenuStatesAreWorkedOutDoesNotHang()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "mac01", ConnectionType = ConnectionType.VNC, VNC = new VNCConnection { Host = "mac01.example" } };
			var dir = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "open"), "#!/bin/sh\nwhile [ ! -e \"" + dir + "/end\" ]; do sleep 0.05; done\n");
			Process.Start(new ProcessStartInfo("chmod", "+x \"" + Path.Combine(dir, "open") + "\"") { UseShellExecute = false }).WaitForExit();
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
			try
			{
				OpenFromMenu.Open(entry);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
			var process = OpenedConnectionManager.Find(entry.ID).ConnectionResult.Process;
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(ConnectionManager.Connections.Single(c => c.ID == entry.ID)) };
			var states = new Thread(menu.SetControlStates) { IsBackground = true };
			var locked = new ManualResetEventSlim();
			var raising = new Thread(() =>
			{
				lock (process)
				{
					locked.Set();
					while ((states.ThreadState & (System.Threading.ThreadState.WaitSleepJoin | System.Threading.ThreadState.Stopped)) == 0)
						Thread.Sleep(10); // till the menu's thread waits for the process
					OpenedConnectionManager.UpdateOpenedConnections();
				}
			}) { IsBackground = true };
			raising.Start();
			locked.Wait();
			File.WriteAllText(Path.Combine(dir, "end"), "");
			while (Directory.Exists("/proc/" + process.Id))
				Thread.Sleep(10);
			states.Start();

			Assert.True(raising.Join(10000) && states.Join(10000));
			Assert.False(OpenedConnectionManager.IsOpened(entry));
			Directory.Delete(dir, true);
		}

		// A ScreenConnect entry that asks for the password: the login shows the entry's user name, the user types the
		// password and connects; the Mac's open command gets the address of its session on the server.
		[Fact]
		public void ScreenConnectEntryHandsItsSessionAddressToOpen()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "support", ConnectionType = ConnectionType.ScreenConnect };
			entry.ScreenConnect.Host = "sc.example";
			entry.ScreenConnect.SessionMachineName = "pc 01";
			entry.ScreenConnect.UserName = "tech";
			entry.ScreenConnect.AlwaysAskForPassword = true;
			string shown = null, launched = null;
			ProgramServices.WhileUserAnswers((sender, e) =>
			{
				shown = ProgramServices.Descendants(e.Window.ContentView).OfType<AppKit.NSTextField>().Single(f => f.PlaceholderString == UIResources.lblUserName).StringValue;
				ProgramServices.Type(e.Window.ContentView, UIResources.lblPassword, "s3cret");
				ProgramServices.Press(e, UIResources.butConnect);
			}, () => launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(entry), "open"));

			Assert.Equal("tech", shown);

			Assert.StartsWith("open\nhttps://sc.example/Host#", launched);
			Assert.EndsWith("///pc%2001/Join\n", launched);
		}

		// A document entry on a file: the Mac's open command gets the file.
		[Fact]
		public void DocumentEntryHandsItsFileToOpen()
		{
			var file = Path.GetTempFileName();
			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = "manual", ConnectionType = ConnectionType.Document, Document = new DocumentConnection { DocumentType = DocumentConnectionType.PDF, Filename = file } }), "open");

			Assert.Equal("open\n" + file + "\n", launched);
		}

		// A command line entry: osascript gets, after -e, the AppleScript that runs the command's program with its arguments
		// in the entry's working directory.
		[Fact]
		public void CommandLineEntryRunsItsCommandThroughOsascript()
		{
			var launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = "backup", ConnectionType = ConnectionType.CommandLine, CommandLine = "/usr/bin/rsync -a /home /backup", CommandLineWorkingDirectory = "/home/ada" }), "osascript");

			Assert.Equal("osascript\n-e\ndo shell script \"cd \\\"/home/ada\\\"; \\\"/usr/bin/rsync\\\" \\\"-a\\\" \\\"/home\\\" \\\"/backup\\\" \"\n", launched);
		}

		// A data source entry: opening it makes the data source it names the current one.
		[Fact]
		public void DataSourceEntrySwitchesToItsDataSource()
		{
			var other = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Other", Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db") };
			OptionManager.Options.DataSourceList.Add(other);
			try
			{
				OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = "other", ConnectionType = ConnectionType.DataSource, SwitchDataSourceID = other.ID.ToString() });

				Assert.Same(other, DataSourceManager.DataSource);
			}
			finally
			{
				OptionManager.Options.DataSourceList.Remove(other);
			}
		}

		// A host entry with two sessions under it: opening the host lists them; OK without one is refused, then the user
		// selects the second and it opens (here a web page).
		[Fact]
		public void HostEntryOpensItsSession()
		{
			var host = new Connection { ID = Guid.NewGuid(), Name = "srv01", ConnectionType = ConnectionType.Host };
			host.AddChild(new Connection { ID = Guid.NewGuid(), Name = "srv01 web", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://srv01.example/" });
			host.AddChild(new Connection { ID = Guid.NewGuid(), Name = "srv01 admin", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://srv01.example/admin" });
			string launched = null;
			ProgramServices.WhileUserAnswers((sender, e) =>
			{
				ProgramServices.Press(e, UIResources.butOk);
				ProgramServices.Descendants(e.Window.ContentView).OfType<AppKit.NSTableView>().Single().SelectRow(1, false);
				ProgramServices.Press(e, UIResources.butOk);
			}, () => launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(host), "xdg-open"));

			Assert.Equal("xdg-open\nhttps://srv01.example/admin\n", launched);
		}

		// The user chooses Open from credential entry on a web entry: the two credential entries are listed; he selects
		// the second and presses OK: the entry opens with its user name.
		[Fact]
		public void EntryOpensWithTheCredentialEntryChosen()
		{
			var web = new Connection { ID = Guid.NewGuid(), Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/login?u=$USERNAME$" };
			var credentials = new[] { "ann", "bob" }.Select(n => new Connection { ID = Guid.NewGuid(), Name = n, ConnectionType = ConnectionType.Credential, Credentials = { UserName = n } }).ToArray();
			ProgramServices.SelectNewSQLiteSource(credentials.Prepend(web).ToArray());
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(web) };
			string[] listed = null;
			ProgramServices.WhileUserAnswers((sender, e) =>
			{
				var outline = ProgramServices.Descendants(e.Window.ContentView).OfType<AppKit.NSOutlineView>().Single();
				listed = Enumerable.Range(0, (int)outline.RowCount).Select(i => outline.GetView(0, i, false).Subviews.OfType<AppKit.NSTextField>().Single().StringValue).ToArray();
				outline.SelectRow(1, false);
				ProgramServices.Press(e, UIResources.butOk);
			}, () => Assert.Equal("xdg-open\nhttps://intranet.example/login?u=bob\n", OpenFromMenu.Launched(() => menu.MnuOpenFromCredentialEntry.PerformAction(null), "xdg-open")));

			Assert.Equal(new[] { "ann", "bob" }, listed);
		}

		// An RDP entry opened in an external window runs Microsoft's Remote Desktop client: where it is not installed,
		// the user is told so.
		[Fact]
		public void ExternalRdpEntryWithoutMicrosoftClientTellsTheUser()
		{
			var alerts = new System.Collections.Generic.List<string>();
			EventHandler<AppKit.ModalEventArgs> seen = (sender, e) => alerts.Add(e.Alert?.MessageText);
			AppKit.NSApplication.ModalShown += seen;
			try
			{
				OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = "rdp01", ConnectionType = ConnectionType.RDPConfigured, Host = "rdp01.example" }, external: true);
			}
			finally
			{
				AppKit.NSApplication.ModalShown -= seen;
			}

			Assert.StartsWith("Remote Desktop Connection was not found", Assert.Single(alerts));
		}
	}
}
