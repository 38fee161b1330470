using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// An SFTP entry opened as the program opens it, on the sshd that .ci/run starts on loopback (see SshTerminalTests).
	public class SftpTests
	{
		static string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;

		internal static bool WaitFor(Func<bool> condition)
		{
			for (var end = DateTime.UtcNow.AddSeconds(30); !condition(); Thread.Sleep(100))
			{
				if (DateTime.UtcNow > end)
					return false;
			}
			return true;
		}

		// A file transfer tab's remote list as it shows it: each row's cells (name, size).
		internal static string[][] RemoteRows(NSViewController explorer)
		{
			string[][] rows = null;
			MainThreadQueue.Invoke(() =>
			{
				var list = ProgramServices.Descendants(explorer.View).OfType<NSTableView>().Single();
				rows = Enumerable.Range(0, (int)list.RowCount).Select(r => list.GetRowView(r, false).Subviews.OfType<NSTableCellView>().Select(c => c.TextField.StringValue).ToArray()).ToArray();
			});
			return rows;
		}

		// The remote folder a file transfer tab shows in its path field.
		internal static string RemoteFolder(NSViewController explorer)
		{
			string folder = null;
			MainThreadQueue.Invoke(() => folder = ProgramServices.Descendants(explorer.View).OfType<NSTextField>().Single(f => f.PlaceholderString == "Remote path").StringValue);
			return folder;
		}

		// The user selects the remote file in the list and presses Download.
		internal static void Download(NSViewController explorer, string name)
		{
			var row = Array.FindIndex(RemoteRows(explorer), r => r[0] == name);
			MainThreadQueue.Invoke(() =>
			{
				ProgramServices.Descendants(explorer.View).OfType<NSTableView>().Single().SelectRow(row, false);
				ProgramServices.Descendants(explorer.View).OfType<NSButton>().Single(b => b.Title == "Download").PerformClick(null);
			});
		}

		[Fact]
		public void SftpEntryListsTheHomeFolderAndDownloadsAFile()
		{
			var user = Setting("USER", "rdmtest");
			var name = "rdm-sftp-" + Guid.NewGuid().ToString("N") + ".bin";
			var remote = Path.Combine("/home", user, name);
			var local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			var content = new byte[100000];
			new Random(42).NextBytes(content);
			File.WriteAllBytes(remote, content);
			Directory.CreateDirectory(local);

			// The server is new to the program: the user resumes on its key.
			EventHandler<ModalEventArgs> resume = (sender, e) =>
				e.Window?.ContentView?.Subviews.OfType<NSButton>().FirstOrDefault(b => b.Title == UIResources.butResume)?.PerformClick(null);
			NSApplication.ModalShown += resume;
			try
			{
				ProgramServices.RunAsUser(() =>
				{
					var entry = new Connection { ID = Guid.NewGuid(), Name = "sftp01", ConnectionType = ConnectionType.SFTP };
					entry.Ftp.Host = Setting("HOST", "127.0.0.1");
					entry.Ftp.Port = int.Parse(Setting("PORT", "2322"));
					entry.Ftp.UserName = user;
					entry.Ftp.Password = Setting("PASSWORD", "rdm-Test-42");
					entry.Ftp.LocalPath = local;

					EmbeddedConnectionResult result = null;
					MainThreadQueue.Invoke(() => result = (EmbeddedConnectionResult)ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.Embedded)));
					var explorer = (EmbeddedFtpNativeViewController)EmbeddedViewManager.GetEmbeddedView(result);

					Assert.True(WaitFor(() => RemoteRows(explorer).Any(r => r[0] == name)), RemoteFolder(explorer));
					Download(explorer, name);

					var path = Path.Combine(local, name);
					Assert.True(WaitFor(() => !result.EmbeddedContainer.IsProcessing && File.Exists(path)));
					Assert.Equal(content, File.ReadAllBytes(path));
					MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(result.EmbeddedContainer));
				});
			}
			finally
			{
				NSApplication.ModalShown -= resume;
				File.Delete(remote);
				Directory.Delete(local, true);
			}
		}
	}
}
