using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;
using Res = Daldevel.RemoteDesktopManager.Properties.UIResources;
using static RemoteDesktopManager.Tests.ProgramServices;

namespace RemoteDesktopManager.Tests
{
	// The kinds of entries the user adds from the entry menu, and the values typed in their editors, kept.
	public class AddEntryKindTests : ProgramStateTest
	{
		// Entry menu > Add entry, in the folder; the user answers the dialogs: a new entry, the kind chosen in the chooser
		// (whose kinds are kept), the editor's name typed and the editor's own values set, OK (an alert is left to the caller).
		internal static string[] Add(global::Client.ToolStripMenuItem item, string kind, Action<NSView> values)
		{
			string[] kinds = null;
			EventHandler<ModalEventArgs> user = (sender, e) =>
			{
				if (e.Alert != null)
					return;
				var controllers = Descendants(e.Window.ContentView).Select(v => v.NextResponder).ToList();
				var chooser = controllers.OfType<AddConnectionViewController>().FirstOrDefault();
				kinds = chooser?.TypeList.Items().Select(i => i.Title).ToArray() ?? kinds;
				chooser?.TypeList.SelectItemWithTitle(kind);
				if (controllers.OfType<ConnectionHostViewController>().Any())
				{
					Type(e.Window.ContentView, Res.lblName, kind);
					values(e.Window.ContentView);
				}
				Press(e, controllers.Any(c => c is AddConnectionViewController || c is ConnectionHostViewController) ? Res.butOk : Res.butNewEntry);
			};
			WhileUserAnswers(user, () => item.PerformAction(item));
			return kinds;
		}

		internal static SessionMenuManager Menu()
		{
			var folder = new Connection { ID = Guid.NewGuid(), Name = "db", Group = "db", ConnectionType = ConnectionType.Group };
			SelectNewSQLiteSource(folder);
			return new SessionMenuManager(SessionMenuMode.Drawers) { Source = new Selection(folder) };
		}

		static string[] Saved(ConnectionType type, Func<Connection, string> value) =>
			DataSourceManager.DataSource.GetConnections().Where(c => c.ConnectionType == type).Select(c => c.Name + " " + value(c)).ToArray();

		// Add entry: the chooser lists each kind once, by the name of its type (sessions, credentials, data entries...).
		[Fact]
		public void TheChooserShowsEachKindOnceByItsName()
		{
			var kinds = Add(Menu().MnuAddEntry, "Microsoft Remote Desktop (RDP)", view => { });

			Assert.Single(kinds, "Microsoft Remote Desktop (RDP)");
			Assert.Equal(new[] { "Connection String", "Secure Note" }, kinds.Intersect(new[] { "Connection String", "RDPFilename", "VMWare", "AddOn", "Secure Note" }));
			Assert.Equal(new[] { "Microsoft Remote Desktop (RDP) " + ConnectionType.RDPConfigured }, Saved(ConnectionType.RDPConfigured, c => c.ConnectionType.ToString()));
		}

		// Add entry: no two kinds show one name (a name that kinds of two groups share shows the group of each); the Proxy
		// Tunnel VPN opens the proxy tunnel VPN editor and is added as such.
		[Fact]
		public void TheChooserTellsTheKindsApartAndOpensTheirEditor()
		{
			var kinds = Add(Menu().MnuAddEntry, "Proxy Tunnel (VPN)", view =>
			{
				var editor = Descendants(view).Select(v => v.NextResponder).OfType<ProxyTunnelVPNSettingsViewController>().Single().View;
				Type(editor, Res.lblProxyHost, "proxy03.example");
				Type(editor, Res.lblLocalHost, "127.0.0.1");
				Type(editor, Res.lblRemoteHost, "rdp03.example");
				OverrideEditorTests.TypePort(editor, 13389);
				OverrideEditorTests.TypePort(editor, 3389, 2);
			});

			Assert.Equal(kinds.Distinct(), kinds);
			Assert.Subset(kinds.ToHashSet(), new[] { "Text (Session)", "Text (Data entry)", "Text (Document)", "PDF (Session)", "PDF (Document)", "Proxy Tunnel (Session)", "SonicWall", "Telnet" }.ToHashSet());
			Assert.Equal(new[] { "Proxy Tunnel (VPN) ProxyTunnel proxy03.example" }, Saved(ConnectionType.VPN, c => c.VPN.Application + " " + c.ProxyTunnel.ProxyHost));
		}

		// Add data entry: the chooser lists the data entry kinds only; a secure note and a credit card are added with the
		// note and the card's value typed in their editors. Add document lists the document kinds; a PDF keeps its file.
		[Fact]
		public void AddDataEntryAddsTheKindChosenWithItsValues()
		{
			var menu = Menu();
			var kinds = Add(menu.MnuAddDataEntry, "Secure Note", view => Descendants(view).OfType<NSTextView>().Single().Value = "door 4711");
			Add(menu.MnuAddDataEntry, "Credit Card", view => Descendants(view).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = "4111");
			var documents = Add(menu.MnuAddDocument, "PDF", view => Type(view, Res.lblLocalFile, "/srv/a.pdf"));

			Assert.DoesNotContain("Microsoft Remote Desktop (RDP)", kinds);
			Assert.Equal(new[] { "Secure Note door 4711", "Credit Card 4111" }, Saved(ConnectionType.DataEntry, c => c.DataEntry.SecureNoteRtf + c.DataEntry.CreditCardNumber));
			Assert.DoesNotContain("Secure Note", documents);
			Assert.Equal(new[] { "PDF /srv/a.pdf" }, Saved(ConnectionType.Document, c => c.Document.Filename));
		}

		// The FTP, Apple Remote Desktop and Jump Desktop editors: the password typed in the password field and the port
		// typed in the port field are saved.
		[Fact]
		public void PasswordAndPortTypedAreSaved()
		{
			string Saved<T>(Connection entry, Func<Connection, string> value) where T : BaseSettingsViewController => value(EditorTests.Edit<T>(entry, editor =>
			{
				Descendants(editor.View).OfType<global::Client.Controls.RDMPasswordTextField>().First().StringValue = "pw1";
				OverrideEditorTests.TypePort(editor.View, 2200);
			}));
			Assert.Equal("pw1:2200", Saved<FtpConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.FTP, FTP = { Host = "ftp01" } }, c => c.FTP.Password + ":" + c.FTP.Port));
			Assert.Equal("pw1:2200", Saved<AppleRemoteDesktopConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.AppleRemoteDesktop, VNC = { Host = "mac01" } }, c => c.VNC.Password + ":" + c.VNC.Port));
			Assert.Equal("pw1:2200", Saved<JumpDesktopConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.JumpDesktop, JumpDesktop = { Host = "jd01" } }, c => c.JumpDesktop.Password + ":" + c.JumpDesktop.Port));
		}
	
		// The Hyper-V editor: the machine name is typed once By name is chosen (its field is disabled before); it is saved,
		// and shown with By name when the entry is edited again.
		[Fact]
		public void HyperVEditorKeepsTheMachineName()
		{
			NSTextField Name(NSView view) => Descendants(view).OfType<NSTextField>().First(f => f.PlaceholderString == Res.lblMachineName);
			NSPopUpButton Mode(NSView view) => Descendants(view).OfType<NSPopUpButton>().First(p => p.IndexOfItem(Res.lblByName) >= 0);
			var saved = EditorTests.Edit<HyperVConnectionSettingsViewController>(new Connection { ConnectionType = ConnectionType.HyperV, HyperV = { Host = "hv01" } }, editor =>
			{
				Assert.False(Name(editor.View).Enabled);
				Mode(editor.View).SelectItemWithTitle(Res.lblByName);
				Name(editor.View).StringValue = "vm01";
			});
			EditorTests.Edit<HyperVConnectionSettingsViewController>(saved, editor => Assert.Equal("vm01 " + Res.lblByName, Name(editor.View).StringValue + " " + Mode(editor.View).TitleOfSelectedItem));
		}
	}
}
