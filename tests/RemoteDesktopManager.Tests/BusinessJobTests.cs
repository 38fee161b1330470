using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using RemoteDesktopManager.AddOn;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class BusinessJobTests : ProgramStateTest
	{
		// The services as the program registers them at its start, its files in a folder of the test's own.
		static void RegisterServices()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "rdm-jobs-" + Guid.NewGuid().ToString("N")));
			ProgramServices.Register();
		}

		static Connection Entry(string name)
		{
			return new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.RDPConfigured, Host = name + ".example" };
		}

		// The addresses handed to xdg-open while the action runs: a script first on PATH notes them; waits (10 s at most)
		// for the count expected.
		internal static string[] OpenedThroughXdgOpen(int count, Action open)
		{
			var dir = Path.Combine(FileManager.LocalApplicationDirectory, "bin");
			var opened = Path.Combine(dir, "opened");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
			System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(dir, "xdg-open") + "\"").WaitForExit();
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
			try
			{
				open();

				for (var i = 0; i < 100 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < count); i++)
				{
					System.Threading.Thread.Sleep(100);
				}
				return File.ReadAllLines(opened);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
		}

		[Fact]
		public void BackupRestoredIntoNewDataSourceHoldsTheSameEntries()
		{
			RegisterServices();
			var source = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Servers", Database = Path.Combine(FileManager.DataSourceDefaultDirectory, "servers.db"), BackupConnectionType = BackupConnectionType.FileExport };
			Assert.True(source.Initialize());
			source.SaveConnection(Entry("web01"));
			source.SaveConnection(Entry("db01"));
			OptionManager.Options.DataSourceList.Add(source);
			DataSourceManager.DataSource = source;

			var entries = source.GetConnections();
			BackupManager.BackupForce(source, entries, entries.Length);
			var historyId = BackupManager.Current.GetHistory(source).Single();

			Assert.True(BackupManager.RestoreToNewDatasource(source.Name, historyId, "Restored"));
			var restored = DataSourceManager.DataSource;
			Assert.NotEqual(source.ID, restored.ID);
			Assert.Equal(new[] { "db01.example", "web01.example" }, restored.GetConnections().Select(c => c.Host).OrderBy(h => h));
		}

		[Fact]
		public void RdmFileImportAddsTheExportedEntries()
		{
			RegisterServices();
			var file = Path.Combine(FileManager.LocalApplicationDirectory, "servers.rdm");
			ImportExportManager.ExportToRDMFile(file, new[] { Entry("web04"), Entry("db04") }, false, false, true, null, false);
			DataSourceManager.DataSource = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Imported", Database = Path.Combine(FileManager.DataSourceDefaultDirectory, "imported.db") };
			DataSourceManager.SelectDataSource();

			var result = ImportExportManager.ImportFromRDMFile(file, null);

			Assert.Equal(2, result.Added.Length);
			Assert.Equal(new[] { "db04.example", "web04.example" }, DataSourceManager.DataSource.GetConnections().Select(c => c.Host).OrderBy(h => h));
		}

		[Fact]
		public void PlayListOpensItsEntries()
		{
			RegisterServices();
			var source = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Sites", Database = Path.Combine(FileManager.DataSourceDefaultDirectory, "sites.db") };
			var sites = new[] { "https://intranet.example/", "https://wiki.example/" }.Select(url => new Connection { ID = Guid.NewGuid(), Name = url, ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = url }).ToArray();
			Assert.True(source.Initialize());
			foreach (var site in sites)
				source.SaveConnection(site);
			DataSourceManager.DataSource = source;
			DataSourceManager.SelectDataSource();
			var playList = new Connection { ID = Guid.NewGuid(), Name = "Morning", ConnectionType = ConnectionType.PlayList };
			playList.PlayList.ConnectionPlayList = new ConnectionPlayList("Morning", sites.Select(c => new ConnectionPlayListItem(source.ID, c.ID, null)).ToArray());

			// the web entries hand their addresses to xdg-open
			var opened = OpenedThroughXdgOpen(2, () => Assert.NotNull(ConnectionManager.OpenConnection(playList, new OpenConnectionParameter(OpenConnectionMode.Normal))));

			Assert.Equal(new[] { "https://intranet.example/", "https://wiki.example/" }, opened.OrderBy(u => u));
		}

		[Fact]
		public void HandlerUrlOpensItsEntry()
		{
			RegisterServices();
			var source = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Links", Database = Path.Combine(FileManager.DataSourceDefaultDirectory, "links.db") };
			var site = new Connection { ID = Guid.NewGuid(), Name = "Intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://portal.example/" };
			Assert.True(source.Initialize());
			source.SaveConnection(site);
			OptionManager.Options.DataSourceList.Add(source);
			DataSourceManager.DataSource = source;
			DataSourceManager.SelectDataSource();

			// the web entry hands its address to xdg-open; as the host hands a URL or an argument to the program, then
			// opens what it names once the entries are loaded
			var opened = OpenedThroughXdgOpen(1, () =>
			{
				Assert.Null(ConsoleManager.ProcessArguments(new[] { "remotedesktopmanager://open?datasourceid=" + source.ID + "&connectionid=" + site.ID }));
				Assert.True(ConnectionManager.IsReadyOrOffline);
				AutoOpenManager.Process();
			});

			// (the start test's program may have left its auto-open timer armed in this process: it opens the same)
			Assert.All(opened, url => Assert.Equal("https://portal.example/", url));

			// a filter link filters the navigation by its text
			Assert.Null(ConsoleManager.ProcessArguments(new[] { ProtocolHandlerManager.GenerateFilterUri("Intranet") }));
			AutoOpenManager.Process();
			Assert.Equal("Intranet", FilterManager.Filter);
			FilterManager.Filter = AutoOpenManager.Filter = null;
		}

		[Fact]
		public void AddOnsAreListedAmongTheEntryTypes()
		{
			RegisterServices();
			var addOns = new ISessionAddOn[] { new NoMachineAddOn(), new SecureCRTAddOn(), new VMwareVmrcAddOn(), new WindowsExplorerAddOn(), new TextAddOn(), new PDFAddOn() };

			var types = Kernel.ConnectionTypeService.Descriptors.Where(d => d.ConnectionType == ConnectionType.AddOn).ToList();

			Assert.Contains(addOns, a => a.SupportEmbedded || a.SupportExternal);
			foreach (var addOn in addOns.Where(a => a.SupportEmbedded || a.SupportExternal))
			{
				Assert.Contains(types, d => d.Name == addOn.Name);
				Assert.Equal(addOn.Name, Kernel.ConnectionTypeService.Find(ConnectionType.AddOn, addOn.AddOnID.ToString()).Name);
			}
		}
	}
}
