using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// Entries of the file browser and embedded session families opened from the entry menu (OpenFromMenu): each opens
	// its view in a tab of the main window, which does the type's work (on the loopback sshd of SshTerminalTests).
	public class FileBrowserTests : ProgramStateTest
	{
		static string Setting(string name, string value) => Environment.GetEnvironmentVariable("RDM_TEST_SSH_" + name) ?? value;

		// Opens the entry from the entry menu on the main thread and gives the view controller of the tab it opened,
		// asserting the tab shows the entry's name and the controller's view.
		internal static T OpenInTab<T>(Connection entry) where T : NSViewController
		{
			T controller = null;
			MainThreadQueue.Invoke(() =>
			{
				OpenFromMenu.Open(entry);
				controller = Assert.IsType<T>(EmbeddedViewManager.GetEmbeddedView(entry));
				var tab = MainForm.Instance.TabView.Selected;
				Assert.Equal(new object[] { entry.Name, controller.View }, new object[] { tab.Label, tab.View });
			});
			return controller;
		}

		static void Close(IEmbeddedView view) => MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(view.EmbeddedContainer));

		// The user resumes on the key of a server new to the program.
		static readonly EventHandler<ModalEventArgs> resume = (sender, e) =>
			e.Window?.ContentView?.Subviews.OfType<NSButton>().FirstOrDefault(b => b.Title == UIResources.butResume)?.PerformClick(null);

		// An SCP entry: its tab lists the user's home folder on the server.
		[Fact]
		public void ScpEntryListsTheHomeFolder()
		{
			var user = Setting("USER", "rdmtest");
			var name = "rdm-scp " + Guid.NewGuid().ToString("N");
			var remote = Path.Combine("/home", user, name);
			File.WriteAllText(remote, "scp");
			NSApplication.ModalShown += resume;
			try
			{
				ProgramServices.RunAsUser(() =>
				{
					var entry = new Connection { ID = Guid.NewGuid(), Name = "scp01", ConnectionType = ConnectionType.SCP };
					entry.Scp.Host = Setting("HOST", "127.0.0.1");
					entry.Scp.Port = int.Parse(Setting("PORT", "2322"));
					entry.Scp.UserName = user;
					entry.Scp.Password = Setting("PASSWORD", "rdm-Test-42");

					var explorer = OpenInTab<EmbeddedFtpNativeViewController>(entry);

					Assert.True(SftpTests.WaitFor(() => SftpTests.RemoteRows(explorer).Any(r => r.SequenceEqual(new[] { name, "3" }))), SftpTests.RemoteFolder(explorer));
					Assert.Equal(Path.Combine("/home", user), SftpTests.RemoteFolder(explorer));
					Close(explorer);
				});
			}
			finally
			{
				NSApplication.ModalShown -= resume;
				File.Delete(remote);
			}
		}

		// An SSH tunnel entry: its tab connects to the server, shows it connected, and forwards the local port it shows (here to the sshd
		// itself, whose banner comes back through the tunnel).
		[Fact]
		public void SshTunnelEntryForwardsItsLocalPort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var localPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			NSApplication.ModalShown += resume;
			try
			{
				ProgramServices.RunAsUser(() =>
				{
					var entry = new Connection { ID = Guid.NewGuid(), Name = "tunnel01", ConnectionType = ConnectionType.SSHTunnel };
					entry.Terminal.Host = Setting("HOST", "127.0.0.1");
					entry.Terminal.HostPort = int.Parse(Setting("PORT", "2322"));
					entry.Terminal.Username = Setting("USER", "rdmtest");
					entry.Terminal.Password = Setting("PASSWORD", "rdm-Test-42");
					entry.Terminal.PortForwards = new[] { new PortForward { Mode = PortForwardMode.Local, Source = "127.0.0.1", SourcePort = localPort, Destination = entry.Terminal.Host, DestinationPort = entry.Terminal.HostPort } };

					var tunnel = OpenInTab<EmbeddedSshTerminalTunnelViewController>(entry);

					Assert.True(SftpTests.WaitFor(() => tunnel.Terminal.IsConnected));
					Assert.True(SftpTests.WaitFor(() => ProgramServices.Descendants(tunnel.View).OfType<NSTextField>().Any(f => f.StringValue == UIResources.lblConnectionStatusConnected)));
					Assert.Equal(localPort.ToString(), ProgramServices.Descendants(tunnel.View).OfType<NSTextField>().Single(f => f.PlaceholderString == UIResources.lblSourcePort).StringValue);
					using (var client = new TcpClient("127.0.0.1", localPort) { ReceiveTimeout = 30000 })
						Assert.StartsWith("SSH-2.0-", new StreamReader(client.GetStream()).ReadLine());
					Close(tunnel);
				});
			}
			finally
			{
				NSApplication.ModalShown -= resume;
			}
		}

		// A TFTP entry: the Download of its tab asks the entry's host for the remote file typed and saves what comes
		// back in the local folder typed (a folder that does not exist is refused with a message); its Upload sends the
		// local file typed. No TFTP server is
		// installed: the test answers the request with one data block.
		[Fact]
		public void TftpEntryDownloadsTheTypedFile()
		{
			var local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(local);
			string told = null;
			using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				try
				{
					ProgramServices.WhileUserAnswers((sender, e) => told = e.Alert?.MessageText, () => ProgramServices.RunAsUser(() =>
					{
						var entry = new Connection { ID = Guid.NewGuid(), Name = "tftp01", ConnectionType = ConnectionType.TFTP };
						entry.Ftp.Host = "127.0.0.1";
						entry.Ftp.Port = ((IPEndPoint)server.Client.LocalEndPoint).Port;

						var tftp = OpenInTab<EmbeddedNativeTftpViewController>(entry);
						MainThreadQueue.Invoke(() =>
						{
							var download = ProgramServices.Descendants(tftp.View).OfType<NSButton>().Single(b => b.Title == UIResources.butDownload);
							ProgramServices.Type(tftp.View, UIResources.lblRemoteFile, "boot/rdm.cfg");
							ProgramServices.Type(tftp.View, UIResources.lblLocalFolder, local + "-missing");
							download.PerformClick(null);
							ProgramServices.Type(tftp.View, UIResources.lblLocalFolder, local);
							download.PerformClick(null);
						});

						server.Client.ReceiveTimeout = 30000;
						var client = new IPEndPoint(IPAddress.Any, 0);
						Assert.Equal("\0\u0001boot/rdm.cfg\0octet\0", Encoding.ASCII.GetString(server.Receive(ref client)));
						var data = new byte[] { 0, 3, 0, 1 }.Concat(Encoding.ASCII.GetBytes("tftp content")).ToArray();
						server.Send(data, data.Length, client);

						var path = Path.Combine(local, "rdm.cfg");
						Assert.True(SftpTests.WaitFor(() => File.Exists(path)));
						Assert.Equal("tftp content", File.ReadAllText(path));

						// the user sends that file back: its write request reaches the server
						MainThreadQueue.Invoke(() =>
						{
							ProgramServices.Type(tftp.View, UIResources.lblLocalFile, path);
							ProgramServices.Descendants(tftp.View).OfType<NSButton>().Single(b => b.Title == UIResources.butUpload).PerformClick(null);
						});
						var request = server.Receive(ref client);
						while (request[1] == 4) // the download's last acknowledgement
							request = server.Receive(ref client);
						Assert.Equal("\0\u0002rdm.cfg\0octet\0", Encoding.ASCII.GetString(request));
						Close(tftp);
					}));
				}
				finally
				{
					Directory.Delete(local, true);
				}
			}
			Assert.Equal(string.Format(MsgResources.XIsNotAValidDirectory, local + "-missing"), told);
		}

		// A file explorer entry (the Windows Explorer add-on): its path field offers the user's folders; its tab goes to the
		// folder whose path the user types, whose grid lists its files, folders first; a double-click with no file selected
		// does nothing, on a folder goes into it, where the file copied from the grid's menu is pasted; Back goes to the
		// folder above it, Forward back to it.
		[Fact]
		public void FileExplorerEntryGoesToTheTypedFolder()
		{
			var folder = Path.Combine("/var/tmp", "rdm-" + Guid.NewGuid().ToString("N"), "sub"); // a folder few others change while the test runs
			var parent = Path.GetDirectoryName(folder);
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(parent, "a.txt"), string.Empty);
			try
			{
				ProgramServices.RunAsUser(() =>
				{
					var entry = new Connection { ID = Guid.NewGuid(), Name = "files", ConnectionType = ConnectionType.AddOn, ConnectionSubType = new Guid(global::RemoteDesktopManager.AddOn.WindowsExplorerAddOn.ADDON_ID).ToString(), OpenEmbedded = true };
					var explorer = OpenInTab<EmbeddedFileExplorerViewController>(entry);
					var shown = new System.Collections.Generic.List<string>();
					string[] offered = null, listed = null, pasted = null;
					MainThreadQueue.Invoke(() =>
					{
						var views = ProgramServices.Descendants(explorer.View).ToList();
						var grid = views.OfType<NSCollectionView>().Single();
						Action show = () => shown.Add(views.OfType<NSTextField>().Single(f => f.PlaceholderString == UIResources.lblPath).StringValue);
						ProgramServices.Type(explorer.View, UIResources.lblPath, parent);
						offered = views.OfType<NSComboBox>().Single().Values.Select(v => v.ToString()).ToArray();
						Func<string[]> names = () => grid.Content.Cast<global::Client.PathNode>().Select(n => n.RealName).ToArray();
						Action<string> choose = title => { grid.Menu.Update(); grid.Menu.Items.Single(m => m.Title == title).PerformAction(); };
						Action<NSIndexSet> doubleClick = rows =>
						{
							grid.SelectionIndexes = rows;
							grid.MouseDown(NSEvent.MouseEvent(NSEventType.LeftMouseDown, default, 0, 0, 0, null, 0, 2, 1));
							show();
						};
						listed = names();
						doubleClick(new NSIndexSet());
						grid.SelectionIndexes = new NSIndexSet(1u);
						choose(UIResources.mnuCopy);
						doubleClick(new NSIndexSet(0u));
						choose(UIResources.mnuPaste);
						pasted = names();
						foreach (var title in new[] { UIResources.butBack, UIResources.butForward })
						{
							views.OfType<NSButton>().Single(b => b.Title == title).PerformClick(null);
							show();
						}
					});
					Assert.Contains(offered, p => p.EndsWith("/Downloads"));
					Assert.Equal(new[] { "sub", "a.txt" }, listed);
					Assert.Equal(new[] { parent, folder, parent, folder }, shown);
					Assert.Equal(new[] { "a.txt" }, pasted);
					Close(explorer);
				});
			}
			finally
			{
				Directory.Delete(parent, true);
			}
		}

		// An S3 entry without its access keys: the user is told they are needed and no tab opens (with them, the tab
		// lists the buckets of Amazon's servers, which a test does not reach).
		[Fact]
		public void S3EntryWithoutAccessKeysTellsTheUser()
		{
			string told = null;
			EventHandler<ModalEventArgs> seen = (sender, e) => told = e.Alert?.MessageText + e.Alert?.InformativeText;
			NSApplication.ModalShown += seen;
			try
			{
				var entry = new Connection { ID = Guid.NewGuid(), Name = "s3", ConnectionType = ConnectionType.S3 };
				entry.S3.AccessKeyId = "AKIA-RDM-TEST";
				OpenFromMenu.Open(entry);

				Assert.Null(EmbeddedViewManager.GetEmbeddedView(entry));
			}
			finally
			{
				NSApplication.ModalShown -= seen;
			}
			Assert.Contains("secret access key are required", told);
		}

		// A OneDrive entry not signed in yet: its tab asks the user to sign in, whose button opens Microsoft's sign-in
		// page in the browser.
		[Fact]
		public void OneDriveEntryAsksToSignIn()
		{
			EventHandler<ModalEventArgs> signIn = (sender, e) =>
				ProgramServices.Descendants(e.Window.ContentView).OfType<NSButton>().Single(b => b.Title == UIResources.butOneDriveSignIn).PerformClick(null);
			var entry = new Connection { ID = Guid.NewGuid(), Name = "onedrive", ConnectionType = ConnectionType.OneDrive };
			NSApplication.ModalShown += signIn;
			string launched;
			try
			{
				launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(entry), "xdg-open");
			}
			finally
			{
				NSApplication.ModalShown -= signIn;
			}

			Assert.StartsWith("xdg-open\nhttps://login.", launched);
			Assert.Contains("response_type=code", launched);
			EmbeddedViewManager.Close(Assert.IsType<EmbeddedOneDriveViewController>(EmbeddedViewManager.GetEmbeddedView(entry)).EmbeddedContainer);
		}

		// A Google Drive entry not signed in yet: the user is told the account is not validated and no tab opens.
		[Fact]
		public void GoogleDriveEntryNotSignedInTellsTheUser()
		{
			string told = null;
			EventHandler<ModalEventArgs> seen = (sender, e) => told = e.Alert?.MessageText + e.Alert?.InformativeText;
			NSApplication.ModalShown += seen;
			try
			{
				var entry = new Connection { ID = Guid.NewGuid(), Name = "gdrive", ConnectionType = ConnectionType.GoogleDrive };
				OpenFromMenu.Open(entry);

				Assert.Null(EmbeddedViewManager.GetEmbeddedView(entry));
			}
			finally
			{
				NSApplication.ModalShown -= seen;
			}
			Assert.StartsWith(MsgResources.TheAccountNotValidatedYet, told);
		}

		// An FTP entry for FileZilla, its user name typed in its editor: the connector starts the FileZilla installed in the
		// user's Applications folder (here a script that writes its arguments) with the entry's address.
		[Fact]
		public void FtpEntryStartsFileZillaOnItsAddress()
		{
			var home = Environment.GetEnvironmentVariable("HOME");
			var fakeHome = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N"));
			var program = Path.Combine(fakeHome, "Applications", "FileZilla.app", "Contents", "MacOS", "filezilla");
			var output = Path.Combine(fakeHome, "launched");
			Directory.CreateDirectory(Path.GetDirectoryName(program));
			File.WriteAllText(program, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"" + output + ".part\" && mv \"" + output + ".part\" \"" + output + "\"\n");
			Process.Start(new ProcessStartInfo("chmod", "+x \"" + program + "\"") { UseShellExecute = false }).WaitForExit();
			Environment.SetEnvironmentVariable("HOME", fakeHome);
			try
			{
				var entry = new Connection { ID = Guid.NewGuid(), Name = "files", ConnectionType = ConnectionType.FTP };
				entry.Ftp.Application = FtpApplication.Filezilla;
				entry.Ftp.Protocol = FtpProtocol.sftp;
				entry.Ftp.Host = "files.example";
				entry.Ftp.Password = "s3cret";
				entry.Ftp.Directory = "pub";
				OpenFromMenu.Open(EditorTests.Edit<FtpConnectionSettingsViewController>(entry, editor => ProgramServices.Type(editor.View, UIResources.lblUserName, "admin")));

				for (var i = 0; i < 100 && !File.Exists(output); i++)
					Thread.Sleep(100);
				Assert.Equal("sftp://admin:s3cret@files.example/pub\n", File.ReadAllText(output));
			}
			finally
			{
				Environment.SetEnvironmentVariable("HOME", home);
				Directory.Delete(fakeHome, true);
			}
		}
	}
}
