using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// A built-in FTP entry made in its editor, opened in its tab, on the vsftpd that .ci/run starts on loopback (the SSH
	// test user's account).
	public class FtpTests : ProgramStateTest
	{
		static string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_" + name) ?? value;

		// Add entry > FTP: OK with no host is refused with the editor's message; the host, port, user name and password
		// typed then open the tab on the home folder, whose file is downloaded into the local folder typed in the tab.
		[Fact]
		public void FtpEntryMadeInItsEditorListsTheHomeFolderAndDownloadsAFile()
		{
			var user = Setting("SSH_USER", "rdmtest");
			var name = "rdm-ftp-" + Guid.NewGuid().ToString("N") + ".bin";
			var remote = Path.Combine("/home", user, name);
			var local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			var content = new byte[100000];
			new Random(7).NextBytes(content);
			File.WriteAllBytes(remote, content);
			Directory.CreateDirectory(local);
			var told = new List<string>();
			EventHandler<ModalEventArgs> seen = (sender, e) => told.Add(e.Alert?.MessageText);
			try
			{
				ProgramServices.WhileUserAnswers(seen, () => AddEntryKindTests.Add(AddEntryKindTests.Menu().MnuAddEntry, "FTP", view =>
				{
					var editor = ProgramServices.Descendants(view).OfType<FtpConnectionSettingsView>().Single();
					ProgramServices.Descendants(view).OfType<NSButton>().First(b => b.Title == UIResources.butOk && !b.Hidden).PerformClick(null);
					ProgramServices.Type(editor, UIResources.lblHost, "127.0.0.1");
					OverrideEditorTests.TypePort(editor, int.Parse(Setting("FTP_PORT", "2121")));
					ProgramServices.Type(editor, UIResources.lblUserName, user);
					ProgramServices.Descendants(editor).OfType<global::Client.Controls.RDMPasswordTextField>().First().TypeText(Setting("SSH_PASSWORD", "rdm-Test-42"));
				}));
				Assert.Equal(MsgResources.TheHostIsRequired, told.Single(m => m != null));
				var entry = DataSourceManager.DataSource.GetConnections().Single(c => c.ConnectionType == ConnectionType.FTPNative);

				ProgramServices.RunAsUser(() =>
				{
					var explorer = FileBrowserTests.OpenInTab<EmbeddedFtpNativeViewController>(entry);
					Assert.True(SftpTests.WaitFor(() => SftpTests.RemoteRows(explorer).Any(r => r[0] == name)), SftpTests.RemoteFolder(explorer));
					Assert.Equal(Path.Combine("/home", user), SftpTests.RemoteFolder(explorer));
					MainThreadQueue.Invoke(() => ProgramServices.Type(explorer.View, "Local folder", local));
					SftpTests.Download(explorer, name);

					var path = Path.Combine(local, name);
					Assert.True(SftpTests.WaitFor(() => !explorer.EmbeddedContainer.IsProcessing && File.Exists(path) && new FileInfo(path).Length == content.Length));
					Assert.Equal(content, File.ReadAllBytes(path));
					MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(explorer.EmbeddedContainer));
				});
			}
			finally
			{
				File.Delete(remote);
				Directory.Delete(local, true);
			}
		}

		// Add entry > FTP (FileZilla), host and user name typed, OK: opened, the entry hands its address to the FileZilla
		// installed; where FileZilla is not installed, the user is told so.
		[Fact]
		public void FileZillaEntryMadeInItsEditorOpensFileZillaOnItsAddress()
		{
			AddEntryKindTests.Add(AddEntryKindTests.Menu().MnuAddEntry, "FTP (FileZilla)", view =>
			{
				ProgramServices.Type(view, UIResources.lblHost, "127.0.0.1");
				ProgramServices.Type(view, UIResources.lblUserName, "rdmtest");
			});
			var entry = DataSourceManager.DataSource.GetConnections().Single(c => c.ConnectionType == ConnectionType.FTP);

			Assert.Equal("ftp://rdmtest@127.0.0.1\n", VpnAddOnTests.Installed("FileZilla", () => OpenFromMenu.Open(entry), "filezilla"));
			Assert.Equal(new[] { string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "FileZilla") }, VpnAddOnTests.Alerts(() => OpenFromMenu.Open(entry)));
		}
	}
}
