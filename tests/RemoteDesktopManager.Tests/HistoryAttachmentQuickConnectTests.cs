using System;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// The entry's history and attachments chosen from the entry menu, and quick connect from the main menu.
	public class HistoryAttachmentQuickConnectTests : ProgramStateTest
	{
		static T Shown<T>(ModalEventArgs e) where T : class =>
			e.Window == null ? null : Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

		readonly Connection entry = new Connection { ID = Guid.NewGuid(), Name = "web07", ConnectionType = ConnectionType.RDPConfigured, Host = "web07.example" };
		MariaDBConnectionDataSource source;

		// The MariaDB data source (the code says it keeps history and attachments) on the server that .ci/run starts,
		// holding the entry, selected as the program does; the entry menu acts on the entry.
		SessionMenuManager MenuOnMariaDBEntry()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "rdm-entries-" + Guid.NewGuid().ToString("N")));
			var client = new global::RemoteDesktopManager.Client();
			Daldevel.RemoteDesktopManager.Services.Application.ActiveClient = client;
			Register(client);
			OptionManager.LoadOptions();
			source = new MariaDBConnectionDataSource
			{
				ID = Guid.NewGuid(),
				Name = "MariaDB",
				Host = Environment.GetEnvironmentVariable("RDM_MARIADB_HOST") ?? "127.0.0.1",
				Database = Environment.GetEnvironmentVariable("RDM_MARIADB_DATABASE") ?? "rdm_tests",
				User = Environment.GetEnvironmentVariable("RDM_MARIADB_USER") ?? "rdm",
				Password = Environment.GetEnvironmentVariable("RDM_MARIADB_PASSWORD") ?? "rdm",
			};
			Assert.True(source.Initialize());
			source.SaveConnection(entry);
			DataSourceManager.DataSource = source;
			DataSourceManager.SelectDataSource();
			InitializeMainWindow();
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(ConnectionManager.FindConnection(entry.ID.ToString())) };
			menu.SetControlStates();
			return menu;
		}

		public override void Dispose()
		{
			source?.DeleteConnection(entry);
			base.Dispose();
		}

		// The entry edited (its host changed), then View > History: the history lists the version the edit replaced.
		[Fact]
		public void HistoryListsTheVersionAnEditReplaced()
		{
			var menu = MenuOnMariaDBEntry();
			WhileUserAnswers((sender, e) =>
			{
				Shown<ConnectionHostViewController>(e).ConnectionViewController.Connection.Host = "web07.example.net";
				Press(e, UIResources.butOk);
			}, () => menu.MnuEditConnection.PerformAction(menu.MnuEditConnection));

			ConnectionHistoryViewController history = null;
			Assert.True(menu.MnuViewConnectionHistory.Visible && menu.MnuViewConnectionHistory.Enabled);
			WhileUserAnswers((sender, e) =>
			{
				history = Shown<ConnectionHistoryViewController>(e);
				Press(e, UIResources.butClose);
			}, () => menu.MnuViewConnectionHistory.PerformAction(menu.MnuViewConnectionHistory));

			Assert.Equal(new[] { entry.ID }, history.ListModel.Select(h => h.ConnectionID));
		}

		// Add attachment: the user picks a file in the open panel and keeps the attachment dialog; View attachments lists
		// it, and the one the user picks is handed to open (its file, as it was added).
		[Fact]
		public void AddedAttachmentIsListedAndOpens()
		{
			var menu = MenuOnMariaDBEntry();
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllText(file, "rack 4, slot 2");
			Assert.True(menu.MnuAddAttachment.Visible && menu.MnuAddAttachment.Enabled);
			WhileUserAnswers((sender, e) =>
			{
				if (e.Panel != null)
					e.Panel.Url = NSUrl.FromFilename(file);
				else
					Press(e, UIResources.butOk);
			}, () => menu.MnuAddAttachment.PerformAction(menu.MnuAddAttachment));

			string[] listed = null;
			Assert.True(menu.MnuViewAttachments.Visible && menu.MnuViewAttachments.Enabled);
			var launched = OpenFromMenu.Launched(() => WhileUserAnswers((sender, e) =>
			{
				var list = Shown<SelectFromListViewController>(e);
				if (list == null)
					return; // the note that the stand-in's workspace knows no application for the file: the user closes it
				listed = list.ListModel.RowsReadOnly.Select(r => (string)r[0]).ToArray();
				list.ListModel.SelectionIndexes = NSIndexSet.FromIndex(0);
				Press(e, UIResources.butOk);
			}, () => menu.MnuViewAttachments.PerformAction(menu.MnuViewAttachments)), "open");

			Assert.Equal(new[] { Path.GetFileName(file) }, listed);
			var opened = launched.Split('\n')[1];
			Assert.Equal(Path.GetFileName(file), Path.GetFileName(opened));
			Assert.Equal("rack 4, slot 2", File.ReadAllText(opened));
		}

		// Quick connect chosen in the main menu: the user types the sshd's host:port and picks SSH; the SSH session asks
		// the user to trust the key of that server (the user disconnects).
		[Fact]
		public void QuickConnectSshReachesTheTypedHostAndPort()
		{
			ProgramServices.SelectNewSQLiteSource();
			InitializeMainWindow();
			var asked = new ManualResetEventSlim();
			string message = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (Shown<QuickConnectViewController>(e) is QuickConnectViewController quick)
				{
					quick.HostName = "127.0.0.1:2322";
					quick.SelectedType = "SSH";
					Press(e, UIResources.butOk);
				}
				else if (Shown<ServerMismatchViewController>(e) is ServerMismatchViewController server)
				{
					message = server.Message;
					Press(e, UIResources.butDisconnect);
					asked.Set();
				}
			};
			WhileUserAnswers(user, () => RunAsUser(() =>
			{
				var item = (global::Client.ToolStripMenuItem)App.FrmMain.MainMenuManager.MnuQuickConnect;
				MainThreadQueue.Invoke(() => item.PerformAction(item));
				Assert.True(asked.Wait(TimeSpan.FromSeconds(30)));
			}));

			Assert.Contains("127.0.0.1:2322", message);
		}
	}
}
