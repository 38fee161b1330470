using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// A Telnet entry made in its editor, opened as the program opens it, on the telnetd that .ci/run starts on loopback (with login).
	public class TelnetTests : ProgramStateTest
	{
		static string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_" + name) ?? value;

		static bool WaitFor(Func<bool> condition)
		{
			for (var end = DateTime.UtcNow.AddSeconds(30); !condition(); Thread.Sleep(100))
			{
				if (DateTime.UtcNow > end)
					return false;
			}
			return true;
		}

		// Add entry > Telnet: the host, port, user name and password typed in the editor log in with no typing at the
		// login prompt.
		[Fact]
		public void TelnetEntryMadeInItsEditorLogsInAndShowsTheOutputOfACommand()
		{
			AddEntryKindTests.Add(AddEntryKindTests.Menu().MnuAddEntry, "Telnet", view =>
			{
				var editor = ProgramServices.Descendants(view).OfType<TelnetTerminalConnectionSettingsView>().Single();
				ProgramServices.Type(editor, UIResources.lblHost, "127.0.0.1");
				OverrideEditorTests.TypePort(editor, int.Parse(Setting("TELNET_PORT", "2323")));
				ProgramServices.Type(editor, UIResources.lblUserName, Setting("SSH_USER", "rdmtest"));
				var password = ProgramServices.Descendants(editor).OfType<global::Client.Controls.RDMPasswordTextField>().First();
				Assert.True(password.Editable && password.Enabled);
				password.TypeText(Setting("SSH_PASSWORD", "rdm-Test-42"));
			});
			var entry = DataSourceManager.DataSource.GetConnections().Single(c => c.ConnectionType == ConnectionType.Telnet);
			ProgramServices.RunAsUser(() =>
			{
				EmbeddedConnectionResult result = null;
				MainThreadQueue.Invoke(() => result = (EmbeddedConnectionResult)ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.Embedded)));
				var terminal = ((IDaldevelTerminalViewController)EmbeddedViewManager.GetEmbeddedView(result)).Terminal;
				Assert.True(WaitFor(() => terminal.IsConnected), terminal.TerminalControl.Text);
				// After the automatic login, the shell's prompt.
				Assert.True(WaitFor(() => terminal.TerminalControl.Text.TrimEnd().EndsWith("$")), terminal.TerminalControl.Text);

				terminal.TerminalControl.SendText("echo rdm-$((6*7))\r");
				Assert.True(WaitFor(() => terminal.TerminalControl.Text.Contains("rdm-42")), terminal.TerminalControl.Text);

				var disconnected = new ManualResetEventSlim();
				((BaseTerminal)terminal).Disconnected += (sender, e) => disconnected.Set();
				MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(result.EmbeddedContainer));
				Assert.True(disconnected.Wait(TimeSpan.FromSeconds(30)));
			});
		}
	}
}
