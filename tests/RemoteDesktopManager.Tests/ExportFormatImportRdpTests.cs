using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using AppKit;
using global::Client;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// File > Export > Export special writes each format to the file the user names; File > Import > Import RDP adds
	// the .rdp files the user chooses as RDP entries; File > Import > Import connection adds the entries of an .rdm file,
	// Import session generic csv those of a CSV file, Import computers assistant those of the host names typed.
	public class ExportFormatImportRdpTests : ProgramStateTest
	{
		static Connection Entry(string name) => new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.RDPConfigured, Host = name + ".example" };

		static void Choose(string[] files, params string[] path) => Choose(null, files, path);

		// The user chooses the item at that path of the File menu with web01 and db01 selected: the dialog shown is
		// answered with OK (the import dialog after Browse, the export dialog with the credentials ticked and the password
		// typed, the password prompt with the password), the open or save panel with the files given. Returns the
		// messages shown.
		static List<string> Choose(string password, string[] files, params string[] path) => Choose(new[] { "web01", "db01" }, e =>
		{
			var controls = Descendants(e.Window.ContentView).ToArray();
			controls.OfType<NSButton>().FirstOrDefault(b => b.Title == Res.butBrowse)?.PerformClick(null);
			controls.OfType<NSButton>().FirstOrDefault(b => b.Title == Res.lblIncludeCredentials)?.PerformClick(null);
			foreach (var field in controls.OfType<NSSecureTextField>())
				field.StringValue = password;
			Press(e, Res.butOk);
		}, files, path);

		// The user clicks the entries of those names in the navigation and chooses the item at that path of the File menu;
		// `dialog` acts in the dialog shown, the open or save panel gets the files given. Returns the messages shown.
		static List<string> Choose(string[] selected, Action<ModalEventArgs> dialog, string[] files, params string[] path)
		{
			App.RefreshView();
			for (int i = 0; i < selected.Length; i++)
				NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), selected[i]), i > 0);
			var item = path.Aggregate(App.MainMenuManager.MnuFile, (menu, title) => menu.DropDownItems.Single(i => i.Text == title));
			var alerts = new List<string>();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Panel is NSOpenPanel open)
					open.Urls = files.Select(NSUrl.FromFilename).ToArray();
				else if (e.Panel != null)
					e.Panel.Url = NSUrl.FromFilename(files[0]);
				else if (e.Alert != null)
					alerts.Add(e.Alert.MessageText);
				else
					dialog(e);
			};
			WhileUserAnswers(user, () =>
			{
				((ToolStripMenuItem)item).PerformAction(item);
				MainThreadQueue.RunPending(); // the save panel, run from the main queue
			});
			return alerts;
		}

		static string NewFile(string name) => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rdm-export-" + Guid.NewGuid().ToString("N"))).FullName, name);

		// Export all entries (HTML) lists the entries, each checked: with both unchecked OK does nothing; with web01
		// checked again the page holds web01 alone.
		[Fact]
		public void HtmlExportOfAllEntriesWritesTheCheckedOnes()
		{
			SelectNewSQLiteSource(Entry("web01"), Entry("db01"));
			InitializeMainWindow();
			var file = NewFile("all.html");

			Choose(new[] { "web01", "db01" }, e =>
			{
				Press(e, "web01");
				Press(e, "db01");
				Press(e, Res.butOk);
				Press(e, "web01");
				Press(e, Res.butOk);
			}, new[] { file }, Res.mnuExport, Res.mnuExportSpecial, Res.mnuExportAllEntriesHtml);

			var html = File.ReadAllText(file);
			Assert.StartsWith("<", html.TrimStart());
			Assert.Contains("web01.example", html);
			Assert.DoesNotContain("db01.example", html);
			Assert.False(File.Exists(file + ".rdm"));
		}

		// Export Selection (HTML) of web01: without Include the entry there is nothing to export (it has no sub-entry) and
		// OK does nothing; ticked again, the page holds web01.
		[Fact]
		public void HtmlExportOfTheSelectedEntryIncludesIt()
		{
			SelectNewSQLiteSource(Entry("web01"), Entry("db01"));
			InitializeMainWindow();
			var file = NewFile("web01.html");

			Choose(new[] { "web01" }, e =>
			{
				Press(e, Res.lblIncludeEntry);
				Press(e, Res.butOk);
				Press(e, Res.lblIncludeEntry);
				Press(e, Res.butOk);
			}, new[] { file }, Res.mnuExport, Res.mnuExportSpecial, Res.mnuExportSelectiontHtml);

			var html = File.ReadAllText(file);
			Assert.Contains("web01.example", html);
			Assert.DoesNotContain("db01.example", html);
		}

		[Fact]
		public void CsvExportOfAllEntriesWritesTheirRows()
		{
			SelectNewSQLiteSource(Entry("web01"), Entry("db01"));
			InitializeMainWindow();
			var file = NewFile("all.zip");

			Choose(new[] { file }, Res.mnuExport, Res.mnuExportSpecial, Res.mnuExportAllEntriesCsv);

			using (var zip = new ZipArchive(File.OpenRead(file)))
			using (var csv = new StreamReader(zip.Entries.Single().Open()))
			{
				var rows = csv.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(r => r.Split(','));
				Assert.Equal(new[] { "db01.example", "web01.example" }, rows.Select(r => r[3]).OrderBy(h => h));
			}
		}

		// Exported with the credentials and a password, the file is encrypted: its import asks for the password, refuses
		// a wrong one with a message and adds nothing, and adds the entries with the right one.
		[Fact]
		public void RdmExportWithAPasswordImportsWithThePassword()
		{
			SelectNewSQLiteSource(Entry("web01"), Entry("db01"));
			InitializeMainWindow();
			var file = NewFile("servers.rdm");

			Choose("s3cret", new[] { file }, Res.mnuExport, string.Format(Res.mnuExportRDMConnection_MultiSelect, 2));
			Assert.Equal("RDMProtectedExport", XDocument.Load(file).Root.Name.LocalName);

			SelectNewSQLiteSource();
			InitializeMainWindow();
			Assert.Equal(new[] { "Invalid password entered" }, Choose("wrong", new[] { file }, Res.mnuImport, Res.mnuImportConnection));
			Assert.Empty(DataSourceManager.DataSource.GetConnections());
			Assert.Empty(Choose("s3cret", new[] { file }, Res.mnuImport, Res.mnuImportConnection));
			Assert.Equal(new[] { "db01.example", "web01.example" }, DataSourceManager.DataSource.GetConnections().Select(c => c.Host).OrderBy(h => h));
		}

		// Import RDP: OK with no file does nothing; the list shows the two files browsed to, and none once removed;
		// browsed to again, an RDP entry for each file.
		[Fact]
		public void ImportRdpAddsAnRdpEntryForEachFile()
		{
			SelectNewSQLiteSource();
			InitializeMainWindow();
			var files = new[] { NewFile("rdp01.rdp"), NewFile("rdp02.rdp") };
			foreach (var file in files)
				File.WriteAllText(file, "full address:s:" + Path.GetFileNameWithoutExtension(file) + ".example:3390\r\nusername:s:admin\r\n");

			var listed = new List<nint>();
			Choose(new string[0], e =>
			{
				var list = Descendants(e.Window.ContentView).OfType<NSTableView>().Single();
				Press(e, Res.butOk); // no file chosen yet: the dialog stays
				Press(e, Res.butBrowse);
				listed.Add(list.RowCount);
				Press(e, Res.butRemove);
				listed.Add(list.RowCount);
				Press(e, Res.butBrowse);
				Press(e, Res.butOk);
			}, files, Res.mnuImport, Res.mnuImportSessionFromOtherApplication, Res.mnuImportRDP);

			var entries = DataSourceManager.DataSource.GetConnections().OrderBy(c => c.Host).ToArray();
			Assert.All(entries, c => Assert.Equal(ConnectionType.RDPConfigured, c.ConnectionType));
			Assert.Equal(new[] { "rdp01.example:3390:admin", "rdp02.example:3390:admin" }, entries.Select(c => c.Host + ":" + c.HostPort + ":" + c.HostUserName));
			Assert.Equal(new nint[] { 2, 0 }, listed);
		}

		// Import session generic csv: OK with no file does nothing; the user browses to a CSV file of a web row and an SSH
		// row, which the field then shows: an entry for each row, whose dashboard shows the web entry's URL and the SSH
		// entry's host; the web entry opens its address.
		[Fact]
		public void ImportCsvAddsAnEntryForEachRow()
		{
			SelectNewSQLiteSource();
			InitializeMainWindow();
			var file = NewFile("servers.csv");
			File.WriteAllText(file, "Name,Type,Host\r\nportal,WebBrowser,https://portal.example/\r\napp02,SSHShell,app02.example\r\n");

			string shown = null;
			Choose(new string[0], e =>
			{
				Press(e, Res.butOk);
				Press(e, Res.butBrowse);
				shown = Descendants(e.Window.ContentView).OfType<NSTextField>().Single(f => f.PlaceholderString == MsgResources.File).StringValue;
				Press(e, Res.butOk);
			}, new[] { file }, Res.mnuImport, Res.mnuImportSessionGenericCsv);
			string Dashboard(string name)
			{
				NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), name), false);
				return Descendants(App.FrmMain.Dashboard.View).OfType<WebKit.WebView>().First().MainFrame.Html;
			}

			Assert.Equal(file, shown);
			Assert.Contains("\"divReportRowData\">URLhttps://portal.example/</div>", Dashboard("portal"));
			Assert.Contains("\"divReportRowData\">Hostapp02.example</div>", Dashboard("app02"));
			var portal = DataSourceManager.DataSource.GetConnections().Single(c => c.Name == "portal");
			Assert.Equal("xdg-open\nhttps://portal.example/\n", OpenFromMenu.Launched(() => OpenFromMenu.Open(portal), "xdg-open"));
		}

		// Import computers assistant: OK with no host name does nothing; the user types two host names: an entry for each.
		[Fact]
		public void ImportAssistantAddsAnEntryForEachHostName()
		{
			SelectNewSQLiteSource();
			InitializeMainWindow();

			Choose(new string[0], e =>
			{
				Press(e, Res.butOk);
				Descendants(e.Window.ContentView).OfType<NSTextField>().Single(f => f.PlaceholderString == Res.lblHostNames).StringValue = "web01.example db01.example";
				Press(e, Res.butOk);
			}, new string[0], Res.mnuImport, Res.mnuImportComputersAssistant);

			Assert.Equal(new[] { "db01.example", "web01.example" }, DataSourceManager.DataSource.GetConnections().Select(c => c.Host).OrderBy(h => h));
		}
	}
}
