using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// VPN entries and the VPN an entry opens before its session; add-on sessions; the external programs the remote
	// control entries hand on to.
	public class VpnAddOnTests : ProgramStateTest
	{
		const string OpenVpnAddOn = global::RemoteDesktopManager.AddOn.OpenVPNAddOn.ADDON_ID;

		// The messages of the modal windows shown while the action runs (null: not an alert); the user answers Yes (else
		// the alert is cancelled) and acts in a window (window); alerts shown from other threads are awaited until there
		// are count of them, 10 s at most.
		internal static List<string> Alerts(Action action, bool yes = false) => Alerts(action, null, yes);

		static List<string> Alerts(Action action, Action<NSWindow> window, bool yes = false, int count = 0)
		{
			var alerts = new List<string>();
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				alerts.Add(e.Alert?.MessageText);
				if (e.Alert == null)
					window?.Invoke(e.Window);
				var index = Array.FindIndex(e.Alert?.Buttons ?? new NSButton[0], b => b.Title == UIResources.butYes);
				if (yes && index >= 0)
					e.Result = 1000 + index;
			};
			ProgramServices.WhileUserAnswers(user, () =>
			{
				action();
				for (var i = 0; i < 100 && alerts.Count < count; i++, System.Threading.Thread.Sleep(100))
					Foundation.MainThreadQueue.RunPending(); // what the other threads hand to the main thread
			});
			return alerts;
		}

		// What the action hands to the application of the Mac named: a bundle of it in ~/Applications (HOME a new folder)
		// whose program (named as the application unless named) writes its arguments (one a line) to a file; waits 10 s at
		// most for it to run.
		internal static string Installed(string application, Action action, string name = null)
		{
			var home = Environment.GetEnvironmentVariable("HOME");
			var dir = Path.Combine(Path.GetTempPath(), "rdm-home-" + Guid.NewGuid().ToString("N"));
			var program = Path.Combine(dir, "Applications", application + ".app", "Contents", "MacOS", name ?? application);
			Directory.CreateDirectory(Path.GetDirectoryName(program));
			File.WriteAllText(program, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"" + dir + "/part\" && mv \"" + dir + "/part\" \"" + dir + "/launched\"\n");
			System.Diagnostics.Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();
			Environment.SetEnvironmentVariable("HOME", dir);
			try
			{
				action();
				for (var i = 0; i < 100 && !File.Exists(dir + "/launched"); i++)
					System.Threading.Thread.Sleep(100);
				return File.Exists(dir + "/launched") ? File.ReadAllText(dir + "/launched") : null;
			}
			finally
			{
				Environment.SetEnvironmentVariable("HOME", home);
				Directory.Delete(dir, true);
			}
		}

		// A web entry whose VPN (opened before the page) is the OpenVPN add-on's.
		static Connection WebEntryBehindVpn() => new Connection { ID = Guid.NewGuid(), Name = "intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/", VPN = { Enabled = true, Application = VPNApplication.OpenVPNConnect, ApplicationSubType = OpenVpnAddOn } };

		// A VPN entry of the OpenVPN add-on: openvpn runs on the client configuration the add-on writes from the
		// add-on's settings the entry holds.
		[Fact]
		public void OpenVpnEntryRunsOpenvpnOnItsConfigurationFile()
		{
			var settings = new global::RemoteDesktopManager.AddOn.OpenVPNConfiguration { HostConfigurations = { new global::RemoteDesktopManager.AddOn.OpenVPNConnection("vpn01.example", 1194) } };
			string launched = null;
			var alerts = Alerts(() => launched = OpenFromMenu.Launched(() => OpenFromMenu.Open(new Connection { ID = Guid.NewGuid(), Name = "office", ConnectionType = ConnectionType.VPN, VPN = { Application = VPNApplication.OpenVPNConnect, ApplicationSubType = OpenVpnAddOn, AddOnProperties = settings.ToXml() } }), "openvpn"));

			Assert.Empty(alerts);
			var args = launched.Split('\n');
			Assert.Equal(new[] { "openvpn", "--config" }, args.Take(2));
			Assert.Equal(new[] { "client", "remote vpn01.example 1194" }, File.ReadLines(args[2]).Take(2));
		}

		// The VPN of the entry runs before its session opens.
		[Fact]
		public void EntryOpensItsVpnBeforeItsSession()
		{
			string page = null;
			var vpn = OpenFromMenu.Launched(() => page = OpenFromMenu.Launched(() => OpenFromMenu.Open(WebEntryBehindVpn()), "xdg-open"), "openvpn");

			Assert.StartsWith("openvpn\n--config\n", vpn);
			Assert.Equal("xdg-open\nhttps://intranet.example/\n", page);
		}

		// A command line entry whose VPN is the OpenVPN add-on's (the VPN settings given: entries with the same share one VPN).
		static Connection CommandLineEntryBehindVpn(VPNCloseMode mode, string settings = "") => new Connection { ID = Guid.NewGuid(), Name = "backup", ConnectionType = ConnectionType.CommandLine, CommandLine = "/usr/bin/rsync -a /home /backup", VPN = { Enabled = true, CloseMode = mode, Application = VPNApplication.OpenVPNConnect, ApplicationSubType = OpenVpnAddOn, AddOnProperties = settings } };

		// The action runs with openvpn (each run adds a line to the file "vpn" of the folder handed to the action) and
		// osascript (the command line entries' sessions) on PATH; both keep running, osascript until the file "end" is made.
		internal static void WithPrograms(Action<string> action)
		{
			var dir = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "openvpn"), "#!/bin/sh\necho >> \"" + dir + "/vpn\"\nexec sleep 30\n");
			File.WriteAllText(Path.Combine(dir, "osascript"), "#!/bin/sh\nfor i in $(seq 300); do [ -e \"" + dir + "/end\" ] && exit; sleep 0.1; done\n");
			System.Diagnostics.Process.Start("chmod", "+x " + dir + "/openvpn " + dir + "/osascript").WaitForExit();
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
			try
			{
				action(dir);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(dir, true);
			}
		}

		// Close chosen in the entry menu on the entry; waits 3 s at most for the VPN of the entry to close.
		static void CloseFromMenu(Connection entry, Connection vpnOf)
		{
			var menu = new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(entry) };
			menu.MnuClose.PerformAction(menu.MnuClose);
			for (var i = 0; i < 30 && VPNManager.IsOpened(vpnOf); i++)
				System.Threading.Thread.Sleep(100);
		}

		// A command line entry with a VPN is opened, then closed with Close in the entry menu: its session ends, and its
		// VPN (openvpn) with it unless the VPN is to stay open.
		[Theory, InlineData(VPNCloseMode.Default), InlineData(VPNCloseMode.AtClose)]
		public void VpnClosesWithTheSessionOfItsEntry(VPNCloseMode mode)
		{
			var entry = CommandLineEntryBehindVpn(mode);
			WithPrograms(dir =>
			{
				try
				{
					OpenFromMenu.Open(entry);
					Assert.True(OpenedConnectionManager.IsOpened(entry) && VPNManager.IsOpened(entry));

					CloseFromMenu(entry, entry);

					Assert.False(OpenedConnectionManager.IsOpened(entry));
					Assert.Equal(mode == VPNCloseMode.AtClose, VPNManager.IsOpened(entry));
				}
				finally
				{
					VPNManager.CloseVPN(entry, true);
				}
			});
		}

		// Two entries with the same VPN share one openvpn: closing the session of one from the entry menu keeps the VPN for
		// the other; when the other's program ends on its own, the VPN closes with it.
		[Fact]
		public void SharedVpnClosesWithTheLastSessionThatNeedsIt()
		{
			var settings = new global::RemoteDesktopManager.AddOn.OpenVPNConfiguration { Name = "vpn" + Guid.NewGuid().ToString("N") }.ToXml();
			var first = CommandLineEntryBehindVpn(VPNCloseMode.Default, settings);
			var second = CommandLineEntryBehindVpn(VPNCloseMode.Default, settings);
			WithPrograms(dir =>
			{
				try
				{
					OpenFromMenu.Open(first);
					OpenFromMenu.Open(second);
					CloseFromMenu(first, second);
					Assert.True(OpenedConnectionManager.IsOpened(second) && VPNManager.IsOpened(second));

					File.WriteAllText(Path.Combine(dir, "end"), "");
					for (var i = 0; i < 50 && VPNManager.IsOpened(second); i++)
						System.Threading.Thread.Sleep(100);

					Assert.False(VPNManager.IsOpened(second));
					Assert.Single(File.ReadAllLines(Path.Combine(dir, "vpn")));
				}
				finally
				{
					VPNManager.CloseVPN(first, true);
				}
			});
		}

		// openvpn is not installed: the user is told so, then asked whether to go on without the VPN; No leaves the
		// page unopened, Yes opens it.
		[Theory, InlineData(false), InlineData(true)]
		public void EntryWhoseVpnFailsAsksWhetherToGoOn(bool yes)
		{
			string page = null;
			var alerts = Alerts(() => page = OpenFromMenu.Launched(() => OpenFromMenu.Open(WebEntryBehindVpn()), "xdg-open"), yes);

			Assert.Equal(new[] { "OpenVPN is not installed (openvpn was not found).", MsgResources.UnableToOpenCommunicationSessionContinue }, alerts);
			Assert.Equal(yes ? "xdg-open\nhttps://intranet.example/\n" : null, page);
		}

		// The SonicWall VPN editor shows the entry's password in its password field and saves the server given.
		[Fact]
		public void SonicWallVpnEditorShowsThePasswordAndSavesTheServer()
		{
			string shown = null;
			var saved = EditorTests.Edit<SonicWallVPNSettingsViewController>(new Connection { ID = Guid.NewGuid(), Name = "vpn01", ConnectionType = ConnectionType.VPN, VPN = { Application = VPNApplication.SonicWall, SonicPassword = "S0nic!" } },
				editor =>
				{
					shown = ProgramServices.Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue;
					editor.ConnectionModel.VPN.SonicServer = "sonic02.example";
				});

			Assert.Equal("S0nic! sonic02.example S0nic!", shown + " " + saved.VPN.SonicServer + " " + saved.VPN.SonicPassword);
		}

		// An entry of the SecureCRT add-on: SecureCRT gets the session, user and password the add-on's settings hold;
		// where it is not installed, the user is told so.
		[Fact]
		public void SecureCrtAddOnEntryHandsItsSessionToSecureCrt()
		{
			var settings = new global::RemoteDesktopManager.AddOn.SecureCRTConfiguration { SessionName = "srv01", UserName = "admin", Password = "p w" };
			var entry = new Connection { ID = Guid.NewGuid(), Name = "crt", ConnectionType = ConnectionType.AddOn, ConnectionSubType = new Guid(global::RemoteDesktopManager.AddOn.SecureCRTAddOn.ADDON_ID).ToString() };
			entry.AddOn.Properties = settings.ToXml();

			Assert.Equal("-e\n--session-name\nsrv01\n--user\nadmin\n--pass\np w\n", Installed("SecureCRT", () => OpenFromMenu.Open(entry)));
			Assert.Equal(new[] { string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "SecureCRT") }, Alerts(() => OpenFromMenu.Open(entry)));
		}

		// An entry of the file explorer add-on, opened embedded, opens in a tab: the explorer goes to the folder of the
		// add-on's settings.
		[Fact]
		public void FileExplorerAddOnEntryShowsItsFolder()
		{
			var folder = Path.Combine(Path.GetTempPath(), "rdm-explorer-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			var entry = new Connection { ID = Guid.NewGuid(), Name = "files", OpenEmbedded = true, ConnectionType = ConnectionType.AddOn, ConnectionSubType = new Guid(global::RemoteDesktopManager.AddOn.WindowsExplorerAddOn.ADDON_ID).ToString() };
			entry.AddOn.Properties = new WindowsExplorerConfiguration { Folder = folder }.ToXml();

			var alerts = Alerts(() => OpenFromMenu.Open(entry));

			var explorer = Assert.IsType<EmbeddedFileExplorerViewController>(EmbeddedViewManager.GetEmbeddedView(entry));
			Assert.Empty(alerts);
			Assert.Equal(folder, explorer.ValueForKey(new Foundation.NSString("treePath")).ToString());
			Directory.Delete(folder);
		}

		// An RDP entry opened embedded needs OS X Mountain Lion or later (the kernel's major version tells it; here it
		// reads as older): the user is warned and no tab opens.
		[Fact]
		public void EmbeddedRdpEntryOnAnOlderSystemWarnsTheUser()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "rdp01", OpenEmbedded = true, ConnectionType = ConnectionType.RDPConfigured, Host = "rdp01.example" };

			Assert.Equal(new[] { MsgResources.MacOSXLionDoesntSupportEmbeddedRDPConnection }, Alerts(() => OpenFromMenu.Open(entry)));
			Assert.Null(EmbeddedViewManager.GetEmbeddedView(entry));
		}

		// A Hyper-V entry opens a tab on its host and virtual machine.
		[Fact]
		public void HyperVEntryOpensATabOnItsMachine()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "hv01", ConnectionType = ConnectionType.HyperV, HyperV = { Host = "hv01.example", MachineName = "vm02" } };

			Assert.Empty(Alerts(() => OpenFromMenu.Open(entry)));
			var tab = Assert.IsType<EmbeddedHyperVVirtualMachinesViewController>(EmbeddedViewManager.GetEmbeddedView(entry));
			Assert.Equal("Host: hv01.example\nVirtual machine: vm02\n", ProgramServices.Descendants(tab.View).OfType<NSTextView>().Single().Value);
		}

		// A VMware dashboard entry without credentials asks for them in a login sheet, where the user types them, then
		// opens its tab and loads the virtual machines from the server (no vSphere client here: the user is told they
		// could not be loaded); the user ticks the tab's Auto refresh box.
		[Fact]
		public void VmwareDashboardAsksForCredentialsThenLoadsTheMachines()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "esx", ConnectionType = ConnectionType.VMWare, VMWare = { Server = "127.0.0.1" } };
			var autoRefresh = OptionManager.Options.AutoRefreshVMwareHostSystem;
			var alerts = Alerts(() => OpenFromMenu.Open(entry), window =>
			{
				ProgramServices.Type(window.ContentView, UIResources.lblUserName, "root");
				ProgramServices.Type(window.ContentView, UIResources.lblPassword, "vm!");
				window.ContentView.Subviews.OfType<NSButton>().First(b => b.Title == UIResources.butOk).PerformClick(null);
			}, count: 2);

			var tab = Assert.IsType<EmbeddedVMwareConsoleViewController>(EmbeddedViewManager.GetEmbeddedView(entry));
			Assert.Equal(new[] { null, MsgResources.CouldNotLoadVirtualMachines }, alerts);
			Assert.Equal("root:vm!", tab.Connection.VMWare.UserName + ":" + tab.Connection.VMWare.Password);
			var autoRefreshBox = ProgramServices.Descendants(tab.View).OfType<NSButton>().Single(b => b.Title == UIResources.lblAutoRefresh);
			autoRefreshBox.PerformClick(null);
			Assert.NotEqual(autoRefresh, OptionManager.Options.AutoRefreshVMwareHostSystem);
			// unticked again, so that its timer does not load the machines during the next tests
			autoRefreshBox.PerformClick(null);
		}
	}
}
