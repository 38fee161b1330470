using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Xunit;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace RemoteDesktopManager.Tests
{
	// Entries of other connector families opened from the entry menu (OpenFromMenu).
	public class ConnectorTests : ProgramStateTest
	{
		static NSView Find(NSView view, Func<NSView, bool> match)
		{
			if (match(view))
				return view;
			return (view.Subviews ?? new NSView[0]).Concat(view is NSScrollView scroll && scroll.DocumentView != null ? new[] { scroll.DocumentView } : new NSView[0])
				.Select(v => Find(v, match)).FirstOrDefault(v => v != null);
		}

		// A text document whose text is embedded in the entry opens in a tab of the main window: its view shows the text.
		[Fact]
		public void TextDocumentEntryShowsItsTextInATab()
		{
			ProgramServices.RunAsUser(() =>
			{
				const string text = "line one\nline two: ünïcode";
				var entry = new Connection
				{
					ID = Guid.NewGuid(),
					Name = "notes",
					ConnectionType = ConnectionType.Document,
					Document = new DocumentConnection { DocumentType = DocumentConnectionType.TextPlain, Data = Encoding.UTF8.GetBytes(text) },
				};

				string shown = null;
				MainThreadQueue.Invoke(() =>
				{
					OpenFromMenu.Open(entry);
					var controller = Assert.IsType<EmbeddedTextViewController>(EmbeddedViewManager.GetEmbeddedView(entry));
					var tab = MainForm.Instance.TabView.Selected;
					Assert.Equal(new object[] { "notes", controller.View }, new object[] { tab.Label, tab.View });
					shown = ((NSTextView)Find(controller.View, v => v is NSTextView)).Value;
					EmbeddedViewManager.Close(controller.EmbeddedContainer);
					Assert.DoesNotContain(tab, MainForm.Instance.TabView.Items);
				});

				Assert.Equal(text, shown);
			});
		}

		// A proxy tunnel entry: its tab shows the tunnel connected, from the local port it listens on to the entry's host
		// and port. Without a remote port, the user is told it is invalid and no tab opens.
		[Fact]
		public void ProxyTunnelEntryShowsItsSourceAndDestination()
		{
			string told = null;
			ProgramServices.WhileUserAnswers((sender, e) => told = e.Alert?.InformativeText + e.Alert?.MessageText, () => ProgramServices.RunAsUser(() =>
			{
				var entry = new Connection { ID = Guid.NewGuid(), Name = "tunnel", ConnectionType = ConnectionType.ProxyTunnel, OpenEmbedded = true };
				entry.ProxyTunnel.ProxyHost = "127.0.0.1";
				entry.ProxyTunnel.Host = "rdp01.example";
				MainThreadQueue.Invoke(() => OpenFromMenu.Open(entry));
				Assert.Null(EmbeddedViewManager.GetEmbeddedView(entry));
				Assert.Contains(MsgResources.TheRemotePortIsInvalidPleaseVerifyYourSettings, told);

				entry.ProxyTunnel.Port = 3389;
				string[] shown = null;
				MainThreadQueue.Invoke(() => OpenFromMenu.Open(entry));
				var tunnel = (BaseEmbeddedViewController)EmbeddedViewManager.GetEmbeddedView(entry);
				MainThreadQueue.Invoke(() => shown = ProgramServices.Descendants(tunnel.View).OfType<NSTextField>().Select(f => f.PlaceholderString + "=" + f.StringValue).ToArray());
				Assert.Equal(new[] { "=" + UIResources.lblConnectionStatusConnected, "Source=localhost", "Destination=rdp01.example", "Destination port=3389" }, shown.Where(s => !s.StartsWith("Source port=")));
				Assert.NotEqual("Source port=0", shown.Single(s => s.StartsWith("Source port=")));
				MainThreadQueue.Invoke(() => EmbeddedViewManager.Close(tunnel.EmbeddedContainer));
			}));
		}

		// An SSH entry opened in an external window (Putty type, SSH shell mode) hands osascript, after -e, the AppleScript
		// its connector builds, which runs ssh on the entry's user, host, port, key file and extra ssh arguments.
		[Fact]
		public void ExternalSshEntryRunsSshThroughOsascript()
		{
			var entry = new Connection
			{
				ID = Guid.NewGuid(),
				Name = "ssh02",
				ConnectionType = ConnectionType.Putty,
				SubMode = 2,
				Putty = new PuttyConnection { Host = "server.example", Port = 2222, LoginName = "admin", SshAgentForwardingMac = true, SshArgumentsMac = "-o \"ServerAliveInterval 30\"" },
				Terminal = { PrivateKeyFileName = "/home/ada/My Keys/id_rsa" },
			};

			var script = OpenFromMenu.Launched(() => OpenFromMenu.Open(entry, external: true), "osascript");

			// one argument a line: -e, then the AppleScript whose shell command runs ssh
			Assert.Equal("osascript\n-e\nset initCmd to \"\"\ndo shell script \"ssh \\\"admin@server.example\\\" -p 2222  -i \\\"/home/ada/My Keys/id_rsa\\\"  -A -o \\\"ServerAliveInterval 30\\\"; exit; \"\n\n", script);
		}

		// A Telnet entry opened in an external window (Putty type, Telnet mode) hands osascript, after -e, the AppleScript
		// that runs telnet on the entry's host and port.
		[Fact]
		public void ExternalTelnetEntryRunsTelnetThroughOsascript()
		{
			var entry = new Connection { ID = Guid.NewGuid(), Name = "switch01", ConnectionType = ConnectionType.Putty, SubMode = 1, Putty = new PuttyConnection { Host = "switch01.example", Port = 2323 } };

			var script = OpenFromMenu.Launched(() => OpenFromMenu.Open(entry, external: true), "osascript");

			Assert.Equal("osascript\n-e\nset initCmd to \"\"\ndo shell script \"telnet  'switch01.example' 2323 & exit; \"\n\n", script);
		}
	}
}
