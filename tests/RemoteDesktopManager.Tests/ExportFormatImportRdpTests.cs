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
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// File > Export > Export special writes each format to the file the user names; File > Import > Import RDP adds
	// the .rdp files the user chooses as RDP entries; File > Import > Import connection adds the entries of an .rdm file.
	public class ExportFormatImportRdpTests : ProgramStateTest
	{
		static Connection Entry(string name) => new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.RDPConfigured, Host = name + ".example" };

		static void Choose(string[] files, params string[] path) => Choose(null, files, path);

		// The user chooses the item at that path of the File menu: the dialog shown is answered with OK (the export
		// dialog with the credentials and the password, the password prompt with the password), the open or save panel
		// with the files given. Returns the messages shown.
		static List<string> Choose(string password, string[] files, params string[] path)
		{
			App.RefreshView();
			NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), "web01"), false); // the user clicks an entry
			NavigationTests.Outline.SelectRow(Array.IndexOf(NavigationTests.Rows(), "db01"), true); // and another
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
				{
					var controllers = Descendants(e.Window.ContentView).Select(v => v.NextResponder).ToArray();
					controllers.OfType<SelectImportFileController>().FirstOrDefault()?.Browse(null);
					foreach (var export in controllers.OfType<SelectExportModeViewController>())
					{
						export.IncludeCredentials = true;
						export.MasterKey = password;
					}
					foreach (var prompt in controllers.OfType<LoginPasswordViewController>())
						prompt.Password = password;
					Press(e, Res.butOk);
				}
			};
			WhileUserAnswers(user, () =>
			{
				((ToolStripMenuItem)item).PerformAction(item);
				MainThreadQueue.RunPending(); // the save panel, run from the main queue
			});
			return alerts;
		}

		static string NewFile(string name) => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rdm-export-" + Guid.NewGuid().ToString("N"))).FullName, name);

		[Fact]
		public void HtmlExportOfAllEntriesWritesAnHtmlPage()
		{
			SelectNewSQLiteSource(Entry("web01"), Entry("db01"));
			InitializeMainWindow();
			var file = NewFile("all.html");

			Choose(new[] { file }, Res.mnuExport, Res.mnuExportSpecial, Res.mnuExportAllEntriesHtml);

			var html = File.ReadAllText(file);
			Assert.StartsWith("<", html.TrimStart());
			Assert.Contains("web01.example", html);
			Assert.Contains("db01.example", html);
			Assert.False(File.Exists(file + ".rdm"));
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

		[Fact]
		public void ImportRdpAddsAnRdpEntryForEachFile()
		{
			SelectNewSQLiteSource();
			InitializeMainWindow();
			var files = new[] { NewFile("rdp01.rdp"), NewFile("rdp02.rdp") };
			foreach (var file in files)
				File.WriteAllText(file, "full address:s:" + Path.GetFileNameWithoutExtension(file) + ".example:3390\r\nusername:s:admin\r\n");

			Choose(files, Res.mnuImport, Res.mnuImportSessionFromOtherApplication, Res.mnuImportRDP);

			var entries = DataSourceManager.DataSource.GetConnections().OrderBy(c => c.Host).ToArray();
			Assert.All(entries, c => Assert.Equal(ConnectionType.RDPConfigured, c.ConnectionType));
			Assert.Equal(new[] { "rdp01.example:3390:admin", "rdp02.example:3390:admin" }, entries.Select(c => c.Host + ":" + c.HostPort + ":" + c.HostUserName));
		}
	}
}
