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
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;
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
			ProgramServices.Register();
			OptionManager.LoadOptions();
			DataSourceManager.DataSource = null;
			App.Initialize();
			DataSourceManager.SelectDataSource();
		}

		// From the start: Data sources, Add, the type, its settings, OK. Gives the configuration folder.
		static string StartAndAdd<T>(string name, params (string Placeholder, string Text)[] settings) where T : BaseConnectionDataSource, new()
		{
			var config = Path.Combine(Path.GetTempPath(), "rdm-ds-" + Guid.NewGuid().ToString("N"));
			Start(config);
			Assert.Equal(DataSourceStore.DefaultDataSourceName, DataSourceManager.DataSource.Name);
			Add<T>(name, settings);
			return config;
		}

		// Data sources, Add, the type picked in the popup, its name and settings typed in the fields of those placeholders, OK:
		// the program switches to the data source added.
		internal static void Add<T>(string name, params (string Placeholder, string Text)[] settings) where T : BaseConnectionDataSource, new()
		{
			var menuItem = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuDataSources;
			Answer(() => menuItem.PerformAction(menuItem), (controller, button) =>
			{
				if (controller is DataSourceOptionsViewController)
					button(UIResources.butAdd).PerformClick(null);
				if (controller is AddDataSourceViewController types)
					Descendants(types.View).OfType<NSPopUpButton>().Single().SelectItemWithTitle(new T().TypeName);
				if (controller is DataSourceViewController dataSource)
					foreach (var field in new[] { (UIResources.lblName, name) }.Concat(settings))
						Type(dataSource.View, field.Item1, field.Item2);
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
		internal static BaseConnectionDataSource CreateFillAndRestart<T>(string name, (string, string)[] settings, params string[] hosts) where T : BaseConnectionDataSource, new()
		{
			var config = StartAndAdd<T>(name, settings);
			var entries = new SessionMenuManager(SessionMenuMode.Drawers) { Source = App.FrmMain };
			foreach (var host in hosts)
			{
				Answer(() => entries.MnuAddEntry.PerformAction(entries.MnuAddEntry), (controller, button) =>
				{
					if (controller is AddConnectionViewController chooser)
						chooser.TypeList.SelectItemWithTitle("Microsoft Remote Desktop (RDP)");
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

		// Then File > Change master key: the confirmation typed otherwise is refused with the message; typed the same, the file
		// takes the new key and no longer opens with the first one.
		[Fact]
		public void XmlDataSourceKeepsTwoEntriesAcrossARestartAndTakesANewMasterKey()
		{
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".xml");
			var source = (XmlConnectionDataSource)CreateFillAndRestart<XmlConnectionDataSource>("Xml tests", new[] { (MsgResources.File, file), (UIResources.lblPassword, "right key") }, "web01.example", "web02.example");
			Assert.True(File.Exists(file));

			var change = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuChangeMasterKey;
			var alerts = LoaderLockRegisterTests.Alerts(() => Answer(() => change.PerformAction(change), (controller, button) =>
			{
				var view = ((XmlDataSourceChangeMasterKeyViewController)controller).View;
				Type(view, UIResources.lblMasterKey, "new key");
				Type(view, UIResources.lblConfirmMasterKey, "other key");
				button(UIResources.butOk).PerformClick(null);
				Type(view, UIResources.lblConfirmMasterKey, "new key");
				return UIResources.butOk;
			}));

			Assert.Equal(new[] { MsgResources.TheConfirmedPasswordDoesNotMatch }, alerts);
			Assert.Contains(source.GetConnections(), c => c.Name == "web01.example");
			// the master key prompt answered with the first key: the file's check fails
			source.MasterKey = "right key".ToSecureString();
			Assert.Throws<CryptographicException>(() => source.GetConnections());
		}

		// Then the data source settings saved as their dialog does are read back. Then Data sources: OK with no name for a new
		// data source is refused with the message, and the user cancels it; he picks the first data source in the popup, and
		// the program switches back to it.
		[Fact]
		public void SQLiteDataSourceKeepsTwoEntriesAcrossARestartThenTheUserSwitchesBack()
		{
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".db");
			var source = CreateFillAndRestart<SQLiteConnectionDataSource>("SQLite tests", new[] { (UIResources.lblDatabase, file) }, "web03.example", "web04.example");
			Assert.True(File.Exists(file));
			Kernel.ConnectionService.SaveDataSourceSettings(new DataSourceSettings { MinimalMacVersionMessage = "Update to 2024.1" });
			Assert.Equal("Update to 2024.1", source.GetDataSourceSettings().MinimalMacVersionMessage);

			var menuItem = (global::Client.ToolStripMenuItem)App.MainMenuManager.MnuDataSources;
			var alerts = LoaderLockRegisterTests.Alerts(() => Answer(() => menuItem.PerformAction(menuItem), (controller, button) =>
			{
				if (controller is DataSourceViewController dataSource)
				{
					Type(dataSource.View, UIResources.lblName, string.Empty);
					button(UIResources.butOk).PerformClick(null);
					return UIResources.butCancel;
				}
				if (controller is DataSourceOptionsViewController options)
				{
					button(UIResources.butAdd).PerformClick(null);
					Descendants(options.View).OfType<NSPopUpButton>().Single().SelectItemWithTitle(DataSourceStore.DefaultDataSourceName);
				}
				return UIResources.butOk;
			}));

			Assert.Equal(new[] { MsgResources.TheDataSourceNameIsRequired }, alerts);
			Assert.Equal(DataSourceStore.DefaultDataSourceName, DataSourceManager.DataSource.Name);
		}

		// The server and database that .ci/run starts and creates on loopback; the environment may name others. In the Free
		// edition the loader opens no entry of this Enterprise data source: an entry that another user of the database
		// added is not shown, at the switch nor after a restart. The data source settings saved twice as their dialog does
		// are read back as last saved.
		[Fact]
		public void MariaDBDataSourceShowsNoEntryInTheFreeEditionAndRefusesAWrongPassword()
		{
			var config = StartAndAdd<MariaDBConnectionDataSource>("MariaDB tests",
				(UIResources.lblHost, Environment.GetEnvironmentVariable("RDM_MARIADB_HOST") ?? "127.0.0.1"),
				(UIResources.lblDatabase, Environment.GetEnvironmentVariable("RDM_MARIADB_DATABASE") ?? "rdm_tests"),
				(UIResources.lblUserName, Environment.GetEnvironmentVariable("RDM_MARIADB_USER") ?? "rdm"),
				(UIResources.lblPassword, Environment.GetEnvironmentVariable("RDM_MARIADB_PASSWORD") ?? "rdm"));
			var entry = new Connection { ID = Guid.NewGuid(), Name = "web05.example." + Guid.NewGuid().ToString("N").Substring(0, 8), ConnectionType = ConnectionType.RDPConfigured };
			var source = DataSourceManager.DataSource;
			Kernel.ConnectionService.SaveDataSourceSettings(new DataSourceSettings { MinimalMacVersionMessage = "Update to 2024.1" });
			Kernel.ConnectionService.SaveDataSourceSettings(new DataSourceSettings { MinimalMacVersionMessage = "Update to 2024.2" });
			Assert.Equal("Update to 2024.2", source.GetDataSourceSettings().MinimalMacVersionMessage);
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
				Type(((MySqlLoginViewController)controller).View, UIResources.lblPassword, "wrong password");
				return UIResources.butOk;
			});
			Assert.Equal(1, asked);
		}
	}
}
