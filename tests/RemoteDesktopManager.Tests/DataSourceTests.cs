using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Xunit;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;
using static RemoteDesktopManager.Tests.ProgramServices;

namespace RemoteDesktopManager.Tests
{
	// A data source made from the program's data source menu, filled from its entry menu, and opened again after a
	// restart of the program.
	public class DataSourceTests : ProgramStateTest
	{
		// The user answers the dialog shown (an alert is another handler's): acts on its controller, then presses the button it
		// names (none: Cancel).
		static void Answer(Action action, Func<object, Func<string, NSButton>, string> user)
		{
			EventHandler<ModalEventArgs> handler = (sender, e) =>
			{
				if (e.Alert != null)
					return;
				Func<string, NSButton> button = title => e.Window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == title && !b.Hidden);
				var press = user(Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<global::Client.BaseViewController>().First(), button);
				if (press != null)
					button(press).PerformClick(null);
			};
			ProgramServices.WhileUserAnswers(handler, () => action());
		}

		// The program's start in that configuration folder: its services, its options and data sources read, its main
		// window made and the data source of the last session opened.
		static void Start(string config)
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			var client = new global::RemoteDesktopManager.Client();
			Daldevel.RemoteDesktopManager.Services.Application.ActiveClient = client;
			ProgramServices.Register(client);
			OptionManager.LoadOptions();
			DataSourceManager.DataSource = null;
			App.Initialize();
			DataSourceManager.SelectDataSource();
		}

		// From the start: Data sources, Add, the type, its settings, OK. Gives the configuration folder.
		static string StartAndAdd<T>(string name, Action<DataSourceViewController> settings)
		{
			var config = Path.Combine(Path.GetTempPath(), "rdm-ds-" + Guid.NewGuid().ToString("N"));
			Start(config);
			Assert.Equal(DataSourceStore.DefaultDataSourceName, DataSourceManager.DataSource.Name);
			Add<T>(name, settings);
			return config;
		}

		// Data sources, Add, the type, its settings, OK: the program switches to the data source added.
		internal static void Add<T>(string name, Action<DataSourceViewController> settings)
		{
			var menuItem = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuDataSources;
			Answer(() => menuItem.PerformAction(menuItem), (controller, button) =>
			{
				if (controller is DataSourceOptionsViewController)
					button(UIResources.butAdd).PerformClick(null);
				if (controller is AddDataSourceViewController types)
					types.SelectedDataSourceType = types.DataSourceTypes.Single(t => t.DataSource.GetType() == typeof(T));
				if (controller is DataSourceViewController dataSource)
				{
					dataSource.Name = name;
					settings(dataSource);
				}
				return UIResources.butOk;
			});
			Assert.Equal(name, DataSourceManager.DataSource.Name);
		}

		// The program quit (keeping the current data source as the one to reopen, as the option asks) and started again.
		static void Restart(string config)
		{
			OptionManager.Options.ReOpenLastDatasource = true;
			ActionManager.SetDefaultDatasource();
			Start(config);
		}

		// The data source added from the start; two entries added from the entry menu; the program quit and started again.
		// Gives the data source then opened.
		internal static BaseConnectionDataSource CreateFillAndRestart<T>(string name, Action<DataSourceViewController> settings, params string[] hosts)
		{
			var config = StartAndAdd<T>(name, settings);
			var entries = new SessionMenuManager(SessionMenuMode.Drawers) { Source = App.FrmMain };
			foreach (var host in hosts)
			{
				Answer(() => entries.MnuAddEntry.PerformAction(entries.MnuAddEntry), (controller, button) =>
				{
					if (controller is AddConnectionViewController chooser)
						chooser.TypeList.SelectItemWithTitle(nameof(ConnectionType.RDPConfigured));
					else if (controller is ConnectionHostViewController editor)
					{
						editor.ConnectionViewController.ConnectionModel.Name = host;
						editor.ConnectionViewController.Connection.Host = host;
					}
					else
						return UIResources.butNewEntry;
					return UIResources.butOk;
				});
			}

			Restart(config);
			Assert.Equal(name, DataSourceManager.DataSource.Name);
			Assert.IsType<T>(DataSourceManager.DataSource);
			Assert.Equal(hosts, DataSourceManager.DataSource.GetConnections().Where(c => hosts.Contains(c.Name)).Select(c => c.Host).OrderBy(h => h));
			return DataSourceManager.DataSource;
		}

		[Fact]
		public void XmlDataSourceKeepsTwoEntriesAcrossARestartAndRefusesAnotherMasterKey()
		{
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".xml");
			var source = (XmlConnectionDataSource)CreateFillAndRestart<XmlConnectionDataSource>("Xml tests", s => { s.Database = file; s.Password = "right key"; }, "web01.example", "web02.example");

			Assert.True(File.Exists(file));
			// the master key prompt answered with another key: the file's check fails
			source.MasterKey = "wrong key".ToSecureString();
			Assert.Throws<CryptographicException>(() => source.GetConnections());
		}

		[Fact]
		public void SQLiteDataSourceKeepsTwoEntriesAcrossARestart()
		{
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".db");
			CreateFillAndRestart<SQLiteConnectionDataSource>("SQLite tests", s => s.Database = file, "web03.example", "web04.example");

			Assert.True(File.Exists(file));
		}

		// The server and database that .ci/run starts and creates on loopback; the environment may name others. In the Free
		// edition the loader opens no entry of this Enterprise data source: an entry that another user of the database
		// added is not shown, at the switch nor after a restart.
		[Fact]
		public void MariaDBDataSourceShowsNoEntryInTheFreeEditionAndRefusesAWrongPassword()
		{
			var config = StartAndAdd<MariaDBConnectionDataSource>("MariaDB tests", s =>
			{
				s.Host = Environment.GetEnvironmentVariable("RDM_MARIADB_HOST") ?? "127.0.0.1";
				s.Database = Environment.GetEnvironmentVariable("RDM_MARIADB_DATABASE") ?? "rdm_tests";
				s.UserName = Environment.GetEnvironmentVariable("RDM_MARIADB_USER") ?? "rdm";
				s.Password = Environment.GetEnvironmentVariable("RDM_MARIADB_PASSWORD") ?? "rdm";
			});
			var entry = new Connection { ID = Guid.NewGuid(), Name = "web05.example." + Guid.NewGuid().ToString("N").Substring(0, 8), ConnectionType = ConnectionType.RDPConfigured };
			var source = DataSourceManager.DataSource;
			Assert.Empty(NavigationTests.Rows());
			source.SaveConnection(entry);
			try
			{
				Restart(config);
				Assert.IsType<MariaDBConnectionDataSource>(DataSourceManager.DataSource);
				Assert.Empty(NavigationTests.Rows());
				Assert.Contains(DataSourceManager.DataSource.GetConnections(), c => c.ID == entry.ID);
			}
			finally
			{
				source.DeleteConnection(entry);
			}

			// Set to ask for the password at each opening, as saved: the user types a wrong one in the login dialog, and
			// the server refuses the opening.
			var asking = DataSourceStore.LoadFile(DataSourceStore.FileName).OfType<MariaDBConnectionDataSource>().Single();
			asking.AlwaysAskForPassword = true;
			var asked = 0;
			Answer(() => Assert.Contains("Access denied", Assert.ThrowsAny<DbException>(() => asking.Initialize()).Message), (controller, button) =>
			{
				asked++;
				((MySqlLoginViewController)controller).PasswordText = "wrong password";
				return UIResources.butOk;
			});
			Assert.Equal(1, asked);
		}
	}
}
