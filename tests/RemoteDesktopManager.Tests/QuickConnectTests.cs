using System;
using System.Linq;
using System.Threading;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager;
using Xunit;
using static RemoteDesktopManager.Tests.ProgramServices;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// Quick connect from the main menu.
	public class QuickConnectTests : ProgramStateTest
	{
		static T Shown<T>(ModalEventArgs e) where T : class =>
			e.Window == null ? null : Descendants(e.Window.ContentView).Select(v => v.NextResponder).OfType<T>().FirstOrDefault();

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
