using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppKit;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// An SSH shell entry opened as the program opens it, on the sshd that .ci/run starts on loopback.
	public class SshTerminalTests
	{
		static string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;

		internal static Connection Entry(string password) => new Connection
		{
			ID = Guid.NewGuid(),
			Name = "ssh01",
			ConnectionType = ConnectionType.SSHShell,
			Terminal = new TerminalConnection
			{
				Host = Setting("HOST", "127.0.0.1"),
				HostPort = int.Parse(Setting("PORT", "2322")),
				Username = Setting("USER", "rdmtest"),
				Password = password,
				AlwaysAcceptFingerprint = true,
			},
		};

		// Opens the entry (double-click: the embedded SSH terminal in a tab) and gives its terminal.
		static IDaldevelTerminal Open(Connection entry, out EmbeddedConnectionResult result)
		{
			EmbeddedConnectionResult opened = null;
			MainThreadQueue.Invoke(() => opened = (EmbeddedConnectionResult)ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.Embedded)));
			result = opened;
			return ((IDaldevelTerminalViewController)EmbeddedViewManager.GetEmbeddedView(opened)).Terminal;
		}

		static bool WaitFor(Func<bool> condition)
		{
			for (var end = DateTime.UtcNow.AddSeconds(30); !condition(); Thread.Sleep(100))
			{
				if (DateTime.UtcNow > end)
					return false;
			}
			return true;
		}

		// The terminal opened (on the main thread) logs in, and the user has it print whoami's answer: the text it shows
		// then, else that of the alert shown first. Its tab is closed.
		internal static string Whoami(Func<IDaldevelTerminalViewController> open, Func<string> alert)
		{
			IDaldevelTerminalViewController view = null;
			MainThreadQueue.Invoke(() => view = open());
			WaitFor(() => alert() != null || view.Terminal.IsConnected);
			if (alert() == null)
				view.Terminal.TerminalControl.SendText("echo $(whoami)-in\r");
			WaitFor(() => alert() != null || view.Terminal.TerminalControl.Text.Contains(Setting("USER", "rdmtest") + "-in"));
			MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(((IEmbeddedView)view).EmbeddedContainer));
			return alert() ?? view.Terminal.TerminalControl.Text;
		}

		[Fact]
		public void SshShellEntryShowsTheOutputOfACommand()
		{
			ProgramServices.RunAsUser(() =>
			{
				var terminal = Open(Entry(Setting("PASSWORD", "rdm-Test-42")), out var result);
				Assert.True(WaitFor(() => terminal.IsConnected), terminal.TerminalControl.Text);

				terminal.TerminalControl.SendText("echo rdm-$((6*7))\r");

				Assert.True(WaitFor(() => terminal.TerminalControl.Text.Contains("rdm-42")), terminal.TerminalControl.Text);

				var disconnected = new ManualResetEventSlim();
				((BaseTerminal)terminal).Disconnected += (sender, e) => disconnected.Set();
				MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(result.EmbeddedContainer));
				Assert.True(disconnected.Wait(TimeSpan.FromSeconds(30)));
			});
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			string shown = null;
			EventHandler<ModalEventArgs> handler = (sender, e) => shown = e.Alert?.InformativeText;
			ProgramServices.WhileUserAnswers(handler, () =>
			{
				ProgramServices.RunAsUser(() =>
				{
					var terminal = Open(Entry("not-the-password"), out _);
					Assert.True(WaitFor(() => shown != null));
					Assert.False(terminal.IsConnected);
				});
			});
			Assert.Contains(CompletionCode.AuthenticationFailed.ToString(), shown);
		}
	}
}
