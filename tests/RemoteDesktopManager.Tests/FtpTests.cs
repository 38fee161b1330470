using System;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// An FTP entry opened as the program opens it, on the vsftpd that .ci/run starts on loopback (the SSH test user's account).
	public class FtpTests
	{
		static string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_" + name) ?? value;

		[Fact]
		public void FtpEntryListsTheHomeFolderAndDownloadsAFile()
		{
			var user = Setting("SSH_USER", "rdmtest");
			var name = "rdm-ftp-" + Guid.NewGuid().ToString("N") + ".bin";
			var remote = Path.Combine("/home", user, name);
			var local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			var content = new byte[100000];
			new Random(7).NextBytes(content);
			File.WriteAllBytes(remote, content);
			Directory.CreateDirectory(local);
			try
			{
				ProgramServices.RunAsUser(() =>
				{
					var entry = new Connection { ID = Guid.NewGuid(), Name = "ftp01", ConnectionType = ConnectionType.FTPNative };
					entry.Ftp.Host = "127.0.0.1";
					entry.Ftp.Port = int.Parse(Setting("FTP_PORT", "2121"));
					entry.Ftp.UserName = user;
					entry.Ftp.Password = Setting("SSH_PASSWORD", "rdm-Test-42");
					entry.Ftp.LocalPath = local;

					EmbeddedConnectionResult result = null;
					MainThreadQueue.Invoke(() => result = (EmbeddedConnectionResult)ConnectionManager.OpenConnection(entry, new OpenConnectionParameter(OpenConnectionMode.Embedded)));
					var explorer = (EmbeddedFtpNativeViewController)EmbeddedViewManager.GetEmbeddedView(result);

					Assert.True(SftpTests.WaitFor(() => SftpTests.RemoteRows(explorer).Any(r => r[0] == name)), SftpTests.RemoteFolder(explorer));
					SftpTests.Download(explorer, name);

					var path = Path.Combine(local, name);
					Assert.True(SftpTests.WaitFor(() => !result.EmbeddedContainer.IsProcessing && File.Exists(path) && new FileInfo(path).Length == content.Length));
					Assert.Equal(content, File.ReadAllBytes(path));
					MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(result.EmbeddedContainer));
				});
			}
			finally
			{
				File.Delete(remote);
				Directory.Delete(local, true);
			}
		}
	}
}
