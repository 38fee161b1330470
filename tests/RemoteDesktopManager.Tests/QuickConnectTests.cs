using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppKit;
using Foundation;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// Quick connect from the main menu.
	public class QuickConnectTests : ProgramStateTest
	{
		static T Shown<T>(ModalEventArgs e) where T : class =>
			e.Window == null ? null : Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

		// Quick connect chosen in the main menu: the user empties the host field and presses OK (the message), then types
		// the sshd's host:port and picks SSH; the SSH session asks the user to trust the key of that server, showing its fingerprint (the user
		// disconnects). Chosen again, the field shows that host; the user types another name of the same server.
		[Fact]
		public void QuickConnectSshReachesTheTypedHosts()
		{
			ProgramServices.SelectNewSQLiteSource();
			InitializeMainWindow();
			var hosts = new Queue<string>(new[] { "127.0.0.1:2322", "localhost:2322" });
			var asked = new SemaphoreSlim(0);
			var shown = new List<string>();
			var alerts = new List<string>();
			var servers = new List<string>();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
					alerts.Add(e.Alert.MessageText);
				else if (Shown<QuickConnectViewController>(e) != null)
				{
					var host = Descendants(e.Window.ContentView).OfType<NSTextField>().Single(f => f.PlaceholderString == UIResources.lblHost);
					shown.Add(host.StringValue);
					host.StringValue = string.Empty;
					Press(e, UIResources.butOk);
					host.StringValue = hosts.Dequeue();
					Descendants(e.Window.ContentView).OfType<NSPopUpButton>().Single().SelectItemWithTitle("SSH");
					Press(e, UIResources.butOk);
				}
				else if (Shown<ServerMismatchViewController>(e) != null)
				{
					servers.Add(string.Join(" ", Descendants(e.Window.ContentView).OfType<NSTextField>().Select(f => f.StringValue)));
					Press(e, UIResources.butDisconnect);
					asked.Release();
				}
			};
			WhileUserAnswers(user, () => RunAsUser(() =>
			{
				var item = (global::Client.ToolStripMenuItem)App.FrmMain.MainMenuManager.MnuQuickConnect;
				for (int i = 0; i < 2; i++)
				{
					MainThreadQueue.Invoke(() => item.PerformAction(item));
					Assert.True(asked.Wait(TimeSpan.FromSeconds(30)));
				}
			}));

			Assert.Equal(new[] { MsgResources.PleaseEnterAHostName, MsgResources.PleaseEnterAHostName }, alerts);
			Assert.Equal("127.0.0.1:2322", shown[1]);
			Assert.Contains("127.0.0.1:2322", servers[0]);
			Assert.Contains(" SHA256:", servers[0]);
			Assert.Contains("localhost:2322", servers[1]);
		}

		// Quick connect to the sshd, SSH, with the user name and password typed in the dialog: with no user name the session
		// shows the authentication error; with the user's, it logs in, and whoami prints the user.
		[Fact]
		public void QuickConnectSshLogsInWithTheTypedUserNameAndPassword()
		{
			string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;
			ProgramServices.SelectNewSQLiteSource();
			InitializeMainWindow();
			var users = new Queue<string>(new[] { string.Empty, Setting("USER", "rdmtest") });
			string shown = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
					shown = e.Alert.InformativeText;
				else if (Shown<QuickConnectViewController>(e) != null)
				{
					Type(e.Window.ContentView, UIResources.lblHost, Setting("HOST", "127.0.0.1") + ":" + Setting("PORT", "2322"));
					Descendants(e.Window.ContentView).OfType<NSPopUpButton>().Single().SelectItemWithTitle("SSH");
					Type(e.Window.ContentView, UIResources.lblUserName, users.Dequeue());
					Type(e.Window.ContentView, UIResources.lblPassword, Setting("PASSWORD", "rdm-Test-42"));
					Press(e, UIResources.butOk);
				}
				else if (Shown<ServerMismatchViewController>(e) != null)
					Press(e, UIResources.butResume);
			};
			var texts = new List<string>();
			WhileUserAnswers(user, () => RunAsUser(() =>
			{
				var item = (global::Client.ToolStripMenuItem)App.FrmMain.MainMenuManager.MnuQuickConnect;
				for (int i = 0; i < 2; i++, shown = null)
					texts.Add(SshTerminalTests.Whoami(() => { item.PerformAction(item); return (IDaldevelTerminalViewController)EmbeddedViewManager.CurrentEmbeddedView; }, () => shown));
			}));

			Assert.Contains(CompletionCode.AuthenticationFailed.ToString(), texts[0]);
			Assert.Contains(Setting("USER", "rdmtest") + "-in", texts[1]);
		}
	}
}
